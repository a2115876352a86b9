/*
 * Runs a boss as a two-state machine. Initialize builds an idle state and an action state, starts
 * in idle, and Update hands every frame to the current state. The idle state finds a dish, stores
 * it here through SetDishToPoison and switches to the action state, which reads DishTransform and
 * later switches back. All switches go through SetState, which disables the old state before
 * enabling the new one. With a positive leave time, a coroutine marks the boss ready to leave, and
 * it destroys itself once it is idle.
 */
using System;
using System.Collections;
using eSavca.Observer;
using Tavern.Collections;
using Tavern.Common.EventSystem.Streams;
using Tavern.Common.Unity.AnimationMixer;
using Tavern.Core.Bots.Peoples.Bosses.Debauchee.DebaucheeStates;
using Tavern.Core.Bots.Garcon;
using Tavern.Core.Resources.XmlProtocols;
using UnityEngine;
using Tavern.Common.Links;

namespace Tavern.Core.Bots.Peoples.Bosses.Debauchee
{
  public class DebaucheeBehaviour : _AnimationCollector<DebaucheeAnimationCollector>, IBotBehaviour, IDebaucheeBehaviour
  {
    #region properties

    public DebaucheeStates.DebaucheeAction StateAction { get; private set; }
    public DebaucheeStates.DebaucheeIdle StateIdle { get; private set; }

    public IActions CurrentState { get; private set; }

    public IActions PreviousState { get; set; }

    protected internal GarconBehaviour Garcon;

    protected internal Transform DishTransform;

    #endregion



    /// <summary>
    /// Must run before the first Update, because Update calls CurrentState, which stays null until
    /// this method sets it.
    /// </summary>
    public void Initialize(GarconBehaviour garcon,
      Vector3 teleportPoint, FXCollection fxCollection,
      BossExtended customerInfo, float leaveTime)
    {
      Garcon = garcon;
      StateIdle = new DebaucheeStates.DebaucheeIdle(this, fxCollection.Dic[RoomFxTypes.Teleport],
        fxCollection.Dic[RoomFxTypes.Poison],
        customerInfo.PoisonFoodFreq);
      StateAction = new DebaucheeStates.DebaucheeAction(this, teleportPoint, fxCollection.Dic[RoomFxTypes.Teleport],
        fxCollection.Dic[RoomFxTypes.Appearance]);

      // CurrentState is set before SetState so that SetState has a state to disable. The idle
      // state therefore gets OnDisable and then OnEnable, and PreviousState starts out as idle.
      CurrentState = StateIdle;
      Initialize();
      SetState(CurrentState as _ADebaucheeStates);

      // With a leave time of zero or less no timer starts, so neither leave check ever fires.
      if (leaveTime > 0)
      {
        StartCoroutine(LifeTimeCounter(leaveTime));
      }
    }

    protected internal void SetState(_ADebaucheeStates state)
    {
      PreviousState = CurrentState;

      CurrentState.OnDisable();
      CurrentState = state;

      CurrentState.OnEnable();

      // Handles a timer that ran out during the action state: the boss leaves as soon as it is
      // back in idle. With LifeTimeCounter, the boss never leaves in the middle of the action.
      if (_readyToLeave && CurrentState.Equals(StateIdle))
      {
        TavernGame.Main.CPieceManager.ShowPiece("boss2");
        Destroy(gameObject);
      }
    }

    void Update()
    {
      CurrentState.Update();
    }

    public void SetDishToPoison(Transform dishTransform)
    {
      DishTransform = dishTransform;
    }

    protected override void OnEventHandler(object sender, ERespond e)
    {
    }

    void OnDestroy()
    {
      TavernGame.Main.CPieceManager.ResetBossFlags();
      // CurrentState is null if the object is destroyed before Initialize runs.
      if (CurrentState != null)
      {
        CurrentState.OnDestoy();
      }
    }

    bool _readyToLeave = false;
    /// <summary>
    /// Waits the given seconds of scaled game time. If the boss is idle then, it leaves at once;
    /// otherwise _readyToLeave makes the next switch to idle do it.
    /// </summary>
    IEnumerator LifeTimeCounter(float time)
    {
      yield return new WaitForSeconds(time);
      _readyToLeave = true;
      if (CurrentState.Equals(StateIdle))
      {
        TavernGame.Main.CPieceManager.ShowPiece("boss2");
        Destroy(gameObject);
      }
    }
  }
}
