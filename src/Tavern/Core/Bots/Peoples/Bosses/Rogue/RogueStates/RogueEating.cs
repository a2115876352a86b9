/*
 * Eating state: counts the eating time down, then shows leftovers and moves to the wishing-menu
 * state. A separate random countdown dispatches "RogueMessTable". On entry it asks "IsTableMessed"
 * and goes straight to the cleanup wish if the table is messed.
 */
using Tavern.Collections;
using UnityEngine;
using eSavca.Observer;
using Tavern.Common.EventSystem.Streams;

namespace Tavern.Core.Bots.Peoples.Bosses.Rogue.RogueStates
{
  public class RogueEating : _ARogueStates
  {
    #region fields

    readonly float _eatingTime;
    float _countEatingTime, _countMessPoint;
    #endregion

    #region constructors

    public RogueEating(RogueBehaviour boss, float eatingTime)
      : base(boss)
    {
      // The eating counter is refilled only when it runs out, so a meal cut short keeps its
      // remaining time for the next entry.
      _eatingTime = _countEatingTime = eatingTime;
      CalculateMessPoint();
    }
    #endregion

    #region methods

    override public void OnEnable(bool resetLifeTime)
    {
      bool tableMessed = false;
      // Only an answer given during the dispatch counts. With no answer, tableMessed stays false
      // and eating starts.
      Boss.DispatchEvent(new ERespond(isTableMessed => {tableMessed = (bool)isTableMessed;},"IsTableMessed"));
      if(tableMessed)
      {
        RequestCleanTable();
      }
      else
      {
        Boss.PlayAnimation(RogueAnimationTypes.SittingAtTheTableEating.ToString());
      }
    }

    /// <summary>
    /// Pushes the next mess further away; OnTableMess adds 15 seconds here.
    /// </summary>
    public void AddMessTime(float time)
    {
      _countMessPoint += time;
    }

    public override void Update()
    {
      _countEatingTime -= Time.deltaTime;
      if (_countEatingTime <= 0)
      {
        _countEatingTime = _eatingTime;
        Boss.CurrentFoodDone();
        Boss.SetState(Boss.StateWishingMenu);
      }
      // This countdown still runs on the frame the meal ends, after the switch to the wishing-menu
      // state.
      _countMessPoint -= Time.deltaTime;
      if (_countMessPoint <= 0)
      {
        CalculateMessPoint();
        Boss.DispatchEvent(new ERespond("RogueMessTable", this.Boss));
      }
      base.Update();
    }

    public override bool IsReadyForIteration()
    {
      return false;
    }

    public override void CallSecondObjects()
    {
    }

    void CalculateMessPoint()
    {
      // Example: with 20 seconds of eating, time is 0.2, so the next mess comes after a random
      // 10.2 to 18 seconds, that is 51–90% of the eating time.
      float time = _eatingTime / 100f;
      _countMessPoint = UnityEngine.Random.Range(51*time,90*time);
    }

    public sealed override void RequestCleanTable()
    {
      Boss.SetState(Boss.StateWishingToCleanTheTable);
    }
    #endregion
  }
}
