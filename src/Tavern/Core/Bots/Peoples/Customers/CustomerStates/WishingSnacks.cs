/*
 * Customer state that wants snacks. The first entry posts a snacks create event, and every entry
 * plays the wishing animation. A timer counts up to _timeOfPeace and then moves the customer to
 * anger; table noise does the same at once. Getting snacks or paying removes the snack marker and
 * moves the customer to eating or to leaving happy.
 */
using Tavern.Common.EventSystem.Streams;
using Tavern.Core.Bots.Garcon;
using Tavern.Core.Bots.Peoples.Customers.CustomerStates.Intefaces;
using UnityEngine;

namespace Tavern.Core.Bots.Peoples.Customers.CustomerStates
{
    public class WishingSnacks : AState, IWish
    {
        private float _timeOfPeace;
        /// <summary>
        /// Stays true until the first OnEnable, so each state instance sends Snacks_Create only
        /// once, even if the state is entered again.
        /// </summary>
        private bool _fEnter = true;

        private float _tickCounter;

        public WishingSnacks(CustomerBehaviour customer, float timePiece)
            : base(customer)
        {
            _timeOfPeace = timePiece;
        }

        public override void OnEnable(bool resetLifeTime = true)
        {
            Customer.PlayAnimation(CustomerAnimationTypes.SittingAtTheTableWishing.ToString());

            if (_fEnter)
            {
                _fEnter = false;
                GameStream.DispatchEvent(GameStreamEvent.Snacks_Create, new eSavca.Observer.Pack { Parameters = new object[] { Customer.GetComponent<CustomerMark>() } });
            }
        }


        public override void Update()
        {
            _tickCounter += Time.deltaTime;

            if (_tickCounter >= _timeOfPeace)
            {
                // The counter resets only here. Leaving the state any other way keeps the time
                // already counted, and that time carries into the next entry.
                _tickCounter = 0;
                Customer.SetState(Customer.StateAnger);
            }

            base.Update();
        }

        public override bool IsReadyForIteration()
        {
            return true;
        }

        public override void CallSecondObjects()
        {
            // Secondary objects are highlighted only when the customer lists IGSnacksIterator
            // among its secondary iterations.
            if (!Customer.SecondaryIterations.Contains(typeof (IGSnacksIterator)))
                return;

            GameStream.DispatchEvent(GameStreamEvent.HighlightSecondaryObjects, new eSavca.Observer.Pack { Parameters = new object[] { typeof (IGSnacksIterator) } });

        }

        /// <summary>
        ///     Выполняется тогда, когда гарсон уже рядом
        /// </summary>
        public override void Pay()
        {
            GameStream.DispatchEvent(GameStreamEvent.Snacks_Remove, new eSavca.Observer.Pack { Parameters = new object[] { Customer.GetComponent<CustomerMark>() } });
            Customer.SetState(Customer.StateLeavingHappy);
        }

        public override void OnGetSnacks()
        {
            GameStream.DispatchEvent(GameStreamEvent.Snacks_Remove, new eSavca.Observer.Pack { Parameters = new object[] { Customer.GetComponent<CustomerMark>() } });
            Customer.SetState(Customer.StateEating);
        }

        public override void UpdatePieceTime(float percent)
        {
            // Добавляем процент
            float updateTime = _timeOfPeace * percent/100;

            // For example, _timeOfPeace 10 with percent 20 adds 2, giving 12. Each later call
            // builds on the new value.
            _timeOfPeace += updateTime;
        }

        public override void RequestCleanTable()
        {
        }

        public override void OnTableClear()
        {
        }

        public override void OnTableNoise()
        {
            Customer.SetState(Customer.StateAnger);
        }
    }
}
