/*
 * Drives the thief boss. It builds its idle and action states, forwards each frame to the current
 * state, and removes itself once its stay time has passed and it is back in idle. It listens on
 * the game stream for entering customers and subscribes to each customer's events. It keeps a
 * dictionary of customers that are ready to pay, each with a countdown before they may be robbed;
 * the idle state decrements those countdowns and switches to the action state for a customer who
 * is due. Initialize must run before Update, because Update calls into CurrentState, which is null
 * until then.
 */
using System;
using System.Collections.Generic;
using Tavern.Collections;
using Tavern.Common.EventSystem;
using Tavern.Common.EventSystem.Streams;
using Tavern.Common.Links;
using Tavern.Common.Unity.AnimationMixer;
using Tavern.Core.Bots.Peoples.Bosses.Thief.ThiefStates;
using Tavern.Core.Bots.Peoples.Customers;
using Tavern.Core.Resources.XmlProtocols;
using UnityEngine;

namespace Tavern.Core.Bots.Peoples.Bosses.Thief
{
    public class ThiefBehaviour : _AnimationCollector<ThiefAnimationCollector>, IBotBehaviour, IThiefBehaviour
    {
        #region Properties
        public ThiefAction StateAction { get; private set; }

        public ThiefIdle StateIdle { get; private set; }

        public IActions CurrentState { get; private set; } 

        public IActions PreviousState { get; set; }
        #endregion

        private float _timeDelaySteal;
        
        /// <summary>
        /// Customers who announced they are ready to pay, each mapped to the seconds left before
        /// robbing. Entries are added and removed by OnEventHandler and counted down by the idle
        /// state.
        /// </summary>
        protected internal Dictionary<CustomerBehaviour, DelayRob> CustomersListToRob = new Dictionary<CustomerBehaviour, DelayRob>();

        /// <summary>
        /// List of customers that entered
        /// </summary>
        private List<CustomerBehaviour> _customerList = new List<CustomerBehaviour>();

        /// <summary>
        /// _timer counts seconds since the component was enabled. _leaveTime is the stay length and
        /// is zeroed once reached, so the check fires once. _readyToLeave marks that the thief goes
        /// at its next return to idle.
        /// </summary>
        private float _timer;
        private float _leaveTime;
        private bool _readyToLeave;


        #region IBotBehaviour impl

        public void Initialize(BossExtended customerInfo, FXCollection fxCollection, float leaveTime, bool isDelayed )
        {
            _timeDelaySteal = customerInfo.ThiefDelayBeforeSteal;

            StateIdle = new ThiefStates.ThiefIdle(this, customerInfo.ThiefTeleportingFrq, fxCollection.Dic[RoomFxTypes.Teleport]);
            StateAction = new ThiefStates.ThiefAction(this, fxCollection.Dic[RoomFxTypes.Teleport]);

            this.Initialize();

            GameStream.AddEventListener(GameStreamEvent.Announcement_newCustomerEnter, OnStreamEvent);
            GameStream.DispatchEvent(GameStreamEvent.ThiefBossBorn, null);

            // Idle becomes current without its OnEnable being called here; that runs only when
            // SetState switches to it.
            PreviousState = CurrentState = StateIdle;
            // A leave time of zero or less turns off the departure timer in Update.
            _leaveTime = leaveTime;
        }


        /// <summary>
        /// Previous is recorded before the old state is disabled and the new one enabled, because
        /// ThiefAction.OnEnable reads CustomerToRob from the previous state. If the thief is due to
        /// leave and has just returned to idle, the piece is shown and the object destroyed.
        /// </summary>
        protected internal void SetState(ThiefStates._AThiefStates state)
        {
            PreviousState = CurrentState;
            CurrentState.OnDisable();
            CurrentState = state;
            CurrentState.OnEnable();

            if (_readyToLeave && CurrentState.Equals(StateIdle))
            {
                TavernGame.Main.CPieceManager.ShowPiece("boss3");
                Destroy(gameObject);
            }
        }

