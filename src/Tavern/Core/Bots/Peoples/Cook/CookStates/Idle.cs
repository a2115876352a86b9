/*
 * Cook state for waiting: it hides the tool, clears the current order and plays the idle
 * animation, then polls about once a second for the first order and switches to the work state
 * when one arrives.
 */
using Tavern.Core.Profiler;

using UnityEngine;


namespace Tavern.Core.Bots.Peoples.Cook.CookStates
{
    public class Idle : _ACookState
    {
        private float _counter;

        public Idle(CookBehaviour cook) : base(cook) { }

        public override void OnEnable(bool resetLifeTime = true)
        {
            Cook.HideTool(true);
            Cook.CurrentCustomerOrder = null;
            Cook.PlayAnimation(CookAnimationTypes.Idle.ToString());
            _counter = 0;
        }

        public override void Update()
        {
            Cook.AnimationMixerTick();

            _counter += Time.deltaTime;
            // The leftover above one second is dropped, so at 0.6 s per frame polls happen at 1.2
            // s, then 2.4 s.
            if (_counter >= 1)
            {
                _counter = 0f;

                Cook.DispatchEvent(new eSavca.Observer.ERespond(obj =>
                {
                    Cook.CurrentCustomerOrder = (Customers.CustomerOrder?)obj;
                }, "GiveMeFirstOrder"));

                if (Cook.CurrentCustomerOrder.HasValue)
                {
                    Cook.SetState(Cook.StateWork);
                }
            }
        }
        
    }
}
