/*
 * Places customers in a waiting area made of ten fixed local positions, each recording whether it
 * is taken and by which behaviour ID. Customers subscribe at birth; SetContainer with the
 * waiting-zone type seats them through Add, OnDestroy frees their slot, and drag events save and
 * restore their spot. GlobalParameters.WaitingZoneNoSpace tracks whether any slot is free, and a
 * hint is shown when the bench could take the overflow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using eSavca.Observer;
using Tavern.Core;
using Tavern.Core.Bots.Peoples.Bosses.Thief;
using Tavern.Core.Resources;
using TavernGame.Scenes.Room.Customers;
using TavernGame.Scenes.Room.RoomContainers.Bench;
using UnityEngine;

namespace TavernGame.Scenes.Room.RoomContainers.Entrance
{
    class WaitingZone : _ARoomContainer, IRoomContainer
    {
        /// <summary>
        /// A slot. OcupiedBy holds the occupant's behaviour ID and is left unchanged when the slot
        /// is freed.
        /// </summary>
        private class PointLand
        {
            public int OcupiedBy;
            public bool Empty = true;
            public Vector3 Pos = Vector3.zero;
        }

        private List<PointLand> _hardCodedPositions;
        /// <summary>
        /// Position saved at drag start; this single field is shared by every customer dragged from
        /// this zone.
        /// </summary>
        private Vector3 _remPositionOfCustomer;

        public WaitingZone()
        {
            _hardCodedPositions = new List<PointLand>
            {
                new PointLand {Pos = new Vector3(-0.33f, 0, 1.83f)},
                new PointLand {Pos = new Vector3(-1.28f, 0, -3.8f)},
                new PointLand {Pos = new Vector3(-2.5f, 0, -2.5f)},
                new PointLand {Pos = new Vector3(-1.7f, 0, 0.4f)},
                new PointLand {Pos = new Vector3(-0.75f, 0, -0.95f)},
                new PointLand {Pos = new Vector3(0.8f, 0, 0.4f)},
                new PointLand {Pos = new Vector3(-2.7f, 0, -5.3f)},
                new PointLand {Pos = new Vector3(0.37f, 0, -2.3f)},
                new PointLand {Pos = new Vector3(-1.87f, 0, -7f)},
                new PointLand {Pos = new Vector3(-0.2f, 0, -5f)},
            };

            _remPositionOfCustomer = Vector3.zero;
        }

        public override void Initialize()
        {
            Type = RoomContainerTypes.WaitingZone;
            // Resets the full flag so a new zone starts with space.
            GlobalParameters.Instance.WaitingZoneNoSpace = false;
        }

        public override void OnCustomerBorn(CustomerController customer)
        {
            customer.AddEventListener(OnEventHandler);
        }

        public override void OnRogueBossBorn(GameObject bossGO) {}
        public override void OnThiefBossBorn(ThiefBehaviour thief) {}

        protected override void OnEventHandler(object sender, ERespond data)
        {
            var customer = (CustomerController) sender;

            switch (data.Type)
            {
                case "OnDestroy":
                    customer.RemoveEventListener(OnEventHandler);
                    // Frees only the first slot tagged with this customer's ID, and clears the
                    // full flag.
                    foreach (var pointLand in _hardCodedPositions.Where(item => item.OcupiedBy == customer.CustomerBehaviour.ID))
                    {
                        pointLand.Empty = true;
                        GlobalParameters.Instance.WaitingZoneNoSpace = false;
                        break;
                    }
                    break;
                case "SetContainer":
                    // Data carries a container type; only the waiting-zone value adds the
                    // customer.
                    if ((int) data.Data == (int) Type) Add(customer);
                    break;
                case "GetWaitingZoneTypeTempOrCurrent":
                    if (customer.CurrentWaintgZone == Type)
                    {
                        // Reports where the customer is headed: the waiting zone itself when there
                        // is no temporary target, otherwise the bench or the chair.
                        if (customer.TempWaitingZone == RoomContainerTypes.None) ((Action<object>) data.MethOut)("waitingzone");
                        else ((Action<object>) data.MethOut)((customer.TempWaitingZone == RoomContainerTypes.BenchZone)
                            ? "benchzone"
                            : "chairzone");
                    }
                    break;
                case "OnDragCustomerStart":
                    if (customer.CurrentWaintgZone == Type) _remPositionOfCustomer = customer.transform.position;
                    break;
                case "OnDragCustomerStop":
                    // A drop without a bench or chair target returns the customer to the saved
                    // spot, facing 125 degrees. Otherwise the customer leaves: the OnDestroy path
                    // unsubscribes it and frees its slot.
                    if (customer.CurrentWaintgZone == Type && customer.TempWaitingZone == RoomContainerTypes.None)
                    {
                        customer.transform.position = _remPositionOfCustomer;
                        customer.transform.eulerAngles = new Vector3(0f, 125f, 0f);
                        customer.DispatchEvent(new ERespond("onChangeRotation"));
                    }
                    else
                    {
                        OnEventHandler(customer, new ERespond("OnDestroy"));
                    }
                    break;
            }
        }

        public void Add(CustomerController client)
        {
            // The bench hint is checked before a slot is taken, so the new customer isn't counted.
            // Then the first free slot gets the customer and the full flag is recomputed.
            client.transform.parent = transform;
            client.Landing(Type);
            ShowBenchNotification();

            foreach (var pointLand in _hardCodedPositions.Where(item => item.Empty))
            {
                pointLand.Empty = false;
                pointLand.OcupiedBy = client.CustomerBehaviour.ID;
                GlobalParameters.Instance.WaitingZoneNoSpace =
                    !_hardCodedPositions.Any(item => item.Empty);
                client.transform.localPosition = pointLand.Pos;
                client.transform.eulerAngles = new Vector3(0f, 125f, 0f);
                client.DispatchEvent(new ERespond("onChangeRotation"));
                return;
            }

            // When all ten slots are taken, the customer is still parented and landed but gets no
            // slot; only an exception is logged.
            Debug.LogException(new Exception("Не обнаружено больше свободных клеток в WaitingZone. Максимальное кол-во:" + _hardCodedPositions.Count));
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        private void ShowBenchNotification()
        {
            // Example: five customers waiting and a sixth arriving give a count of 5, so the hint
            // shows if a BenchZone exists and it has space.
            var listOfClients = _hardCodedPositions.Where(item => !item.Empty).ToList();

            var bench = FindObjectOfType(typeof(BenchZone));
            if (bench != null && listOfClients.Count >= 5 && GlobalParameters.Instance.BenchHasEmptySpace)
            {
                Main.CPieceManager.ShowPiece("skamya");
            }
        }

        public override void OnRogueBossCreate(GameObject bossGO) {}
    }
}
