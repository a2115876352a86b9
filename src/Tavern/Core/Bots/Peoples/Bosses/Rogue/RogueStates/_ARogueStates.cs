/*
 * Base class for the rogue boss states, holding the owning boss and default versions of every
 * state action. The lifecycle hooks (enable, disable, update, destroy) do nothing by default. The
 * request methods (iteration check, ordering, eating, clean-table request, table clear, secondary
 * objects) throw an exception that names the method and the concrete state. As a result, calling a
 * request that the current state does not override stops with an error. Each subclass overrides
 * only the requests that are valid in its state.
 */
using System;
using System.Reflection;
using Tavern.Core.Bots.Peoples.Customers.CustomerStates.Intefaces;

namespace Tavern.Core.Bots.Peoples.Bosses.Rogue.RogueStates
{
    public abstract class _ARogueStates: IActions, IRogueActions
    {
        protected readonly RogueBehaviour Boss;

        protected _ARogueStates(RogueBehaviour boss)
        {
            Boss = boss;
        }

        /// <summary>
        /// The message joins the called method's name with the runtime state class. For example,
        /// StartEat called while in RogueReadyToOrder names both.
        /// </summary>
        private string ProtocolCorruptedMess(string methodName)
        {
            return ">> STATES ROGUE (BOSS1) PROTOCOL: is forbiden to call " + methodName +
                   " from " + this.GetType().Name + " state";
        }

        #region IActions impl
        public virtual bool IsReadyForIteration()
        {
            // GetCurrentMethod runs inside the base method here, so it yields the name of the
            // request that was not overridden.
            throw new Exception(ProtocolCorruptedMess(MethodBase.GetCurrentMethod().Name));
        }

        public virtual void OnEnable(bool resetLifeTime = true)
        {
        }

        public virtual void OnDisable()
        {
        }

        public virtual void Update()
        {
        }

        public virtual void OnDestoy()
        {
        }

        #endregion

        #region ICustomerWishes impl

        public virtual int MakeOrder()
        {
            throw new Exception(ProtocolCorruptedMess(MethodBase.GetCurrentMethod().Name));
        }

        public virtual void StartEat()
        {
            throw new Exception(ProtocolCorruptedMess(MethodBase.GetCurrentMethod().Name));
        }


        #endregion
        #region IRogueActions impl

        public virtual void RequestCleanTable()
        {
            throw new Exception(ProtocolCorruptedMess(MethodBase.GetCurrentMethod().Name));
        }


        public virtual void OnTableClear()
        {
            throw new Exception(ProtocolCorruptedMess(MethodBase.GetCurrentMethod().Name));
        }

        public virtual void CallSecondObjects()
        {
            throw new Exception(ProtocolCorruptedMess(MethodBase.GetCurrentMethod().Name));
        }
        #endregion
    }
}
