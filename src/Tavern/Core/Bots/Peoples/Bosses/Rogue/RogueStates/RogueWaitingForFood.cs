/*
 * Rogue boss state after ordering, in which it sits waiting for its dish. Each frame a counter
 * runs toward the patience limit given to the constructor, and when it reaches the limit the boss
 * turns to anger. Starting to eat moves it to the eating state. When asked for secondary objects,
 * it dispatches a highlight event on the game stream naming the dish and rogue-boss iterator
 * types, but only if the boss lists the dish iterator among its secondary iterations.
 */
using System;
using Tavern.Common.EventSystem.Streams;
using Tavern.Core.Bots.Garcon;
using Tavern.Core.Bots.Peoples.Customers.CustomerStates.Intefaces;
using Object = UnityEngine.Object;

namespace Tavern.Core.Bots.Peoples.Bosses.Rogue.RogueStates
{
    public class RogueWaitingForFood : _ARogueStates, IWish
    {
        private float _timeOfPeace;
        /// <summary>
        /// OnEnable does not clear this, and it is zeroed only when the limit fires. Time left from
        /// an earlier stay in this state therefore carries into the next one.
        /// </summary>
        private float _tickCounter;

        public RogueWaitingForFood(RogueBehaviour boss, float timePiece) : base(boss)
        {
            this._timeOfPeace = timePiece;
        }

        #region IActions impl

        public override void OnEnable(bool resetLifeTime = true)
        {
            Boss.PlayAnimation(RogueAnimationTypes.SittingAtTheTableWaitingOrder.ToString());
        }

        public override void Update()
        {
            _tickCounter += UnityEngine.Time.deltaTime;

            if (_tickCounter >= _timeOfPeace)
            {
                _tickCounter = 0;
                Boss.SetState(Boss.StateAnger);
            }

            base.Update();
        }


        #endregion

        #region ICustomerWishes impl

        public override void StartEat()
        {
            Boss.SetState(Boss.StateEating);
        }

        #endregion

        public override bool IsReadyForIteration()
        {
            return true;
        }

        public override void CallSecondObjects()
        {
            // Without the dish iterator in the boss's list, no highlight is requested at all.
            if (!Boss.SecondaryIterations.Contains(typeof(IGDishIterator)))
                return;

            GameStream.DispatchEvent(GameStreamEvent.HighlightSecondaryObjects, new

                eSavca.Observer.Pack
            {
                Parameters = new object[]
                {
                    typeof(IGDishIterator), typeof(IGRogueBossIterator), 0
                }
            }
            );
        }

        public override void RequestCleanTable()
        {
        }

        public override void OnTableClear()
        {
        }
    }
}
