/*
 * Handles a garcon that is walking with a plate in each hand. OnEnable sets its movement and
 * animation values. OnTargetRich runs when the garcon reaches a target. It checks the target's
 * interface type in a fixed order: customer, rogue boss, bar twister, dish, then garbage
 * collector. For each target it offers the right-hand plate before the left, replaces any slot it
 * gives away with a new Empty plate, and switches the garcon to the idle state that fits what is
 * still held. Idle and RidCustomerOrder also end in idle states, and Update does nothing.
 */
using System;
using Tavern.Core.Bots.Peoples.Bosses.Rogue.RogueStates;
using Tavern.Core.Bots.Peoples.Customers;
using Tavern.Core.Bots.Peoples.Customers.CustomerStates;

namespace Tavern.Core.Bots.Garcon.GarconStates
{
    public class WalkRightLeft : _AGarconState
    { 
        public WalkRightLeft(GarconBehaviour garcon)
            : base(garcon)
        {
        }

        /// <summary>
        /// Reapplies the fixed walking values (speed 7, animation speed 0.36, turning speed 6) each
        /// time the state is entered, because other states may set different values on the same
        /// GarconBehaviour. The animation is chosen by the enum member's name string.
        /// </summary>
        public override void OnEnable(bool resetLifeTime = true)
        {
            Garcon.canMove = true;
            Garcon.PrepareAnimationForPathFinder(GarconAnimationTypes.WalkRightLeft.ToString());
            Garcon.speed = 7;
            Garcon.AnimationSpeed = 0.36f;
            Garcon.turningSpeed = 6;
        }

        public override void Update()
        {
            
        }

        /// <summary>
        /// Both hands stay loaded, so stopping always goes to the two-handed idle state.
        /// </summary>
        public override void Idle()
        {
            Garcon.SetState(Garcon.StateIdleRightLeft);
        }

        /// <summary>
        /// The explicit cast throws InvalidCastException if sender is not a CustomerMark. Only the
        /// right hand's mark is compared. If it does not match, the left plate is cleared without
        /// checking its mark. So exactly one hand is emptied per call: right gives StateIdleLeft,
        /// otherwise left gives StateIdleRight.
        /// </summary>
        public override void RidCustomerOrder(object sender)
        {
            if (Garcon.RHandPlateData.CustomerOrder != null && Garcon.RHandPlateData.CustomerOrder.Value.Mark == (CustomerMark)sender)
            {
                Garcon.RHandPlateData = new GarconBehaviour.GarconOnPlateObject()
                {
                    ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Empty,
                    CustomerOrder = null
                };
                Garcon.SetState(Garcon.StateIdleLeft);
            }
            else
            {
                Garcon.LHandPlateData = new GarconBehaviour.GarconOnPlateObject()
                {
                    ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Empty,
                    CustomerOrder = null
                };
                Garcon.SetState(Garcon.StateIdleRight);
            }
            // Runs on both branches after the state switch, so every mark is dropped whichever
            // hand was cleared.
            Garcon.RemoveAllGarconsMark();
        }

