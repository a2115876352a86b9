/*
 * Base class for garcon states that share one GarconBehaviour. By default the action methods log
 * an exception naming the method and the concrete state, so each state overrides only the actions
 * it allows. The Fit… queries and HasMessKiller answer false unless overridden, and the lifecycle
 * hooks do nothing.
 */
using System;
using System.Linq;
using System.Reflection;
using Tavern.Core.Bots.Peoples.Bosses.Rogue.RogueStates;
using Tavern.Core.Bots.Peoples.Customers.CustomerStates;
using UnityEngine;

namespace Tavern.Core.Bots.Garcon.GarconStates
{
    public abstract class _AGarconState : IGarconActions, IActions
    {
        protected readonly GarconBehaviour Garcon;

        protected _AGarconState(GarconBehaviour garcon)
        {
            Garcon = garcon;
        }

        #region Public
        /// <summary>
        /// Logs instead of throwing, so a call that is not allowed is reported but the caller keeps
        /// running.
        /// </summary>
        public virtual void Walk()
        {
            Debug.LogException(new Exception(ProtocolCorruptedMess(MethodInfo.GetCurrentMethod().Name)));
        }
        public virtual void Idle()
        {
            Debug.LogException(new Exception(ProtocolCorruptedMess(MethodInfo.GetCurrentMethod().Name)));
        }
        public virtual void RidCustomerOrder(object sender)
        {
            Debug.LogException(new Exception(ProtocolCorruptedMess(MethodInfo.GetCurrentMethod().Name)));
        }
        public virtual void OnTargetRich(IGarconIterable target)
        {
            Debug.LogException(new Exception(ProtocolCorruptedMess(MethodInfo.GetCurrentMethod().Name)));
        }
        #endregion

        #region Queries
        /// <summary>
        /// A state that can serve a customer overrides this. False means this state cannot meet the
        /// customer's needs.
        /// </summary>
        public virtual bool FitCustomerNeeds(AState customerState, AState previousState)
        {
            return false;
        }
        public virtual bool FitRogueBossNeeds(_ARogueStates currentState, _ARogueStates previousState)
        {
            return false;
        }
        public virtual bool FitBarTwisterNeeds()
        {
            return false;
        }
        public virtual bool FitDishNeeds()
        {
            return false;
        }
        public virtual bool FitGarbageCollectorNeeds()
        {
            return false;
        }

        public virtual bool HasMessKiller()
        {
            return false;
        }
        #endregion

        #region Custom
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

        /// <summary>
        /// GetCurrentMethod is called inside the base method, so methodName is the base action's
        /// name. GetType().Name gives the runtime subclass, for example "WalkRightLeft".
        /// </summary>
        private string ProtocolCorruptedMess(string methodName)
        {
            return ">> STATES GARCON PROTOCOL: is forbiden to call " + methodName + " from " + GetType().Name + " state";
        }

    }
}
