/*
 * Base class for the thief states, holding the owning behaviour and the customer chosen for
 * robbing. Enable, disable and update log an exception naming the method and the concrete state to
 * the Unity console and then return, so play continues instead of stopping. Destroy does nothing
 * by default.
 */
using System;
using System.Reflection;
using Tavern.Core.Bots.Peoples.Customers;

namespace Tavern.Core.Bots.Peoples.Bosses.Thief.ThiefStates
{
    public abstract class _AThiefStates:  IActions, IThiefActions
    {
        protected readonly ThiefBehaviour Boss;

        protected _AThiefStates(ThiefBehaviour boss)
        {
            Boss = boss;
        }

        private string ProtocolCorruptedMess(string methodName)
        {
            // Built from the called method's name and the runtime state class, like the rogue
            // base's message.
            return ">> STATES DEBAUCHEE (BOSS2) PROTOCOL: is forbiden to call " + methodName +
                   " from " + this.GetType().Name + " state";
        }


        public virtual void OnEnable(bool resetLifeTime = true)
        {
            UnityEngine.Debug.LogException(new Exception(ProtocolCorruptedMess(MethodBase.GetCurrentMethod().Name)));
        }

        public virtual void OnDisable()
        {
            UnityEngine.Debug.LogException(new Exception(ProtocolCorruptedMess(MethodBase.GetCurrentMethod().Name)));
        }

        public virtual void Update()
        {
            UnityEngine.Debug.LogException(new Exception(ProtocolCorruptedMess(MethodBase.GetCurrentMethod().Name)));
        }

        public virtual void OnDestoy(){}
        /// <summary>
        /// Set by the idle state before it switches to action, and read by the action state through
        /// the previous state.
        /// </summary>
        public CustomerBehaviour CustomerToRob { get; set; }
    }
}
