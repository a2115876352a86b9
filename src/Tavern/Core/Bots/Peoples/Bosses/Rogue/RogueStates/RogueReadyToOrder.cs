/*
 * Rogue boss state in which it sits at its table calling the waiter and waiting to order. Entering
 * plays the calling animation and, unless the boss is returning from anger, the ready-to-order
 * sound. Each frame a counter advances by the frame time, and when it reaches the patience limit
 * given to the constructor the boss switches to anger. Placing an order moves the boss to waiting
 * for food and returns a random order value.
 */
using System;
using Tavern.Collections;
using Tavern.Core.Bots.Peoples.Customers.CustomerStates.Intefaces;
using Tavern.Common.Links;
using UnityEngine;

namespace Tavern.Core.Bots.Peoples.Bosses.Rogue.RogueStates
{
    public class RogueReadyToOrder : _ARogueStates, IWish
    {
        /// <summary>
        /// Patience in seconds before anger, set once by the constructor.
        /// </summary>
        private float _timeOfPeace;
        private float _tickCounter;

        public RogueReadyToOrder(RogueBehaviour boss, float timePiece) : base(boss)
        {
            this._timeOfPeace = timePiece;
        }

        #region IActions impl

        public override void OnEnable(bool resetLifeTime = true)
        {
            // Cleared on every entry, so a return from anger starts a full patience window again.
            _tickCounter = 0;

            Boss.PlayAnimation(RogueAnimationTypes.SittingAtTheTableCallingGarcon.ToString());

            // Only an entry that does not come from anger plays the sound.
            if (Boss.PreviousState != Boss.StateAnger)
            {
                Links.Instance.Main.PlaySound(RoomSoundsCollection.Boss1ReadyToOrder);
            }
        }


        public override void Update()
        {
            _tickCounter += Time.deltaTime;

            if (_tickCounter >= _timeOfPeace)
            {
                _tickCounter = 0;
                Boss.SetState(Boss.StateAnger);
            }

            base.Update();
        }


        #endregion

        #region ICustomerWishes impl

        public override int MakeOrder()
        {
            Boss.SetState(Boss.StateWaitingForFood);
            // Integer Random.Range excludes the upper bound, so the order is 0 or 1. The state has
            // already changed before the value is returned.
            return UnityEngine.Random.Range(0, 2);
        }

        #endregion

        #region IActions impl

        public override bool IsReadyForIteration()
        {
            return true;
        }

        #endregion

        #region IRogueActions impl

        public override void CallSecondObjects()
        {
        }

        #endregion

        public override void RequestCleanTable()
        {
        }

        public override void OnTableClear()
        {
        }
    }
}
