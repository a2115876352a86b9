/*
 * Temporary anger state laid over the previous state. On entry it plays the anger animation, sends
 * GreatNoise, starts hit effects and starts the anger sound. After 7 seconds it returns to the
 * previous state. Gameplay calls made during anger go to the previous state, except
 * RequestCleanTable, which is ignored.
 */
using System;
using Tavern.Collections;
using Tavern.Core.Bots.Peoples.Bosses.Rogue.RogueStates;
using Tavern.Core.Bots.Peoples.Customers.CustomerStates.Intefaces;
using Tavern.Common.EventSystem.Streams;
using Tavern.Common.Links;
using UnityEngine;

namespace Tavern.Core.Bots.Peoples.Bosses.Rogue.RogueStates
{
  public class RogueAnger : _ARogueStates, IWish
  {
    #region fields

    float _counter;
    GameObject _soundAnger;
    #endregion

    #region constructors

    public RogueAnger(RogueBehaviour boss)
      : base(boss)
    {
    }
    #endregion

    #region methods

    /// <summary>
    /// With resetLifeTime false, the time left is kept. A sound starts only if none is stored, so
    /// re-entering does not stack sounds.
    /// </summary>
    override public void OnEnable(bool resetLifeTime)
    {
      if (resetLifeTime)
      {
        _counter = 7;
      }
      Boss.PlayAnimation(RogueAnimationTypes.SittingAtTheTableAnger.ToString());
      GameStream.DispatchEvent(GameStreamEvent.GreatNoise, null);
      Boss.SetFX(RoomFxTypes.RogueNoise);
      if (_soundAnger == null)
      {
        _soundAnger = Links.Instance.Main.PlaySpecialRoomSound(RoomSoundsCollection.Boss1Anger);
      }
    }

    /// <summary>
    /// Any exception from Destroy is swallowed. Setting the field to null lets the next OnEnable
    /// start a fresh sound.
    /// </summary>
    override public void OnDisable()
    {
      Boss.RemoveFX();
      try
      {
        UnityEngine.Object.Destroy(_soundAnger);
      }
      catch (Exception)
      { }
      _soundAnger = null;
    }

    override public void Update()
    {
      _counter -= Time.deltaTime;
      if (_counter <= 0)
      {
        // PreviousState must be an _ARogueStates. After this switch, PreviousState points to this
        // anger state. The return keeps base.Update from running on the leaving frame.
        Boss.SetState(Boss.PreviousState as _ARogueStates);
        return;
      }
      base.Update();
    }

    override public void StartEat()
    {
      (Boss.PreviousState as _ARogueStates).StartEat();
    }

    override public void RequestCleanTable()
    {
    }

    override public int MakeOrder()
    {
      return (Boss.PreviousState as _ARogueStates).MakeOrder();
    }

   override public void OnTableClear()
    {
     (Boss.PreviousState as _ARogueStates).OnTableClear();
    }

    override public bool IsReadyForIteration()
    {
      return (Boss.PreviousState as _ARogueStates).IsReadyForIteration();
    }

    override public void CallSecondObjects()
    {
      (Boss.PreviousState as _ARogueStates).CallSecondObjects();
    }

    /// <summary>
    /// Stops the anger sound if the boss is destroyed during anger.
    /// </summary>
    override public void OnDestoy()
    {
      try
      {
        UnityEngine.Object.Destroy(_soundAnger);
      }
      catch (Exception)
      { }
      _soundAnger = null;
    }
    #endregion
  }
}
