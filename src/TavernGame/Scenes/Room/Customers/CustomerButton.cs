/*
 * Serves as the clickable form of a customer: it answers the waiter's queries about whether this
 * customer fits the waiter's current state, switches the customer's collider on request, and on a
 * permitted click makes the customer the waiter's target. Customer and Garcon must be set before
 * Init_AButton3D, which subscribes to this component's and the customer's events and looks up the
 * collider.
 */
using Tavern.Common.Unity.Utils;
using Tavern.Core.Bots.Garcon;
using Tavern.Core.Bots.Peoples.Customers;
using Tavern.Core.HighlightingSystem.View3D;
using Tavern.Core.Profiler;
using TavernGame.SystemManagers.Tutorial;
using System.Linq;
using UnityEngine;
using Tavern.Core.Bots.Garcon.GarconStates;
using eSavca.Observer;
using Tavern.Core.Bots.Peoples.Customers.CustomerStates;

namespace TavernGame.Scenes.Room.Customers
{
    /// <summary>
    /// Class CustomerButton.
    /// </summary>
    internal class CustomerButton : _AButton3DRoom
    {
        /// <summary>
        /// The customer collider
        /// </summary>
        private Collider _customerCollider;

        /// <summary>
        /// Gets the customer.
        /// </summary>
        /// <value>The customer.</value>
        public CustomerBehaviour Customer { private get; set; }



        /// <summary>
        /// Gets or sets the garcon.
        /// </summary>
        /// <value>The garcon.</value>
        public GarconBehaviour Garcon { private get; set; }




        // Use this for initialization
        /// <summary>
        /// Starts this instance.
        /// </summary>
        private void Start()
        {
            // Alpha 0 starts the highlight fully transparent.
            HighlightColor = new Color(1, 1, 1, 0);
        }

        #region IEventDispatcher

        /// <summary>
        /// Called when [event handler].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ERespond"/> instance containing the event data.</param>
        protected override void OnEventHandler(object sender, ERespond e)
        {
            switch (e.Type)
            {
                case "VerifySecondaryIdentity"://если сказали типа спроси состояние, где-то требуется объект
                    // Data is a Pack whose Parameters is an object array: element 0 is the
                    // querying iterator type, element 1 the waiter's current state type, and
                    // element 2, for dish checks, the target customer ID; each answer goes back
                    // through MethOut.
                    Pack parameters = (Pack)e.Data;

                    // Queries that do not come from a customer iterator are answered false at
                    // once.
                    if (((object[])parameters.Parameters)[0] != typeof(IGCustomerIterator)) { e.MethOut(false); break; }
                    
                    object garconState = ((object[])parameters.Parameters)[1];
                    if (garconState == typeof(IGDishIterator)) { e.MethOut((int)((object[])parameters.Parameters)[2] == Customer.ID); return; }
                    if (garconState == typeof(IGBasketWithCadiesIterator)) { e.MethOut(Customer.CurrentState == Customer.StateWishingCandies); return; }
                    // An angry customer still matches if its state before anger was wishing for
                    // snacks.
                    if (garconState == typeof(IGSnacksIterator)) { bool r = false; if (Customer.CurrentState == Customer.StateAnger) r = Customer.PreviousState == Customer.StateWishingSnacks; else r = Customer.CurrentState == Customer.StateWishingSnacks; e.MethOut(r); return; }
                    // FoodTypeExpected 0 pairs with the meat machine and 1 with the honey machine,
                    // either only while the customer waits for food.
                    if (garconState == typeof (IGMeatMachineIterator) && Customer.CurrentState==Customer.StateWaitingForFood && Customer.FoodTypeExpected==0)
                    {
                        e.MethOut(true); return;
                    }
                    if (garconState == typeof(IGHoneyMachineIterator) && Customer.CurrentState == Customer.StateWaitingForFood && Customer.FoodTypeExpected == 1)
                    {
                        e.MethOut(true); return;
                    }
                    // Any other waiter state falls through without calling MethOut, so this button
                    // gives no answer.
                    break;

                case "Customer:EnableCollider":
                    // The collider is null when Init_AButton3D found no CustomerCollider marker,
                    // and these events are then ignored.
                    if (_customerCollider != null)
                        _customerCollider.enabled = true;
                    break;

                case "Customer:DisableCollider":
                    if (_customerCollider != null)
                        _customerCollider.enabled = false;
                    break;
            }
        }
        #endregion

        #region IButton
        public override void OnMouseButtonDown() { }

        public override void OnMouseButtonClick()
        {
            // During a tutorial (not a carnival level and TutorialCurrentIndex not -1) a click
            // passes only at real index 4 or 9 with the tutorial window shown, at 8, or above 12;
            // at real index 5, for example, it returns here and the waiter gets no target.
            if (!ProfileManager.Instance.CurrentProfile.isCarnivalLevel &&
                    ProfileManager.Instance.CurrentProfile.TutorialCurrentIndex != -1)
                if (!((TutorialManager.Instance.GetRealIndex == 4 && TutorialManager.Instance.TutorialWindowOn) ||
                    (TutorialManager.Instance.GetRealIndex == 8) ||
                    (TutorialManager.Instance.GetRealIndex == 9 && TutorialManager.Instance.TutorialWindowOn) ||
                    TutorialManager.Instance.GetRealIndex > 12)) return;

            Garcon.AddTarget(Customer);
            DispatchEvent(new ERespond("OnMouseButtonClick", null));
        }

        public override void OnMouseOverObject() { }

        public override void OnMouseEnterObject() { }

        public override void OnMouseExitObject() { }

        #endregion

        #region implement _AButton3D

        public override void Init_AButton3D()
        {
            AddEventListener(OnEventHandler);

            //set listener for HightlingSetter
            SetListenerForSecHightlightingCall();

            // Every child marker is scanned; if several are CustomerCollider markers, the last
            // one's collider is kept.
            BundleMarker3D[] markers = Customer.GetComponentsInChildren<BundleMarker3D>();

            foreach (BundleMarker3D marker in markers.Where(marker => marker.MarkerType == BundleMarker3D.MarkerTypes.CustomerCollider))
                _customerCollider = marker.GetComponent<Collider>();

            // Subscribing to the customer is what delivers the collider enable and disable events
            // handled above.
            Customer.AddEventListener(OnEventHandler);
        }

        /// <summary>
        /// Decides the color highlight.
        /// </summary>
        private void DecideColorHighlight()
        {
            // The ready colour needs both sides: the customer's state must accept an interaction
            // and the waiter's state must fit the customer's current and previous states.
            if (Customer.CurrentState.IsReadyForIteration() && Garcon.CurrentState.FitCustomerNeeds(Customer.CurrentState, Customer.PreviousState))
                HighlightColor = Tavern.Core.Settings.ColorReadyToIteractWithGarconTransparent;
            else
                HighlightColor = Tavern.Core.Settings.ColorNotReadyToIteractWithGarconTransparent;
        }
        #endregion
    }
}