        /// <summary>
        /// Falls through to StateIdleRightLeft whenever nothing is handed over. This includes
        /// unknown target types and a garbage collector that took nothing. Each successful
        /// hand-over returns at once, so at most one item type reaches a customer per call.
        /// </summary>
        public override void OnTargetRich(IGarconIterable target)
        {
            if (target is IGCustomerIterator)
            {
                // The `as` cast gives null if the object implementing IGCustomerIterator is not a
                // CustomerBehaviour, and the next line would then throw.
                var customer = target as CustomerBehaviour;
                var stateType = customer.CurrentState.GetType();
                // An angry customer is treated by the state it was in before the anger, so it can
                // still be served what it was waiting for.
                if (stateType == typeof(Anger))
                    stateType = customer.PreviousState.GetType();

                // Food may go to a customer who did not order it, but only when OrdinalRoom is
                // false and the food type matches. Otherwise the order's CustomerID must equal the
                // customer's ID. Poisoned food passes the same checks as normal food.
                if (stateType == typeof(WaitingForFood))
                {
                    // Set when the right hand holds food for someone else. The left branch then
                    // uses it so the wrong-food sound plays even if the left hand holds no food.
                    var customerHasReseravation = false;
                    if (Garcon.RHandPlateData.ObjectType == GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFood || 
                        Garcon.RHandPlateData.ObjectType == GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFoodPoisoned)
                    {
                        // This branch delivers without calling UnsubscribeCustomerMark, unlike the
                        // ID-matched branch below.
                        if (!Garcon.OrdinalRoom && Garcon.RHandPlateData.CustomerOrder.Value.FoodType == customer.FoodTypeExpected)
                        {
                            Common.Links.Links.Instance.Main.PlaySound(Collections.RoomSoundsCollection.GarconGiveFood);
                            customer.GetDishWithFood(Garcon.RHandPlateData.GOInHand);
                            Garcon.RHandPlateData = new GarconBehaviour.GarconOnPlateObject()
                            {
                                ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Empty,
                                CustomerOrder = null
                            };
                            Garcon.SetState(Garcon.StateIdleLeft);

                            // Achievement counter; only the WaitingForFood and rogue food
                            // deliveries increment it.
                            Core.Profiler.ProfileManager.Instance.CurrentProfile.Ach8_ServClients += 1;

                            return;
                        }
                        else if (Garcon.RHandPlateData.CustomerOrder.Value.CustomerID == customer.ID)
                        {
                            Common.Links.Links.Instance.Main.PlaySound(Collections.RoomSoundsCollection.GarconGiveFood);
                            Garcon.UnsubscribeCustomerMark(Garcon.RHandPlateData.CustomerOrder.Value.Mark);

                            customer.GetDishWithFood(Garcon.RHandPlateData.GOInHand);
                            Garcon.RHandPlateData = new GarconBehaviour.GarconOnPlateObject()
                            {
                                ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Empty,
                                CustomerOrder = null
                            };
                            Garcon.SetState(Garcon.StateIdleLeft);

                            Core.Profiler.ProfileManager.Instance.CurrentProfile.Ach8_ServClients += 1;

                            return;
                        }
                        else
                            customerHasReseravation = true;
                    }

                    // Reached only if the right hand delivered nothing. If the right hand had
                    // mismatched food, this either delivers from the left or plays the wrong-food
                    // sound once. After a mismatch, control does not return: it continues to the
                    // drinks check below.
                    if (Garcon.LHandPlateData.ObjectType == GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFood ||
                        Garcon.LHandPlateData.ObjectType == GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFoodPoisoned) 
                    {
                        if (!Garcon.OrdinalRoom && Garcon.LHandPlateData.CustomerOrder.Value.FoodType == customer.FoodTypeExpected)
                        {
                            Common.Links.Links.Instance.Main.PlaySound(Collections.RoomSoundsCollection.GarconGiveFood);
                            customer.GetDishWithFood(Garcon.LHandPlateData.GOInHand);
                            Garcon.LHandPlateData = new GarconBehaviour.GarconOnPlateObject()
                            {
                                ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Empty,
                                CustomerOrder = null
                            };
                            Garcon.SetState(Garcon.StateIdleRight);

                            Core.Profiler.ProfileManager.Instance.CurrentProfile.Ach8_ServClients += 1;

                            return;
                        }
                        else if (Garcon.LHandPlateData.CustomerOrder.Value.CustomerID == customer.ID)
                        {
                            Common.Links.Links.Instance.Main.PlaySound(Collections.RoomSoundsCollection.GarconGiveFood);
                            Garcon.UnsubscribeCustomerMark(Garcon.LHandPlateData.CustomerOrder.Value.Mark);

                            customer.GetDishWithFood(Garcon.LHandPlateData.GOInHand);
                            Garcon.LHandPlateData = new GarconBehaviour.GarconOnPlateObject()
                            {
                                ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Empty,
                                CustomerOrder = null
                            };
                            Garcon.SetState(Garcon.StateIdleRight);

                            Core.Profiler.ProfileManager.Instance.CurrentProfile.Ach8_ServClients += 1;

                            return;
                        }
                        else
                            Common.Links.Links.Instance.Main.PlaySound(Collections.RoomSoundsCollection.GarconWrongFood);
                    }
                    else if (customerHasReseravation)
                        Common.Links.Links.Instance.Main.PlaySound(Collections.RoomSoundsCollection.GarconWrongFood);
                }

                // Sweets take priority over food here. The right hand is tried first, and the left
                // only if the right holds no sweets.
                if (stateType == typeof(WishingCandies))
                {
                    if (Garcon.RHandPlateData.ObjectType == GarconBehaviour.GarconOnPlateObjectTypes.Sweets)
                    {
                        Common.Links.Links.Instance.Main.PlaySound(Collections.RoomSoundsCollection.KidGetCandy);
                        customer.GetSweets();
                        Garcon.RHandPlateData = new GarconBehaviour.GarconOnPlateObject()
                        {
                            ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Empty
                        };
                        Garcon.SetState(Garcon.StateIdleLeft);
                        return;
                    }
                    else if (Garcon.LHandPlateData.ObjectType == GarconBehaviour.GarconOnPlateObjectTypes.Sweets)
                    {
                        Common.Links.Links.Instance.Main.PlaySound(Collections.RoomSoundsCollection.KidGetCandy);
                        customer.GetSweets();
                        Garcon.LHandPlateData = new GarconBehaviour.GarconOnPlateObject()
                        {
                            ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Empty
                        };
                        Garcon.SetState(Garcon.StateIdleRight);
                        return;
                    }

                    // Food given to a customer in this state must match by CustomerID, whatever
                    // OrdinalRoom is. If both hands hold mismatched food, the wrong-food sound
                    // plays twice.
                    if (Garcon.RHandPlateData.ObjectType == GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFood ||
                        Garcon.RHandPlateData.ObjectType == GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFoodPoisoned)
                    {
                        if (Garcon.RHandPlateData.CustomerOrder.Value.CustomerID == customer.ID)
                        {
                            Common.Links.Links.Instance.Main.PlaySound(Collections.RoomSoundsCollection.GarconGiveFood);
                            Garcon.UnsubscribeCustomerMark(Garcon.RHandPlateData.CustomerOrder.Value.Mark);

                            customer.GetDishWithFood(Garcon.RHandPlateData.GOInHand);
                            Garcon.RHandPlateData = new GarconBehaviour.GarconOnPlateObject()
                            {
                                ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Empty,
                                CustomerOrder = null                      
                            };
                            Garcon.SetState(Garcon.StateIdleLeft);

                            return;
                        }
                        else
                            Common.Links.Links.Instance.Main.PlaySound(Collections.RoomSoundsCollection.GarconWrongFood);
                    } 
                    if (Garcon.LHandPlateData.ObjectType == GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFood ||
                        Garcon.LHandPlateData.ObjectType == GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFoodPoisoned)
                    {
                        if (Garcon.LHandPlateData.CustomerOrder.Value.CustomerID == customer.ID)
                        {
                            Common.Links.Links.Instance.Main.PlaySound(Collections.RoomSoundsCollection.GarconGiveFood);
                            Garcon.UnsubscribeCustomerMark(Garcon.LHandPlateData.CustomerOrder.Value.Mark);

                            customer.GetDishWithFood(Garcon.LHandPlateData.GOInHand);
                            Garcon.LHandPlateData = new GarconBehaviour.GarconOnPlateObject()
                            {
                                ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Empty,
                                CustomerOrder = null
                            };
                            Garcon.SetState(Garcon.StateIdleRight);

                            return;
                        }
                        else
                            Common.Links.Links.Instance.Main.PlaySound(Collections.RoomSoundsCollection.GarconWrongFood);
                    }
                }

                // The snacks plate's object must have, as the MonoBehaviour that GetComponent
                // returns, a component implementing IGarconCarrier. Otherwise the cast throws. The
                // customer receives that carrier's CarryingGameObject, not the plate object
                // itself.
                if (stateType == typeof(WishingSnacks))
                {
                    if (Garcon.RHandPlateData.ObjectType == GarconBehaviour.GarconOnPlateObjectTypes.Snaks)
                    {
                        customer.GetSnacks(((IGarconCarrier)Garcon.RHandPlateData.GOInHand.GetComponent<UnityEngine.MonoBehaviour>()).CarryingGameObject);
                        Garcon.RHandPlateData = new GarconBehaviour.GarconOnPlateObject()
                        {
                            ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Empty
                        };
                        Garcon.SetState(Garcon.StateIdleLeft);
                        return;
                    }
                    else if (Garcon.LHandPlateData.ObjectType == GarconBehaviour.GarconOnPlateObjectTypes.Snaks)
                    {
                        customer.GetSnacks(((IGarconCarrier)Garcon.LHandPlateData.GOInHand.GetComponent<UnityEngine.MonoBehaviour>()).CarryingGameObject);
                        Garcon.LHandPlateData = new GarconBehaviour.GarconOnPlateObject()
                        {
                            ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Empty
                        };
                        Garcon.SetState(Garcon.StateIdleRight);
                        return;
                    }
                }

                // Drinks are offered whatever the customer's state. TryToGiveDrinks is called only
                // when that hand holds Drinks, because && short-circuits. If the right hand's
                // drinks are refused, the left hand's drinks cause a second TryToGiveDrinks call.
                if (Garcon.RHandPlateData.ObjectType == GarconBehaviour.GarconOnPlateObjectTypes.Drinks && customer.TryToGiveDrinks())
                {
                    Garcon.RHandPlateData = new GarconBehaviour.GarconOnPlateObject()
                    {
                        ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Empty
                    };
                    Garcon.SetState(Garcon.StateIdleLeft);

                    // Listeners are told about the drink after the hand is cleared and the state
                    // is switched.
                    Garcon.DispatchEvent(new eSavca.Observer.ERespond("GaveDrink"));
                    return;
                }
                else if (Garcon.LHandPlateData.ObjectType == GarconBehaviour.GarconOnPlateObjectTypes.Drinks && customer.TryToGiveDrinks())
                {
                    Garcon.LHandPlateData = new GarconBehaviour.GarconOnPlateObject()
                    {
                        ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Empty
                    };
                    Garcon.SetState(Garcon.StateIdleRight);

                    Garcon.DispatchEvent(new eSavca.Observer.ERespond("GaveDrink"));
                    return;
                }

                Garcon.SetState(Garcon.StateIdleRightLeft);
                return;
            }
            else if (target is IGRogueBossIterator)
            {
                var rogue = target as Peoples.Bosses.Rogue.RogueBehaviour;
                // Same anger rule as for customers: an angry rogue is judged by its previous
                // state.
                var stateType = rogue.CurrentState.GetType();
                if (stateType == typeof(RogueAnger))
                    stateType = rogue.PreviousState.GetType();

                if (stateType == typeof(RogueWaitingForFood))
                {
                    var customerHasReseravation = false;
                    // Only unpoisoned CustomerOrderFood is accepted. An order with CustomerID 0 is
                    // the one the rogue takes; the food type is not checked.
                    if (Garcon.RHandPlateData.ObjectType == GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFood )
                    {
                        if (Garcon.RHandPlateData.CustomerOrder.Value.CustomerID == 0)
                        {
                            Common.Links.Links.Instance.Main.PlaySound(Collections.RoomSoundsCollection.GarconGiveFood);
                            Garcon.UnsubscribeCustomerMark(Garcon.RHandPlateData.CustomerOrder.Value.Mark);

                            rogue.GetDishWithFood(Garcon.RHandPlateData.GOInHand);
                            Garcon.RHandPlateData = new GarconBehaviour.GarconOnPlateObject()
                            {
                                ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Empty,
                                CustomerOrder = null
                            };
                            Garcon.SetState(Garcon.StateIdleLeft);

                            Core.Profiler.ProfileManager.Instance.CurrentProfile.Ach8_ServClients += 1;

                            return;
                        }
                        else
                            customerHasReseravation = true;
                    }

                    // Mirrors the customer case. The left hand delivers or plays the wrong-food
                    // sound, or the sound plays because the right hand had food with a non-zero
                    // CustomerID.
                    if (Garcon.LHandPlateData.ObjectType == GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFood)
                    {
                        if (Garcon.LHandPlateData.CustomerOrder.Value.CustomerID == 0)
                        {
                            Common.Links.Links.Instance.Main.PlaySound(Collections.RoomSoundsCollection.GarconGiveFood);
                            Garcon.UnsubscribeCustomerMark(Garcon.LHandPlateData.CustomerOrder.Value.Mark);

                            rogue.GetDishWithFood(Garcon.LHandPlateData.GOInHand);
                            Garcon.LHandPlateData = new GarconBehaviour.GarconOnPlateObject()
                            {
                                ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Empty,
                                CustomerOrder = null
                            };
                            Garcon.SetState(Garcon.StateIdleRight);

                            Core.Profiler.ProfileManager.Instance.CurrentProfile.Ach8_ServClients += 1;

                            return;
                        }
                        else
                            Common.Links.Links.Instance.Main.PlaySound(Collections.RoomSoundsCollection.GarconWrongFood);
                    }
                    else if (customerHasReseravation)
                        Common.Links.Links.Instance.Main.PlaySound(Collections.RoomSoundsCollection.GarconWrongFood);
                }

                Garcon.SetState(Garcon.StateIdleRightLeft);
                return;
            }
            else if (target is IGBarTwisterIterator)
            {
                // Stays false unless a listener answers the "RequestEmptySlot" event through the
                // callback. With no listener, no order paper is handed over.
                var twisterHasEmptySlot = false;
                Garcon.DispatchEvent(new eSavca.Observer.ERespond(obj => twisterHasEmptySlot = (bool)obj, "RequestEmptySlot"));

                // Despite its name, this is set only after the right-hand paper is handed to the
                // twister.
                var hasLeftHandGivedOrder = false;
                if (twisterHasEmptySlot && Garcon.RHandPlateData.ObjectType == GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderPaper)
                {
                    Common.Links.Links.Instance.Main.PlaySound(Collections.RoomSoundsCollection.GarconGiveCookOrder, breakable: true);
                    Garcon.UnsubscribeCustomerMark(Garcon.RHandPlateData.CustomerOrder.Value.Mark);
                    // The unsubscribe happens before the order goes out with the "AddOrder" event.
                    // The plate is reset only afterwards, because the event payload reads
                    // RHandPlateData.CustomerOrder.
                    Garcon.DispatchEvent(new eSavca.Observer.ERespond("AddOrder", Garcon.RHandPlateData.CustomerOrder));
                    Garcon.RHandPlateData = new GarconBehaviour.GarconOnPlateObject()
                    {
                        ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Empty,
                        CustomerOrder = null
                    };
                    hasLeftHandGivedOrder = true;
                }


                // The slot is asked for again because the right-hand order just added may have
                // filled the only free slot.
                Garcon.DispatchEvent(new eSavca.Observer.ERespond(obj => twisterHasEmptySlot = (bool)obj, "RequestEmptySlot"));
                if (twisterHasEmptySlot && Garcon.LHandPlateData.ObjectType == GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderPaper)
                {
                    Common.Links.Links.Instance.Main.PlaySound(Collections.RoomSoundsCollection.GarconGiveCookOrder, breakable: true);
                    Garcon.UnsubscribeCustomerMark(Garcon.LHandPlateData.CustomerOrder.Value.Mark);
                    Garcon.DispatchEvent(new eSavca.Observer.ERespond("AddOrder", Garcon.LHandPlateData.CustomerOrder));
                    Garcon.LHandPlateData = new GarconBehaviour.GarconOnPlateObject()
                    {
                        ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Empty,
                        CustomerOrder = null
                    };
                    // Both papers given leads to StateIdleEmpty; only the left leads to
                    // StateIdleRight.
                    if (hasLeftHandGivedOrder)
                    {
                        Garcon.SetState(Garcon.StateIdleEmpty);
                        return;
                    }
                    else
                    {
                        Garcon.SetState(Garcon.StateIdleRight);
                        return;
                    }
                }
                    

                // Only the right paper was given, so the left hand still holds its plate.
                if (hasLeftHandGivedOrder)
                {
                    Garcon.SetState(Garcon.StateIdleLeft);
                    return;
                }
                
                Garcon.SetState(Garcon.StateIdleRightLeft);
                return;
            }
            else if (target is IGDishIterator)
            {
                // A dish target takes nothing while both hands are full.
                Garcon.SetState(Garcon.StateIdleRightLeft);
                return;
            }
            else if (target is IGGarbageCollectorIterator)
            {
                var hasLeftHandGivedGarbage = false;
                // When OrdinalRoom is false this condition is true whatever the right hand holds,
                // so that plate is always thrown away.
                if (Garcon.RHandPlateData.ObjectType == GarconBehaviour.GarconOnPlateObjectTypes.Garbage ||
                    Garcon.RHandPlateData.ObjectType == GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFoodPoisoned ||
                    !Garcon.OrdinalRoom)
                {
                    Common.Links.Links.Instance.Main.PlaySound(Collections.RoomSoundsCollection.GarconThrowLeftovers);

                    // Poisoned food carries an order. Its mark is unsubscribed and then destroyed
                    // as a Unity object before the food goes to the garbage collector.
                    if (Garcon.RHandPlateData.ObjectType == GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFoodPoisoned)
                    {
                        Garcon.UnsubscribeCustomerMark(Garcon.RHandPlateData.CustomerOrder.Value.Mark);
                        UnityEngine.Object.Destroy(Garcon.RHandPlateData.CustomerOrder.Value.Mark);
                    }

                    ((IGGarbageCollectorIterator)target).AddGarbage(Garcon.RHandPlateData.GOInHand);

                    Garcon.RHandPlateData = new GarconBehaviour.GarconOnPlateObject()
                    {
                        ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Empty,
                        GOInHand = null
                    };
                    // Despite its name, this records that the right hand threw something away.
                    hasLeftHandGivedGarbage = true;
                }

                // Same rules as for the right hand. If the left hand throws something, the state
                // is decided here and the method returns: both hands emptied gives StateIdleEmpty,
                // only the left gives StateIdleRight.
                if (Garcon.LHandPlateData.ObjectType == GarconBehaviour.GarconOnPlateObjectTypes.Garbage ||
                    Garcon.LHandPlateData.ObjectType == GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFoodPoisoned ||
                    !Garcon.OrdinalRoom)
                {
                    Common.Links.Links.Instance.Main.PlaySound(Collections.RoomSoundsCollection.GarconThrowLeftovers);

                    if (Garcon.LHandPlateData.ObjectType == GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFoodPoisoned)
                    {
                        Garcon.UnsubscribeCustomerMark(Garcon.LHandPlateData.CustomerOrder.Value.Mark);
                        UnityEngine.Object.Destroy(Garcon.LHandPlateData.CustomerOrder.Value.Mark);
                    }
                    ((IGGarbageCollectorIterator)target).AddGarbage(Garcon.LHandPlateData.GOInHand);

                    Garcon.LHandPlateData = new GarconBehaviour.GarconOnPlateObject()
                    {
                        ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Empty,
                        GOInHand = null
                    };

                    if (hasLeftHandGivedGarbage)
                        Garcon.SetState(Garcon.StateIdleEmpty);
                    else
                        Garcon.SetState(Garcon.StateIdleRight);

                    return;
                }

                // Only the right hand threw something. If neither hand did, control falls to the
                // final StateIdleRightLeft.
                if (hasLeftHandGivedGarbage)
                {
                    Garcon.SetState(Garcon.StateIdleLeft);
                    return;
                }
            }

            Garcon.SetState(Garcon.StateIdleRightLeft);
        }
    }
}
