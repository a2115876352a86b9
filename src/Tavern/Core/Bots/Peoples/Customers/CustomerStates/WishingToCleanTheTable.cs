/*
 * Customer state that waits for the table to be cleaned. On entry it remembers the previous state
 * unless that state was anger. It then asks the customer whether the table is messed, and if not,
 * it leaves at once through OnTableClear. While it waits, either the timer reaching _timeOfPeace
 * or table noise sends the customer to anger. Clearing the table restores the remembered state and
 * resets the static Eating.isMessed flag.
 */
using System;
using eSavca.Observer;
using Tavern.Core.Bots.Garcon;
using Tavern.Core.Bots.Peoples.Customers.CustomerStates.Intefaces;

namespace Tavern.Core.Bots.Peoples.Customers.CustomerStates
{
    public class WishingToCleanTheTable : AState, IWish
    {
        private float _timeOfPeace;
        private float _tickCounter;
        /// <summary>
        /// The field persists across entries. After an entry from anger it still holds the state
        /// stored by an earlier entry.
        /// </summary>
        private AState _previousState;

        public WishingToCleanTheTable(CustomerBehaviour customer, float timePiece)
            : base(customer)
        {
            _timeOfPeace = timePiece;
        }

        public override void OnEnable(bool resetLifeTime = true)
        {
            // если не гнев
            if (!ReferenceEquals(Customer.PreviousState, Customer.StateAnger))
                _previousState = (AState)Customer.PreviousState;

            // The value is set only if a listener calls the callback before DispatchEvent returns.
            // With no answer it stays false, and the state is left immediately.
            bool tableMessed = false;
            Customer.DispatchEvent(new ERespond(new Action<object>((object isTableMessed) => { tableMessed = (bool)isTableMessed; }), "IsTableMessed"));
            if (!tableMessed)
            {
                OnTableClear();
                return;
            }

            Customer.PlayAnimation(CustomerAnimationTypes.SittingAtTheTableWishing.ToString());
        }

        public override void OnDisable()
        {
        }

        public override void Update()
        {
            _tickCounter += UnityEngine.Time.deltaTime;

            // The timer counts up from 0 and is not reset on entry, so time spent in an earlier
            // visit counts toward anger.
            if (_tickCounter >= _timeOfPeace)
            {
                _tickCounter = 0;
                Customer.SetState(Customer.StateAnger);
            }

            base.Update();
        }

        public override bool IsReadyForIteration()
        {
            return false;
        }

        public override void OnTableClear()
        {
            // Uses the stored state, stored on entry before the mess check, unless the entry came
            // from anger.
            Customer.SetState(_previousState);
            Eating.isMessed = false;
        }

        public override void OnTableNoise()
        {
            Customer.SetState(Customer.StateAnger);
        }

        public override void CallSecondObjects()
        {
            
        }

        public override void UpdatePieceTime(float percent)
        {
            // Добавляем процент
            float updateTime = _timeOfPeace * percent/100;

            // Uses the same rule as in snacks: 10 seconds plus 50 percent becomes 15.
            _timeOfPeace += updateTime;
        }

        public override void RequestCleanTable()
        {
        }
    }
}
