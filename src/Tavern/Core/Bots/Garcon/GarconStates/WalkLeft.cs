/*
 * Handles the waiter's walk-left state. Entering the state sets movement, animation and speed.
 * When the waiter arrives at a target, OnTargetRich picks an exchange from the target's interface
 * type and what the waiter holds. Items being handed over are read from LHandPlateData, which is
 * then reset to Empty before a switch to StateIdleEmpty. Items picked up are written into
 * RHandPlateData before a switch to StateIdleRightLeft. Several pickups ask other objects for an
 * item by dispatching an ERespond with a callback and read the captured local right after the
 * dispatch, and any arrival that completes no exchange ends in StateIdleLeft.
 */
using eSavca.Observer;
using System;
using Tavern.Common.Links;
using UnityEngine;
using Tavern.Collections;
using Tavern.Core.Bots.Peoples.Customers;
using Tavern.Core.Bots.Peoples.Customers.CustomerStates;
using Tavern.Core.Profiler;
using Tavern.Core.Bots.Peoples.Bosses.Rogue;
using Tavern.Core.Bots.Peoples.Bosses.Rogue.RogueStates;

namespace Tavern.Core.Bots.Garcon.GarconStates
{
    /// <summary>
    /// A waiter state bound to one GarconBehaviour through the base constructor; it only reads and
    /// replaces the waiter's hand data and chooses the next state through Garcon.SetState.
    /// </summary>
    public class WalkLeft : _AGarconState
    {
        public WalkLeft(GarconBehaviour garcon) : base(garcon)
        {

        }

        /// <summary>
        /// Runs when the waiter enters this state: movement is enabled and the left-walk animation
        /// is prepared for the pathfinder, passing the enum member's name as a string.
        /// </summary>
        public override void OnEnable(bool resetLifeTime = true)
        {
            Garcon.canMove = true;

            Garcon.PrepareAnimationForPathFinder(GarconAnimationTypes.WalkLeft.ToString());

            // A fixed movement speed of 7 and an animation speed of 0.36 are assigned on every
            // entry, replacing whatever values the previous state left.
            Garcon.speed = 7f;
            Garcon.AnimationSpeed = 0.36f;
        }

        /// <summary>
        /// No per-frame work; the state acts only through OnEnable, Idle, RidCustomerOrder and
        /// OnTargetRich.
        /// </summary>
        public override void Update()
        {

        }

        /// <summary>
        /// Stopping while walking left leads to the left-facing idle state rather than the
        /// empty-handed one, and no hand data is touched, so anything carried stays in hand.
        /// </summary>
        public override void Idle()
        {
            Garcon.SetState(Garcon.StateIdleLeft);
        }

        /// <summary>
        /// Drops the order held in the left hand: the left slot becomes Empty with no
        /// CustomerOrder, the waiter goes idle with empty hands, and then all waiter marks are
        /// removed.
        /// </summary>
        public override void RidCustomerOrder(object sender)
        {
            Garcon.LHandPlateData = new GarconBehaviour.GarconOnPlateObject
            {
                ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Empty,
                CustomerOrder = null
            };

            Garcon.SetState(Garcon.StateIdleEmpty);

            Garcon.RemoveAllGarconsMark();
        }

