/*
 * Runs the cook bot. Initialize computes each dish's preparation time from the room's owned
 * upgrades, creates the idle and work states and enters idle, after which each frame is forwarded
 * to the current state. While a customer order is set, the cook listens to that order's mark, and
 * a mark destruction event forces the current state to stop work. On destroy it dispatches an
 * OnDestroyCook event and lets the current state clean up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tavern.Common.Unity.AnimationMixer;
using Tavern.Core.Bots.Peoples.Cook.CookStates;
using Tavern.Core.Bots.Peoples.Customers;
using Tavern.Core.Profiler;
using Tavern.Core.Profiler.Data;
using Tavern.Core.Resources;
using Tavern.Core.Resources.XmlProtocols;
using UnityEngine;

namespace Tavern.Core.Bots.Peoples.Cook
{
    public class CookBehaviour : _AnimationCollector<CookAnimationCollector>, IBotBehaviour, ICookBehaviour
    {
        #region Properties
        public IActions CurrentState
        {
            get; private set;
        }

        public IActions PreviousState { get; set; }

        public Idle StateIdle { get; private set; }

        public Work StateWork { get; private set; }

        /// <summary>
        /// Only a null assignment removes the handler from the previous order's mark. A non-null
        /// assignment adds the handler to the new order's mark when it has one.
        /// </summary>
        protected internal CustomerOrder? CurrentCustomerOrder
        {
            set
            {
                if (value == null)
                    if (_customerOrder != null)
                        if (_customerOrder.Value.Mark != null)
                            _customerOrder.Value.Mark.RemoveEventListener(OnEventHandler);
                _customerOrder = value;
                if (_customerOrder != null)
                    if (_customerOrder.Value.Mark != null)
                        _customerOrder.Value.Mark.AddEventListener(OnEventHandler);
            }
            get
            {
                return _customerOrder;
            }
        }
        #endregion

        private CustomerOrder? _customerOrder;

        /// <summary>
        /// Preparation seconds per food type after upgrade reductions, filled once in Initialize.
        /// </summary>
        protected internal Dictionary<int, float> FoodPreparingTime;//[FoodType, time]

        [SerializeField]
        private GameObject _leftHandTool;
        [SerializeField]
        private GameObject _rightHandTool;


        #region IBotBehaviour impl

        public void Initialize(int roomType, TavernaProtocol room)
        {
            this.Initialize();


            SetFoodPreparingDictionary(roomType, room);

            StateIdle = new Idle(this);
            StateWork = new Work(this);

            SetState(StateIdle);
        }


        protected internal void SetState(_ACookState state)
        {
            CurrentState = state;
            CurrentState.OnEnable();
        }

        #endregion

        #region ICook impl

        /// <summary>
        /// Passing true hides both hand tools, and false shows them.
        /// </summary>
        protected internal void HideTool(bool val = true)
        {
            _rightHandTool.SetActive(!val);
            _leftHandTool.SetActive(!val);
        }

        #endregion


        private void SetFoodPreparingDictionary(int roomType, TavernaProtocol room)
        {
            // Row set 3 of this room's bonuses is used. In each row, column 0 is an upgradable
            // object and column 1 a percentage; the percentages of upgrades the profile owns are
            // summed.
            var bonusData = GlobalParameters.Instance.Bonuses[roomType][3];
            var reductionPercent = bonusData.Where((item) =>
            {
                return ProfileManager.Instance.CurrentProfile.RoomUpgrades[roomType]
                                     [(UpgradableObjects)(int)item[0]];
            })
                                            .Sum((item) => { return (float)item[1]; });


            FoodPreparingTime = new Dictionary<int, float>(3);
            foreach (var key in room.FoodProps)
            {
                var time = reductionPercent;

                // Example: 20 s base with a 25 percent reduction gives 20 - 5 = 15 s. Reductions
                // summing past 100 percent clamp to 0.
                time = (key.TimePreparing * reductionPercent) / 100;
                time = key.TimePreparing - time;
                time = time < 0 ? 0 : time;

                // A repeated food type in FoodProps would throw here, since Dictionary.Add rejects
                // duplicate keys.
                FoodPreparingTime.Add(key.Type, time);
            }
        }


        private void Update()
        {
            // Null until Initialize sets the idle state, so frames before then are skipped.
            if (CurrentState != null)
                CurrentState.Update();
        }

        private void OnDestroy()
        {
            // The destruction is announced before the current state's own cleanup.
            base.DispatchEvent(new eSavca.Observer.ERespond("OnDestroyCook", null));

            CurrentState.OnDestoy();
        }
        protected override void OnEventHandler(object sender, eSavca.Observer.ERespond e)
        {
            switch (e.Type)
            {
                // A destroyed order mark stops the cook's current work; the cast expects the
                // current state to be a cook state.
                case "CustomerMarkOnDestroy":
                    ((_ACookState)CurrentState).ForceStopWork();
                    break;
            }
        }
    }
}
