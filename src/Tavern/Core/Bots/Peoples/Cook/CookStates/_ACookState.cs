/*
 * Base for the cook's states. Each state keeps a reference to the cook and gets empty lifecycle
 * hooks to override. By default it treats Idle, Work and ForceStopWork as forbidden, logging an
 * exception instead of acting.
 */
using System;

namespace Tavern.Core.Bots.Peoples.Cook.CookStates
{
    public abstract class _ACookState : IActions, ICookActions
    {
        protected readonly CookBehaviour Cook;

        protected _ACookState(CookBehaviour cook)
        {
            this.Cook = cook;
        }

        /// <summary>
        /// A state allows an action only by overriding it; calling Work on the Idle state, which
        /// does not override it, logs "... forbiden to call Work from Idle state".
        /// </summary>
        public virtual void Idle()
        {
            UnityEngine.Debug.LogException(new Exception(ProtocolCorruptedMess(System.Reflection.MethodBase.GetCurrentMethod().Name)));
        }

        public virtual void Work()
        {
            UnityEngine.Debug.LogException(new Exception(ProtocolCorruptedMess(System.Reflection.MethodBase.GetCurrentMethod().Name)));
        }

        public virtual void ForceStopWork()
        {
            UnityEngine.Debug.LogException(new Exception(ProtocolCorruptedMess(System.Reflection.MethodBase.GetCurrentMethod().Name)));
        }


        private string ProtocolCorruptedMess(string methodName)
        {
            return ">> STATES COOK PROTOCOL: is forbiden to call " + methodName + " from " + GetType().Name + " state";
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
    }
}
