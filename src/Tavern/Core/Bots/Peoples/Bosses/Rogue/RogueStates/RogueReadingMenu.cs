/*
 * First state of each order cycle. It plays the reading animation and spawns a menu prefab from
 * Resources in the hand container. When the reading time runs out it removes the menu and moves to
 * ready-to-order. It is never ready for interaction and ignores table and secondary-object calls.
 */
using System;
using UnityEngine;

namespace Tavern.Core.Bots.Peoples.Bosses.Rogue.RogueStates
{
  public class RogueReadingMenu : _ARogueStates
  {
    #region fields

    readonly float _readingMenuTime;
    float _counter;
    GameObject _menu;

    #endregion

    #region constructors

    public RogueReadingMenu(RogueBehaviour boss, int readingTime) : base(boss)
    {
      // Whole seconds become float. The counter is refilled only when it runs out, so leaving
      // early keeps the remaining time.
      _readingMenuTime = _counter = (float)readingTime;
    }
    #endregion

    #region methods

    override public void OnEnable(bool resetLifeTime)
    {
      Boss.PlayAnimation(RogueAnimationTypes.SittingAtTheTableReadingMenu.ToString());
      // Each entry loads and spawns a new menu, and OnDisable destroys it. The prefab path must
      // exist under Resources.
      _menu = (GameObject)(UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("CustomerComponents/FoodMenu")));
      _menu.transform.parent = Boss.HandMenuContainer.transform;
      _menu.transform.localScale = Vector3.one;
      _menu.transform.localPosition = _menu.transform.localEulerAngles = Vector3.zero;
    }

    override public void OnDisable()
    {
      UnityEngine.Object.Destroy(_menu);
    }

    override public void Update()
    {
      _counter -= Time.deltaTime;
      if (_counter <= 0)
      {
        // The counter is refilled before the switch, so the next cycle reads for the full time
        // again.
        _counter = _readingMenuTime;
        Boss.SetState(Boss.StateReadyToOrder);
        UnityEngine.Object.Destroy(_menu);
        Boss.RefreshMaterials();
      }
      base.Update();
    }

    override public bool IsReadyForIteration()
    {
      return false;
    }

    override public void CallSecondObjects()
    {
    }

    public override void RequestCleanTable()
    {

    }

    public override void OnTableClear()
    {
    }
    #endregion
  }
}
