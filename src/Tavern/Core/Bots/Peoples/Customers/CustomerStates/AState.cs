/*
 * Base class for customer states. Every protocol action throws an exception that names the method
 * and the concrete state, so a state accepts only the calls it overrides. The lifecycle hooks do
 * nothing by default. Update advances the customer's animation mixer, so a state that overrides
 * Update must call base.Update to keep its animation running. Each state holds the
 * CustomerBehaviour it was built with and reads the customer's ID and expected food type through
 * it.
 */
using System;
using System.Reflection;
using eSavca.Observer;
using Tavern.Core.Bots.Garcon;
using Tavern.Core.Bots.Peoples.Customers.CustomerStates.Intefaces;
using Tavern.Core.Bots.Peoples.Cook;
using UnityEngine;

namespace Tavern.Core.Bots.Peoples.Customers.CustomerStates
{
    public abstract class AState : IActions, ICustomerActions
    {
        /// <summary>
        /// The customer this state acts on, set once in the constructor and shared by every helper
        /// below.
        /// </summary>
        protected readonly CustomerBehaviour Customer;

        protected AState(CustomerBehaviour customer)
        {
            Customer = customer;
        }



        /// <summary>
        /// For example, calling MakeOrder while in WishingCandies gives "&gt;&gt; STATES CUSTOMER
        /// PROTOCOL: is forbiden to call MakeOrder from WishingCandies state".
        /// </summary>
        private string ProtocolCorruptedMess(string methodName)
        {
            return ">> STATES CUSTOMER PROTOCOL: is forbiden to call " + methodName + " from " + GetType().Name + " state";
        }


        public int GetCustomerID()
        {
            return Customer.ID;
        }

        public int GetCustomerWaitingFoodType()
        {
            return Customer.FoodTypeExpected;
        }

        /// <summary>
        /// Returns false by default; the wishing states for candies and snacks override it to
        /// return true.
        /// </summary>
        public virtual bool IsReadyForIteration()
        {
            return false;
        }

        #region Overrides

        

        //Класс стандартный для всех ботов
        public virtual void OnEnable(bool resetLifeTime=true)
        {
        }

        public virtual void OnDisable()
        {
        }

        /// <summary>
        /// Ticks the customer's animation mixer once per frame. An override that skips base.Update
        /// leaves the mixer unticked.
        /// </summary>
        public virtual void Update()
        {
            Customer.AnimationMixerTick();
        }

        public virtual void OnDestoy()
        {
        }

        #endregion


        /// <summary>
        /// GetCurrentMethod runs inside the base body, so it reports the base method's name, which
        /// is the same as the action that was called.
        /// </summary>
        public virtual void SitAtTheTable()
        {
            throw new Exception(ProtocolCorruptedMess(MethodBase.GetCurrentMethod().Name));
        }

        public virtual int MakeOrder()
        {
            throw new Exception(ProtocolCorruptedMess(MethodBase.GetCurrentMethod().Name));
        }

        public virtual void StartEat()
        {
            throw new Exception(ProtocolCorruptedMess(MethodBase.GetCurrentMethod().Name));
        }


        public virtual void RequestCandies()
        {
            throw new Exception(ProtocolCorruptedMess(MethodBase.GetCurrentMethod().Name));
        }

        public virtual void RequestCleanTable()
        {
            throw new Exception(ProtocolCorruptedMess(MethodBase.GetCurrentMethod().Name));
        }

        public virtual void OnTableClear()
        {
            throw new Exception(ProtocolCorruptedMess(MethodBase.GetCurrentMethod().Name));
        }

        public virtual void Pay()
        {
            throw new Exception(ProtocolCorruptedMess(MethodBase.GetCurrentMethod().Name));
        }

        public virtual void CallSecondObjects()
        {
            throw new Exception(ProtocolCorruptedMess(MethodBase.GetCurrentMethod().Name));
        }

        public virtual void OnTableNoise()
        {
            throw new Exception(ProtocolCorruptedMess(MethodBase.GetCurrentMethod().Name));
        }

        public virtual void OnGetCandy()
        {
            throw new Exception(ProtocolCorruptedMess(MethodBase.GetCurrentMethod().Name));
        }

        public virtual void OnGetSnacks()
        {
            throw new Exception(ProtocolCorruptedMess(MethodBase.GetCurrentMethod().Name));
        }

        /// <summary>
        /// The Update* hooks receive a percentage. Each state that overrides one decides how to
        /// apply it.
        /// </summary>
        public virtual void UpdatePieceTime(float percent)
        {
            throw new Exception(ProtocolCorruptedMess(MethodBase.GetCurrentMethod().Name));
        }

        public virtual void UpdateMoneyForFood()
        {
            throw new Exception(ProtocolCorruptedMess(MethodBase.GetCurrentMethod().Name));
        }

        public virtual void UpdateOrderSnacks(float percent)
        {
            throw new Exception(ProtocolCorruptedMess(MethodBase.GetCurrentMethod().Name));
        }

        public virtual void UpdateOrderCandy(float percent)
        {
            throw new Exception(ProtocolCorruptedMess(MethodBase.GetCurrentMethod().Name));
        }

        public virtual void UpdateMessTable(float percent)
        {
            throw new Exception(ProtocolCorruptedMess(MethodBase.GetCurrentMethod().Name));
        }
    }
}