        #endregion

        private void Update()
        {
            CurrentState.Update();

            // Example: with a leave time of 60, frame times accumulate until the timer reaches 60.
            // Leave time is then zeroed and the thief is flagged; it goes at once if idle, and
            // otherwise at the next SetState into idle.
            if (_leaveTime > 0)
            {
                if (_timer < _leaveTime)
                {
                    _timer += Time.deltaTime;
                }
                else
                {
                    _leaveTime = 0;
                    _readyToLeave = true;

                    if (CurrentState.Equals(StateIdle))
                    {
                        TavernGame.Main.CPieceManager.ShowPiece("boss3");
                        Destroy(gameObject);
                    }
                }
            }
        }

        public void SetIdle()
        {
            SetState(this.StateIdle);
        }


        /// <summary>
        /// Stream Event Handler
        /// </summary>
        private void OnStreamEvent(BaseEvent e)
        {
            var data = ((StreamEvent)e).Data;
            switch ((GameStreamEvent)e.Type)
            {
                //Add to customer collection
                case GameStreamEvent.Announcement_newCustomerEnter :
                    // An entering customer arrives either as a CustomerBehaviour itself or as an
                    // ICustomerLinker that wraps one. Both forms are stored in the list so
                    // OnDestroy can unsubscribe them.
                    if (data.GetType() == typeof(CustomerBehaviour))
                    {
                        _customerList.Add((CustomerBehaviour)data);
                        ((CustomerBehaviour)data).AddEventListener(OnEventHandler);
                    }
                    else
                    {
                        _customerList.Add(((ICustomerLinker)data).CustomerBehaviour);
                        ((ICustomerLinker)data).CustomerBehaviour.AddEventListener(OnEventHandler);
                    }
                    break;
            } 
        }


        //Делегат слушает события посетителей
        protected override void OnEventHandler(object sender, eSavca.Observer.ERespond e)
        {
            // Ready to pay starts a robbery countdown for that customer. Leaving, whether happy or
            // unpleased, drops the customer, so a departed customer is no longer a target.
            switch (e.Type)
            {
                case "Customer:ReadyToPay":
                    // The countdown starts at the boss data's delay, for example 3 seconds. The
                    // idle state robs when it falls to 0 or below.
                    CustomersListToRob.Add((CustomerBehaviour)sender, new DelayRob { Seconds = _timeDelaySteal });
                    break;
                case "Customer:LeavingHappy":
                    try
                    {
                        CustomersListToRob.Remove((CustomerBehaviour)sender);

                    }
                    catch (Exception)
                    {
                    }
                    break;
                case "Customer:LeavingUnpleased":
                    try
                    {
                        CustomersListToRob.Remove((CustomerBehaviour)sender);

                    }
                    catch (Exception)
                    { }
                    break;
            }
        }


        /// <summary>
        /// Resets boss flags and unsubscribes from the game stream and from every tracked customer.
        /// The chair is freed only when the thief is destroyed while idle, because the idle state
        /// already frees its own chair when disabled.
        /// </summary>
        private void OnDestroy()
        {
            TavernGame.Main.CPieceManager.ResetBossFlags();
            GameStream.RemoveEventListener(GameStreamEvent.Announcement_newCustomerEnter, OnStreamEvent);

            if (CurrentState.Equals(StateIdle))
            {
                ((ThiefIdle)CurrentState).FreeChair();
            }

            foreach (var item in _customerList)
            {
                item.RemoveEventListener(OnEventHandler);
            }
            CurrentState.OnDestoy();
        }


        private void OnEnable()
        {
            _timer = 0;
        }


        /// <summary>
        /// A class rather than a struct, so the idle state can lower Seconds through the dictionary
        /// value while enumerating without reassigning entries.
        /// </summary>
        protected internal class DelayRob
        {
            public float Seconds;
        }
    }
}