        /// <summary>
        /// Called on arrival at a target, with checks in a fixed order of interfaces. Each
        /// completed exchange returns at once. The customer, rogue and bar-twister branches always
        /// return, ending in StateIdleLeft if nothing fits. The garbage-collector, basket, drinks
        /// and machine branches can fall through to the later checks and the final StateIdleLeft.
        /// </summary>
        public override void OnTargetRich(IGarconIterable target)
        {
            if (target is IGCustomerIterator)
            {
                // Precondition: a target that implements IGCustomerIterator must be a
                // CustomerBehaviour, because the result of the 'as' cast is used on the next line
                // without a null check.
                CustomerBehaviour customer = target as CustomerBehaviour;
                Type customerState = customer.CurrentState.GetType();
                // An angry customer is handled by the state it had before the anger, so for
                // example a customer who became angry while ReadyToOrder can still give the order.
                if (customerState == typeof(Anger))
                {
                    customerState = customer.PreviousState.GetType();
                }
                // Taking an order: TookOrder returns the food type, which goes into a
                // CustomerOrderPaper in the right hand together with the customer's ID and a new
                // CustomerMark component added to the customer's GameObject.
                if (customerState == typeof(ReadyToOrder))
                {
                    Links.Instance.Main.PlaySound(RoomSoundsCollection.GarconGetOrder);
                    int generatedFoodType = customer.TookOrder();
                    Garcon.RHandPlateData = new GarconBehaviour.GarconOnPlateObject
                    {
                        ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderPaper,
                        CustomerOrder = new CustomerOrder()
                        {
                            FoodType = generatedFoodType,
                            CustomerID = customer.ID,
                            Mark = ((Component)customer).gameObject.AddComponent<CustomerMark>()
                        }
                    };
                    customer.ListMark();
                    Garcon.SetState(Garcon.StateIdleRightLeft);
                    return;
                }
                // Only food, plain or poisoned, carried in the left hand is offered to a waiting
                // customer; any other hand content skips this block.
                if (customerState == typeof(WaitingForFood))
                {
                    if (Garcon.LHandPlateData.ObjectType ==
                        GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFood ||
                        Garcon.LHandPlateData.ObjectType ==
                        GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFoodPoisoned)
                    {
                        // When OrdinalRoom is false the dish is matched by food type against
                        // FoodTypeExpected instead of by customer ID, so any customer expecting
                        // that food can take it, and this path does not call
                        // UnsubscribeCustomerMark. If the type differs, the ID check below still
                        // runs.
                        if (Garcon.OrdinalRoom == false)
                        {
                            CustomerOrder currentOrder = Garcon.LHandPlateData.CustomerOrder.Value;
                            if (currentOrder.FoodType == customer.FoodTypeExpected)
                            {
                                Links.Instance.Main.PlaySound(RoomSoundsCollection.GarconGiveFood);
                                customer.GetDishWithFood(Garcon.LHandPlateData.GOInHand);
                                Garcon.LHandPlateData = new GarconBehaviour.GarconOnPlateObject
                                {
                                    ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Empty,
                                    CustomerOrder = null
                                };
                                Garcon.SetState(Garcon.StateIdleEmpty);
                                ProfileManager.Instance.CurrentProfile.Ach8_ServClients++;
                                return;
                            }
                        }
                        // In the ID check the order's CustomerID must equal this customer's ID;
                        // for example a dish ordered by customer 5 and brought to customer 7 only
                        // plays the wrong-food sound. On a match the mark is unsubscribed before
                        // the dish is handed over and Ach8_ServClients is incremented.
                        CustomerOrder currentOrder1 = Garcon.LHandPlateData.CustomerOrder.Value;
                        if (currentOrder1.CustomerID == customer.ID)
                        {
                            Links.Instance.Main.PlaySound(RoomSoundsCollection.GarconGiveFood);
                            Garcon.UnsubscribeCustomerMark(Garcon.LHandPlateData.CustomerOrder.Value.Mark);
                            customer.GetDishWithFood(Garcon.LHandPlateData.GOInHand);
                            Garcon.LHandPlateData = new GarconBehaviour.GarconOnPlateObject
                            {
                                ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Empty,
                                CustomerOrder = null
                            };
                            Garcon.SetState(Garcon.StateIdleEmpty);
                            ProfileManager.Instance.CurrentProfile.Ach8_ServClients++;
                            return;
                        }
                        else
                        {
                            // After a wrong dish the method does not return: it continues through
                            // the remaining customer checks, none of which match a waiting
                            // customer holding food, and ends in StateIdleLeft with the dish still
                            // in hand.
                            Links.Instance.Main.PlaySound(RoomSoundsCollection.GarconWrongFood);
                        }
                    }
                }
                // A customer wishing candies accepts sweets, or a food dish whose order carries
                // this customer's ID.
                if (customerState == typeof(WishingCandies))
                {
                    if (Garcon.LHandPlateData.ObjectType == GarconBehaviour.GarconOnPlateObjectTypes.Sweets)
                    {
                        Links.Instance.Main.PlaySound(RoomSoundsCollection.KidGetCandy);
                        customer.GetSweets();
                        Garcon.LHandPlateData = new GarconBehaviour.GarconOnPlateObject
                        {
                            ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Empty
                        };

                        // The OnOtherDone event carries the WishingCandies type as its payload,
                        // and it is dispatched before the state change.
                        Garcon.DispatchEvent(new ERespond("Garcon:OnOtherDone", typeof(WishingCandies)));

                        Garcon.SetState(Garcon.StateIdleEmpty);
                        return;
                    }
                    else if (Garcon.LHandPlateData.ObjectType == GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFood ||
                        Garcon.LHandPlateData.ObjectType == GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFoodPoisoned)
                    {
                        // Same ID-matched handoff as for WaitingForFood, but this path does not
                        // increment Ach8_ServClients.
                        CustomerOrder currentOrder = Garcon.LHandPlateData.CustomerOrder.Value;
                        if (currentOrder.CustomerID == customer.ID)
                        {
                            Links.Instance.Main.PlaySound(RoomSoundsCollection.GarconGiveFood);
                            Garcon.UnsubscribeCustomerMark(Garcon.LHandPlateData.CustomerOrder.Value.Mark);
                            customer.GetDishWithFood(Garcon.LHandPlateData.GOInHand);
                            Garcon.LHandPlateData = new GarconBehaviour.GarconOnPlateObject
                            {
                                ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Empty,
                                CustomerOrder = null
                            };
                            Garcon.SetState(Garcon.StateIdleEmpty);
                            return;
                        }
                        else
                        {
                            Links.Instance.Main.PlaySound(RoomSoundsCollection.GarconWrongFood);
                        }
                    }
                }
                // Snacks are handed over as the object carried by the IGarconCarrier component on
                // the held GameObject, not the held object itself. GetComponent<MonoBehaviour>
                // returns the first MonoBehaviour found, so that component must implement
                // IGarconCarrier or the cast throws.
                if (customerState == typeof(WishingSnacks) &&
                    Garcon.LHandPlateData.ObjectType ==
                    GarconBehaviour.GarconOnPlateObjectTypes.Snaks)
                {
                    Links.Instance.Main.PlaySound(RoomSoundsCollection.GarconGiveFood);
                    customer.GetSnacks(((IGarconCarrier)Garcon.LHandPlateData.GOInHand.GetComponent<MonoBehaviour>()).CarryingGameObject);
                    Garcon.LHandPlateData = new GarconBehaviour.GarconOnPlateObject
                    {
                        ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Empty
                    };

                    Garcon.DispatchEvent(new ERespond("Garcon:OnOtherDone", typeof(WishingSnacks)));

                    Garcon.SetState(Garcon.StateIdleEmpty);
                    return;
                }
                // Drinks are offered whatever the customer's state. TryToGiveDrinks decides; on
                // false the drink stays in hand and the ReadyToPay check still runs.
                if (Garcon.LHandPlateData.ObjectType == GarconBehaviour.GarconOnPlateObjectTypes.Drinks &&
                customer.TryToGiveDrinks())
                {
                    Garcon.LHandPlateData = new GarconBehaviour.GarconOnPlateObject
                    {
                        ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Empty
                    };
                    Garcon.SetState(Garcon.StateIdleEmpty);
                    Garcon.DispatchEvent(new ERespond("GaveDrink"));
                    return;
                }
                // Payment: after Pay, the customer's dish goes into the right hand as Garbage.
                // IDish is read before ReleaseDish is called, and that order is kept here.
                if (customerState == typeof(ReadyToPay))
                {
                    customer.Pay();
                    Garcon.RHandPlateData = new GarconBehaviour.GarconOnPlateObject
                    {
                        ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Garbage,
                        GOInHand = customer.IDish.GetGameObject()
                    };
                    Garcon.SetState(Garcon.StateIdleRightLeft);
                    customer.ReleaseDish();
                    return;
                }
                Garcon.SetState(Garcon.StateIdleLeft);
                return;
            }
            // The rogue boss follows the customer pattern with its own state types; RogueAnger
            // likewise defers to the previous state.
            if (target is IGRogueBossIterator)
            {
                // As with customers, a target implementing IGRogueBossIterator must be a
                // RogueBehaviour, since the 'as' result is used without a null check.
                RogueBehaviour rogue = target as RogueBehaviour;
                Type rogueState = rogue.CurrentState.GetType();
                if (rogueState == typeof(RogueAnger))
                {
                    rogueState = rogue.PreviousState.GetType();
                }
                // The rogue's order comes from the IRogueActions interface of its current state,
                // so that state must implement it. The order is stored with CustomerID 0 and no
                // Mark, and CustomerID 0 is what the delivery check below matches on.
                if (rogueState == typeof(RogueReadyToOrder))
                {
                    Links.Instance.Main.PlaySound(RoomSoundsCollection.GarconGetOrder);
                    int generatedFoodType = (rogue.CurrentState as IRogueActions).MakeOrder();
                    Garcon.RHandPlateData = new GarconBehaviour.GarconOnPlateObject
                    {
                        ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderPaper,
                        CustomerOrder = new CustomerOrder()
                        {
                            FoodType = generatedFoodType,
                            CustomerID = 0,
                            Mark = null
                        }
                    };
                    Garcon.SetState(Garcon.StateIdleRightLeft);
                    return;
                }
                // Only non-poisoned food is offered to the rogue, and only an order with
                // CustomerID 0 is accepted. Any other order plays the wrong-food sound and falls
                // through to the menu check and then StateIdleLeft.
                if (rogueState == typeof(RogueWaitingForFood) &&
                Garcon.LHandPlateData.ObjectType ==
                        GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFood)
                {
                    CustomerOrder currentOrder = Garcon.LHandPlateData.CustomerOrder.Value;
                    if (currentOrder.CustomerID == 0)
                    {
                        Links.Instance.Main.PlaySound(RoomSoundsCollection.GarconGiveFood);
                        Garcon.UnsubscribeCustomerMark(Garcon.LHandPlateData.CustomerOrder.Value.Mark);
                        rogue.GetDishWithFood(Garcon.LHandPlateData.GOInHand);
                        Garcon.LHandPlateData = new GarconBehaviour.GarconOnPlateObject
                        {
                            ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Empty,
                            CustomerOrder = null
                        };
                        Garcon.SetState(Garcon.StateIdleEmpty);
                        ProfileManager.Instance.CurrentProfile.Ach8_ServClients++;
                        return;
                    }
                    else
                    {
                        Links.Instance.Main.PlaySound(RoomSoundsCollection.GarconWrongFood);
                    }
                }
                // When the rogue wishes the menu, the waiter takes its dish into the right hand as
                // Garbage, reading IDish before ReleaseDish is called.
                if (rogueState == typeof(RogueWishingMenu))
                {
                    Garcon.RHandPlateData = new GarconBehaviour.GarconOnPlateObject
                    {
                        ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Garbage,
                        GOInHand = rogue.IDish.GetGameObject()
                    };
                    Garcon.SetState(Garcon.StateIdleRightLeft);
                    rogue.ReleaseDish();
                    return;
                }
                Garcon.SetState(Garcon.StateIdleLeft);
                return;
            }
            // The bar twister is asked for a free slot through a RequestEmptySlot event. The flag
            // stays false unless a listener calls the callback before DispatchEvent returns. In
            // that case the order paper stays in the left hand and the waiter goes to
            // StateIdleLeft.
            if (target is IGBarTwisterIterator)
            {
                bool twisterHasEmptySlot = false;
                Garcon.DispatchEvent(new ERespond((object obj) =>
                {
                    twisterHasEmptySlot = (bool)obj;
                }, "RequestEmptySlot"));

                if (twisterHasEmptySlot &&
                    Garcon.LHandPlateData.ObjectType ==
                    GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderPaper)
                {
                    Links.Instance.Main.PlaySound(RoomSoundsCollection.GarconGiveCookOrder, breakable: true);
                    //предача заказу до стрижні
                    Garcon.UnsubscribeCustomerMark(Garcon.LHandPlateData.CustomerOrder.Value.Mark);

                    // The left hand is cleared only after AddOrder has been dispatched, so the
                    // CustomerOrder value is still available to build the event.
                    Garcon.DispatchEvent(new ERespond("AddOrder", Garcon.LHandPlateData.CustomerOrder.Value));

                    Garcon.LHandPlateData = new GarconBehaviour.GarconOnPlateObject
                    {
                        ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Empty,
                        CustomerOrder = null
                    };
                    Garcon.SetState(Garcon.StateIdleEmpty);
                }
                else
                {
                    Garcon.SetState(Garcon.StateIdleLeft);
                }
                return;
            }
            // A dish with garbage on it is taken from its table into the right hand as Garbage.
            // Otherwise its food is picked up with the dish's CustomerOrder, typed as poisoned
            // when PoisonedFood returns true.
            if (target is IGDishIterator)
            {
                IGDishIterator dish = (IGDishIterator)target;
                if (dish.IsGarbageOnTheDish())
                {
                    dish.ActivateHighLight(false);
                    dish.DispatchEventLeaveTable();
                    Garcon.RHandPlateData = new GarconBehaviour.GarconOnPlateObject
                    {
                        ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Garbage,
                        GOInHand = dish.GetGameObject()
                    };
                    Garcon.SetState(Garcon.StateIdleRightLeft);
                }
                else
                {
                    dish.DishGone();
                    Links.Instance.Main.PlaySound(RoomSoundsCollection.GarconTakeFood);

                    // CustomerOrder() must have a value here, since .Value is read without a
                    // check; the event passes the order's CustomerID.
                    Garcon.DispatchEvent(new ERespond("Garcon:OnDishTook", dish.CustomerOrder().Value.CustomerID));

                    Garcon.RHandPlateData = new GarconBehaviour.GarconOnPlateObject
                    {
                        ObjectType = dish.PoisonedFood() ?
                        GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFoodPoisoned :
                        GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFood,
                        CustomerOrder = dish.CustomerOrder(),
                        GOInHand = dish.GetGameObject()
                    };
                    Garcon.SetState(Garcon.StateIdleRightLeft);
                }
                return;
            }
            // The garbage collector accepts the left hand's contents when they are Garbage or
            // poisoned food, or whatever they are when OrdinalRoom is false. Otherwise nothing is
            // thrown away and the later checks run, ending in StateIdleLeft.
            if (target is IGGarbageCollectorIterator)
            {
                if (Garcon.LHandPlateData.ObjectType ==
                GarconBehaviour.GarconOnPlateObjectTypes.Garbage || Garcon.LHandPlateData.ObjectType ==
                GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFoodPoisoned ||
                Garcon.OrdinalRoom == false)
                {
                    // Poisoned food still carries its order mark, so the mark is unsubscribed and
                    // its component destroyed before the food goes into the collector.
                    if (Garcon.LHandPlateData.ObjectType ==
                        GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFoodPoisoned)
                    {
                        Garcon.UnsubscribeCustomerMark(Garcon.LHandPlateData.CustomerOrder.Value.Mark);
                        UnityEngine.Object.Destroy(Garcon.LHandPlateData.CustomerOrder.Value.Mark);
                    }

                    Links.Instance.Main.PlaySound(RoomSoundsCollection.GarconThrowLeftovers);

                    ((IGGarbageCollectorIterator)target).AddGarbage(Garcon.LHandPlateData.GOInHand);

                    Garcon.LHandPlateData = new GarconBehaviour.GarconOnPlateObject
                    {
                        ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Empty,
                        GOInHand = null
                    };

                    Garcon.SetState(Garcon.StateIdleEmpty);
                    return;
                }
            }
            // Candy, snack and drink sources share one pattern: if the source is accessible, an
            // event callback fills a local with the taken item. A null result leaves the hands
            // unchanged and falls through to the final StateIdleLeft.
            if (target is IGBasketWithCadiesIterator)
            {
                IGBasketWithCadiesIterator candyBasket = (IGBasketWithCadiesIterator)target;
                if (candyBasket.Accessibility())
                {
                    GameObject candy = null;

                    Garcon.DispatchEvent(new ERespond((object candyInstance) =>
                    {
                        candy = (GameObject)candyInstance;
                    }, "TakeCandyFromBasket"));

                    if (candy != null)
                    {
                        Links.Instance.Main.PlaySound(RoomSoundsCollection.GarconTakeCandy);
                        Garcon.RHandPlateData = new GarconBehaviour.GarconOnPlateObject
                        {
                            ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Sweets,
                            GOInHand = candy
                        };
                        Garcon.SetState(Garcon.StateIdleRightLeft);
                        return;
                    }
                }
            }
            if (target is IGSnacksIterator)
            {
                IGSnacksIterator snackBasket = (IGSnacksIterator)target;
                if (snackBasket.Accessibility())
                {
                    GameObject food = null;

                    Garcon.DispatchEvent(new ERespond((object foodInstance) =>
                    {
                        food = (GameObject)foodInstance;
                    }, "TakeFoodFromBasket"));

                    if (food != null)
                    {
                        // Picking up snacks also dispatches OnOtherTook with the WishingSnacks
                        // type before the state change, mirroring the OnOtherDone sent on
                        // delivery.
                        Links.Instance.Main.PlaySound(RoomSoundsCollection.GarconTakeSnacks);
                        Garcon.RHandPlateData = new GarconBehaviour.GarconOnPlateObject
                        {
                            ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Snaks,
                            GOInHand = food
                        };

                        Garcon.DispatchEvent(new ERespond("Garcon:OnOtherTook", typeof(WishingSnacks)));


                        Garcon.SetState(Garcon.StateIdleRightLeft);
                        return;
                    }
                }
            }
            if (target is IGDrinksIterator)
            {
                IGDrinksIterator barman = (IGDrinksIterator)target;
                if (barman.Accessibility())
                {
                    GameObject drinkObject = null;
                    Garcon.DispatchEvent(new ERespond((object drinkInstance) =>
                    {
                        drinkObject = (GameObject)drinkInstance;

                    }, "TakeDrink"));
                    if (drinkObject != null)
                    {
                        // No sound is played when a drink is taken, unlike the candy and snack
                        // pickups.
                        Garcon.RHandPlateData = new GarconBehaviour.GarconOnPlateObject
                        {
                            ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Drinks,
                            GOInHand = drinkObject
                        };
                        Garcon.SetState(Garcon.StateIdleRightLeft);
                        return;
                    }
                }
            }
            // A cooking machine with finished food gives up a dish taken as CustomerOrderFood with
            // that dish's order. An unfinished machine is started with FoodLauchCook and the
            // method falls through to StateIdleLeft. The meat machine hands over the dish object
            // without its cover and turns the dish's highlight off.
            if (target is IGMeatMachineIterator)
            {
                IGMeatMachineIterator meatMachine = (IGMeatMachineIterator)target;
                if (meatMachine.IsFoodDone())
                {
                    IGDishIterator takenDish = meatMachine.TakeMeat();
                    takenDish.ActivateHighLight(false);
                    Garcon.RHandPlateData = new GarconBehaviour.GarconOnPlateObject
                    {
                        ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFood,
                        CustomerOrder = takenDish.CustomerOrder(),
                        GOInHand = takenDish.GetGameObjectNoCover()
                    };
                    Links.Instance.Main.PlaySound(RoomSoundsCollection.GarconTakeFood);
                    Garcon.SetState(Garcon.StateIdleRightLeft);
                    return;
                }
                else
                {
                    meatMachine.FoodLauchCook();
                }
            }
            // Same as the meat machine, except that the full dish GameObject is taken and its
            // highlight is left unchanged.
            if (target is IGHoneyMachineIterator)
            {
                IGHoneyMachineIterator honeyMachine = (IGHoneyMachineIterator)target;
                if (honeyMachine.IsFoodDone())
                {
                    IGDishIterator takenDish = honeyMachine.TakeHoney();
                    Garcon.RHandPlateData = new GarconBehaviour.GarconOnPlateObject
                    {
                        ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFood,
                        CustomerOrder = takenDish.CustomerOrder(),
                        GOInHand = takenDish.GetGameObject()
                    };
                    Links.Instance.Main.PlaySound(RoomSoundsCollection.GarconTakeFood);
                    Garcon.SetState(Garcon.StateIdleRightLeft);
                    return;
                }
                else
                {
                    honeyMachine.FoodLauchCook();
                }
            }
            // Same pattern again for popcorn: take the finished dish with its order, or start
            // cooking and fall through.
            if (target is IGPopcornMachineIterator)
            {
                IGPopcornMachineIterator popcornMachine = (IGPopcornMachineIterator)target;
                if (popcornMachine.IsFoodDone())
                {
                    IGDishIterator takenDish = popcornMachine.TakePopcorn();
                    Garcon.RHandPlateData = new GarconBehaviour.GarconOnPlateObject
                    {
                        ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFood,
                        CustomerOrder = takenDish.CustomerOrder(),
                        GOInHand = takenDish.GetGameObject()
                    };
                    Links.Instance.Main.PlaySound(RoomSoundsCollection.GarconTakeFood);
                    Garcon.SetState(Garcon.StateIdleRightLeft);
                    return;
                }
                else
                {
                    popcornMachine.FoodLauchCook();
                }
            }
            // Reached when no branch returned: unfinished machines, inaccessible or empty sources,
            // a refused garbage drop, and targets of any other type.
            Garcon.SetState(Garcon.StateIdleLeft);
        }
    }
}
