/*
 * Manages the seats of a bench that customers can be dragged onto. Initialize turns each
 * BenchAssHolder marker under the parent into a BenchContainer seat, and OnCustomerBorn routes
 * each customer's events to OnCustomerEvent. While a customer from elsewhere is dragged and a seat
 * is free, a temporary BenchObject catches the mouse entering or leaving the bench. OnEventHandler
 * then snaps the customer to the nearest free seat and remembers that seat for Add. On drop the
 * BenchObject is removed, and a later "SetContainer" for this zone seats the customer; whether any
 * seat is free is mirrored into GlobalParameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tavern.Collections;
using Tavern.Common.Unity.Utils;
using Tavern.Core.Resources;
using eSavca.Observer;
using static TavernGame.Main;
using Tavern.Core.Bots.Peoples;
using Tavern.Core.Bots.Peoples.Bosses.Thief;
using TavernGame.Scenes.Room.Customers;
using UnityEngine;

#pragma warning disable 1591

namespace TavernGame.Scenes.Room.RoomContainers.Bench
{
    internal class BenchZone : _ARoomContainer, IRoomContainer
    {

        private List<BenchContainer> _benchContainers;

        /// <summary>
        /// The customer being dragged while the BenchObject exists; OnEventHandler casts it back to
        /// CustomerController, so it must be set before the mouse reaches the bench.
        /// </summary>
        private object _tempRemDragableObject;
        /// <summary>
        /// Where a seated customer stood when its drag began, restored if it is dropped without
        /// choosing another zone.
        /// </summary>
        private Vector3 _remPositionOfCustomer = Vector3.zero;

        /// <summary>
        /// Seat picked on mouse enter and used by Add; it is set back to null when the mouse
        /// leaves.
        /// </summary>
        private BenchContainer _tempContainerWhereCustomerWantToSit;

        #region IRoomContainer

        public override void Initialize()
        {
            Type = RoomContainerTypes.BenchZone;

            _benchContainers = new List<BenchContainer>();
            // Searches the whole parent hierarchy, so markers on siblings of this object become
            // seats too.
            var markers = transform.parent.GetComponentsInChildren<BundleMarker3D>();
            foreach (var bundleMarker3D in markers)
            {
                if (bundleMarker3D.MarkerType == BundleMarker3D.MarkerTypes.BenchAssHolder)
                {
                    _benchContainers.Add(bundleMarker3D.gameObject.AddComponent<BenchContainer>());
                }
            }
        }

        public override void OnCustomerBorn(CustomerController customer) {
            customer.AddEventListener(OnCustomerEvent);
        }

        public override void OnRogueBossBorn(GameObject bossGO) {}
        public override void OnThiefBossBorn(ThiefBehaviour thief) {}

        private void OnCustomerEvent(object sender, ERespond data)
        {
            var customer = (CustomerController) sender;
            switch (data.Type)
            {
                case "OnDestroy":
                    customer.RemoveEventListener(OnCustomerEvent);

                    // A customer destroyed while on the bench frees the seat it is parented to.
                    if (customer.CurrentWaintgZone == Type)
                        (customer.transform.parent.GetComponent<BenchContainer>()).Empty = true;

                    break;
                case "SetContainer":
                    // Only a request for this zone seats the customer; BenchHasEmptySpace then
                    // refreshes the global flag after the seat is taken.
                    if ((RoomContainerTypes) data.Data == Type)
                    {
                        Add(customer);
                        BenchHasEmptySpace();
                    }
                    break;
                // Answers through the MethOut callback only for customers on this bench:
                // "waitingzone" while being dragged with no new zone, "benchzone" at rest, and
                // "chairzone" once another zone has been tentatively chosen.
                case "GetWaitingZoneTypeTempOrCurrent":
                    if (customer.CurrentWaintgZone == Type)
                    {
                        if (customer.TempWaitingZone == RoomContainerTypes.None)
                        {
                            ((Action<object>) data.MethOut)(customer.DragIsOn ? "waitingzone" : "benchzone");
                        }
                        else
                        {
                            ((Action<object>) data.MethOut)("chairzone");
                        }
                    }
                    
                    break;

                case "OnDragCustomerStart":
                    if (customer.CurrentWaintgZone == Type)
                        _remPositionOfCustomer = customer.transform.position;

                    // The bench becomes a drop target only once per drag, only with a free seat,
                    // and only for customers coming from another zone.
                    if (gameObject.GetComponent<BenchObject>() == null && BenchHasEmptySpace() && customer.CurrentWaintgZone != Type)
                    {
                        _tempRemDragableObject = sender;

                        var benchObject = gameObject.AddComponent<BenchObject>();
                        benchObject.HighlightColor = Tavern.Core.Settings.WaitingZoneObjectsColor;
                        benchObject.AddEventListener(OnEventHandler);

                    }
                    break;

                case "OnDragCustomerStop":
                    // A seated customer dropped with no new target returns to its seat, facing the
                    // seat's own direction, with the sit sound. A seated customer that chose
                    // another zone frees its seat instead.
                    if (customer.CurrentWaintgZone == Type && customer.TempWaitingZone == RoomContainerTypes.None)
                    {
                        customer.transform.position = _remPositionOfCustomer;
                        customer.transform.localEulerAngles = Vector3.zero;

                        customer.DispatchEvent(new ERespond("onChangeRotation", null));
                        SoundManager.PlaySound(RoomSoundsCollection.CustomerSitBench, false, false, false);
                    }

                    else if (customer.CurrentWaintgZone == Type)
                    {
                        (customer.transform.parent.GetComponent<BenchContainer>()).Empty = true;
                        BenchHasEmptySpace();
                    }


                    _tempRemDragableObject = null;

                    // The BenchObject is removed on every drop, whichever zone the customer came
                    // from.
                    var benchObject2 = gameObject.GetComponent<BenchObject>();
                    if (benchObject2 != null)
                    {
                        benchObject2.RemoveEventListener(OnEventHandler);
                        Destroy(benchObject2);
                    }
                     
                    break;
            }
        }

        /// <summary>
        /// Requires a seat chosen by the mouse-enter event. Marks it taken, parents the customer to
        /// it at local origin and calls Landing with the bench type.
        /// </summary>
        public void Add(CustomerController client)
        {
            _tempContainerWhereCustomerWantToSit.Empty = false;

            client.transform.parent = _tempContainerWhereCustomerWantToSit.transform;
            client.transform.localPosition = Vector3.zero;

            client.Landing(Type);
        }
        #endregion

        protected override void OnEventHandler(object sender, ERespond e)
        {
            var customer = ((CustomerController) _tempRemDragableObject);
            switch (e.Type)
            {
                case "A customer has enter the bench by mouse drag":
                    customer.TempWaitingZone = Type;
                    customer.PauseDragProcess();

                    // Free seats are sorted by distance to the customer; with seats 2.0 and 0.5
                    // units away, the second is taken. The list has an entry because the drag
                    // start required a free seat.
                    var freeContainers = _benchContainers.Where(item => item.Empty).ToList();
                    freeContainers.Sort(delegate(BenchContainer t1, BenchContainer t2)
                    {
                        return Vector3.Distance(t1.transform.position, customer.transform.position).CompareTo(
                            Vector3.Distance(t2.transform.position, customer.transform.position));
                    });

                    customer.transform.position = freeContainers[0].transform.position;
                    customer.transform.eulerAngles = freeContainers[0].transform.eulerAngles;

                    customer.DispatchEvent(new ERespond("onChangeRotation", null));
                    _tempContainerWhereCustomerWantToSit = freeContainers[0];
                    break;
                case "A customer has leave the bench by mouse drag":
                    // Leaving undoes the tentative choice and hands the customer back to the drag.
                    customer.TempWaitingZone = RoomContainerTypes.None;
                    customer.ResumeDragProcess();
                    customer.DispatchEvent(new ERespond("onChangeRotation", null));

                    _tempContainerWhereCustomerWantToSit = null;
                    break;

            }
        }

        private bool BenchHasEmptySpace()
        {
            // Writes whether any seat is free to GlobalParameters and returns the same value.
            GlobalParameters.Instance.BenchHasEmptySpace = _benchContainers.Any(item => item.Empty);
            return _benchContainers.Any(item => item.Empty);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _benchContainers.Clear();
        }

        public override void OnRogueBossCreate(GameObject bossGO)
        {
            
        }
    }
}
