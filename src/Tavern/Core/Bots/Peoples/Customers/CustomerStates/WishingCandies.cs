/*
 * Customer state that wants candies. On entry it shows a scream effect at the mouth, plays the
 * wishing animation, starts a crying sound once and posts a basket-candies create event carrying
 * the customer's CustomerMark. Each frame it sends MakeNoise every _screamFreq seconds and drains
 * LifeTime unless time is frozen. When the remaining life is gone, the customer leaves unpleased.
 * A received candy removes the basket and returns the customer to PreviousState, which StartEat
 * can set to eating first.
 */
using System;
using eSavca.Observer;
using Tavern.Collections;
using Tavern.Common.EventSystem.Streams;
using Tavern.Common.Links;
using Tavern.Core.Bots.Garcon;
using Tavern.Core.Bots.Peoples.Customers.CustomerStates.Intefaces;
using UnityEngine;

namespace Tavern.Core.Bots.Peoples.Customers.CustomerStates
{
    public class WishingCandies : AState, IWish
    {
        private readonly float _loosingPatienceSpeed;
        private readonly float _screamFreq;
        private float _countTime;

        private GameObject _soundAnger;

        public WishingCandies(CustomerBehaviour customer, float screamFreq, float loosingPatienceSpeed)
            : base(customer)
        {
            _screamFreq = screamFreq;
            // The countdown starts at a full interval, so the first MakeNoise fires one interval
            // after construction. OnEnable does not reset it.
            _countTime = _screamFreq;
            _loosingPatienceSpeed = loosingPatienceSpeed;
        }

        public override void OnEnable(bool resetLifeTime = true)
        {
            Customer.SetMouthFX(RoomFxTypes.KidScream);
            Customer.PlayAnimation(CustomerAnimationTypes.SittingAtTheTableWishing.ToString());

            // A sound is started only when none is held. OnDisable and OnDestoy clear the field so
            // the next entry can start one again.
            if(_soundAnger == null)
            {
                _soundAnger = Links.Instance.Main.PlaySpecialRoomSound(RoomSoundsCollection.KidCry);
            }
        
            GameStream.DispatchEvent(GameStreamEvent.BasketCandies_Create, new eSavca.Observer.Pack { Parameters = new object[] { Customer.GetComponent<CustomerMark>() } });
        }


        public override void OnDisable()
        {
            Customer.RemoveMouthFX();
            try
            {
                UnityEngine.Object.Destroy(_soundAnger);
            }
            catch (Exception )
            {
            }
            _soundAnger = null;
        }

        public override void Update()
        {
            // For example, with _screamFreq 3 at 60 fps the counter loses about 0.0167 per frame,
            // so it reaches 0 after about 180 frames and then resets to 3.
            _countTime -= Time.deltaTime;
            if (_countTime <= 0)
            {
                _countTime = _screamFreq;
                Customer.DispatchEvent(new ERespond("MakeNoise", null));
            }

            // With _loosingPatienceSpeed 2, each second of frame time removes two seconds of
            // LifeTime.
            if (!Customer._flag_FreezeTime)
                Customer.LifeTime -= Time.deltaTime * _loosingPatienceSpeed;

            if (Customer.LifeTimeRemain <= 0)
                Customer.SetState(Customer.StateLeavingUnpleased);

            base.Update();
        }

        public override bool IsReadyForIteration()
        {
            return true;
        }

        /// <summary>
        ///     Выполняется тогда, когда гарсон уже рядом
        /// </summary>
        public override void StartEat()
        {
            // This only records eating as the state to return to. The switch itself happens in
            // OnGetCandy.
            Customer.PreviousState = Customer.StateEating;
        }
        
        public override void OnGetCandy()
        {
            GameStream.DispatchEvent(GameStreamEvent.BasketCandies_Remove, new eSavca.Observer.Pack { Parameters = new object[] { Customer.GetComponent<CustomerMark>() } });
            // The cast requires PreviousState to hold an AState.
            Customer.SetState((AState)Customer.PreviousState);
        }

        /// <summary>
        /// These empty overrides keep the calls from throwing the base protocol exception while the
        /// customer is in this state.
        /// </summary>
        public override void CallSecondObjects()
        {
            
        }
        

        public override void OnTableNoise()
        {
        }

        public override void RequestCleanTable()
        {
        }

        public override void OnTableClear()
        {
        }

        public override void OnDestoy()
        {
            try
            {
                UnityEngine.Object.Destroy(_soundAnger);
            }
            catch (Exception )
            {
            }
            _soundAnger = null;
        }
    }
}
