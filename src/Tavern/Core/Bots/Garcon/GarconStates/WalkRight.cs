/*
 * Handles the garçon while it walks right. On enable it turns movement on and sets the walk-right
 * animation, speed and animation speed. When the garçon reaches something, OnTargetRich checks the
 * target's interface in turn: customer, rogue boss, bar twister, dish, garbage collector, candy,
 * snack and drink sources, and three food machines. A matching case reads the right-hand plate to
 * deliver, or fills the left-hand plate to pick up. It plays a sound, may dispatch named events
 * through the garçon, and moves it to an idle state. A target that nothing handles leaves the
 * plates unchanged and ends in the right-facing idle state.
 */
using System;
using eSavca.Observer;
using Tavern.Collections;
using Tavern.Common.Links;
using Tavern.Core.Bots.Garcon;
using Tavern.Core.Bots.Garcon.GarconStates;
using Tavern.Core.Bots.Peoples.Bosses.Rogue;
using Tavern.Core.Bots.Peoples.Bosses.Rogue.RogueStates;
using Tavern.Core.Bots.Peoples.Customers;
using Tavern.Core.Bots.Peoples.Customers.CustomerStates;
using Tavern.Core.Profiler;
using UnityEngine;

namespace Tavern.Core.Bots.Garcon.GarconStates
{
    /// <summary>
    /// Walking-right state. It shares its garçon and the garçon's state instances (StateIdleRight,
    /// StateIdleEmpty, StateIdleRightLeft) with the other garçon states through the base class.
    /// </summary>
    public class WalkRight : _AGarconState
    {
        public WalkRight(GarconBehaviour garcon) : base(garcon)
        {
        }

        /// <summary>
        /// Sets up motion for the path finder. The animation is picked by the enum member's name
        /// string, so that name must match the animation name the path finder expects; speed 7 and
        /// animation speed 0.36 are this state's fixed values.
        /// </summary>
        public override void OnEnable(bool resetLifeTime = true)
        {
            Garcon.canMove = true;
            Garcon.PrepareAnimationForPathFinder (GarconAnimationTypes.WalkRight.ToString ());
            Garcon.speed = 7;
            Garcon.AnimationSpeed = 0.36f;
        }

        public override void Update()
        {
        }

        /// <summary>
        /// Stopping while walking right switches to the right-facing idle state rather than the
        /// empty-handed one.
        /// </summary>
        public override void Idle()
        {
            Garcon.SetState(Garcon.StateIdleRight);
        }

        /// <summary>
        /// Drops the right-hand order by replacing the plate with an Empty one that has no order,
        /// switches to empty-handed idle, and then clears every garçon mark.
        /// </summary>
        public override void RidCustomerOrder(object sender)
        {
            Garcon.RHandPlateData = new GarconBehaviour.GarconOnPlateObject()
            {
                ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Empty,
                CustomerOrder = null
            };
            Garcon.SetState(Garcon.StateIdleEmpty);

            Garcon.RemoveAllGarconsMark();
        }

        /// <summary>
        /// Interface checks run in source order. The customer, rogue, twister and dish branches
        /// return on every path. The garbage collector, basket, drink and machine branches can fall
        /// through to later checks when their condition fails. A machine whose food is not done
        /// starts cooking and the call still ends at the final IdleRight.
        /// </summary>
        public override void OnTargetRich(IGarconIterable target)
        {
            if (target is IGCustomerIterator)
            {
                // The customer-iterator target is used as a CustomerBehaviour for its state, ID
                // and order methods.
                var customerObj = target as CustomerBehaviour;
                Type customerType = customerObj.CurrentState.GetType();
                // An angry customer is treated by the state it was in before anger. For example, a
                // customer who became angry while in WaitingForFood can still be served food here.
                if (customerType == typeof (Anger))
                {
                    customerType = customerObj.PreviousState.GetType();
                }
                
                // Taking an order: the customer supplies the food type, and the left hand gets an
                // order paper with the customer's ID and a new CustomerMark component added to the
                // customer's GameObject.
                if (customerType == typeof (ReadyToOrder))
                {
                    Links.Instance.Main.PlaySound (RoomSoundsCollection.GarconGetOrder);
                    var custFoodType = customerObj.TookOrder ();

                    Garcon.LHandPlateData = new GarconBehaviour.GarconOnPlateObject()
                    {
                        ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderPaper,
                        CustomerOrder = new CustomerOrder()
                        {
                            FoodType = custFoodType,
                            CustomerID = customerObj.ID,
                            Mark = customerObj.gameObject.AddComponent<CustomerMark>()

                        }
                    };
                    customerObj.ListMark();

                    Garcon.SetState(Garcon.StateIdleRightLeft);
                    return;
                }
                // Delivery needs the right hand to hold food, either normal or poisoned. Any other
                // right-hand content skips this block.
                if (customerType == typeof (WaitingForFood))
                {
                   if (Garcon.RHandPlateData.ObjectType == GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFood ||
                        Garcon.RHandPlateData.ObjectType == GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFoodPoisoned)
                   {
                       // Outside an ordinal room, food is matched by type rather than by customer.
                       // Any waiting customer who expects that food type takes it, and this path
                       // does not unsubscribe the order's mark.
                       if (!Garcon.OrdinalRoom)
                       {
                           var order = Garcon.RHandPlateData.CustomerOrder.Value;
                           if (order.FoodType == customerObj.FoodTypeExpected)
                           {
                               Links.Instance.Main.PlaySound(RoomSoundsCollection.GarconGiveFood);
                               customerObj.GetDishWithFood(Garcon.RHandPlateData.GOInHand);

                                Garcon.RHandPlateData = new GarconBehaviour.GarconOnPlateObject()
                                {
                                    ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Empty,
                                    CustomerOrder = null
                                };
                                Garcon.SetState(Garcon.StateIdleEmpty);
                                // Successful deliveries to customers count toward the
                                // served-clients profile counter, but only in the WaitingForFood
                                // branches.
                                ProfileManager.Instance.CurrentProfile.Ach8_ServClients++;
                               return;
                           }
                       }
                       
                        // This step is reached in an ordinal room, or when the type check above
                        // failed. Here the order's customer ID must equal this customer's ID, and
                        // the mark is unsubscribed before the dish is handed over.
                        var garconOrder = Garcon.RHandPlateData.CustomerOrder.Value;
                        if (garconOrder.CustomerID == customerObj.ID)
                        {
                            Links.Instance.Main.PlaySound(RoomSoundsCollection.GarconGiveFood);
                            Garcon.UnsubscribeCustomerMark(Garcon.RHandPlateData.CustomerOrder.Value.Mark);
                            customerObj.GetDishWithFood(Garcon.RHandPlateData.GOInHand);

                            Garcon.RHandPlateData = new GarconBehaviour.GarconOnPlateObject()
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
                            // On a wrong delivery the food stays in the right hand. The later
                            // checks still run, so a customer in WaitingForFood ends in
                            // right-facing idle unless the drinks check applies.
                            Links.Instance.Main.PlaySound(RoomSoundsCollection.GarconWrongFood);
                        }
                   }
                }
                // A candy-wishing customer takes sweets first. If the right hand holds food meant
                // for this customer by ID, it is delivered instead, without the served-clients
                // increment.
                if (customerType == typeof (WishingCandies))
                {
                    if (Garcon.RHandPlateData.ObjectType == GarconBehaviour.GarconOnPlateObjectTypes.Sweets)
                    {
                        Links.Instance.Main.PlaySound (RoomSoundsCollection.KidGetCandy);
                        customerObj.GetSweets ();
                        Garcon.RHandPlateData = new GarconBehaviour.GarconOnPlateObject ()
                        {
                            ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Empty
                        };
                        // Announces that the candy request was fulfilled. The payload is the state
                        // type, so listeners can tell which wish was met.
                        Garcon.DispatchEvent(new ERespond("Garcon:OnOtherDone", typeof(WishingCandies)));
                        Garcon.SetState (Garcon.StateIdleEmpty);
                        return;
                    }
                    
                    if (Garcon.RHandPlateData.ObjectType == GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFood ||
                        Garcon.RHandPlateData.ObjectType == GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFoodPoisoned)
                    {
                        var order = Garcon.RHandPlateData.CustomerOrder.Value;
                        if (order.CustomerID == customerObj.ID)
                        {
                            Links.Instance.Main.PlaySound(RoomSoundsCollection.GarconGiveFood);
                            Garcon.UnsubscribeCustomerMark(Garcon.RHandPlateData.CustomerOrder.Value.Mark);
                            customerObj.GetDishWithFood(Garcon.RHandPlateData.GOInHand);

                             Garcon.RHandPlateData = new GarconBehaviour.GarconOnPlateObject()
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
                // the right-hand GameObject, not the held GameObject itself.
                if (customerType == typeof (WishingSnacks) &&
                         Garcon.RHandPlateData.ObjectType == GarconBehaviour.GarconOnPlateObjectTypes.Snaks)
                {
                    Links.Instance.Main.PlaySound(RoomSoundsCollection.GarconGiveFood);
                    customerObj.GetSnacks(((IGarconCarrier)Garcon.RHandPlateData.GOInHand.GetComponent<MonoBehaviour>()).CarryingGameObject);
                    Garcon.RHandPlateData = new GarconBehaviour.GarconOnPlateObject ()
                    {
                        ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Empty
                    };
                    Garcon.DispatchEvent(new ERespond ("Garcon:OnOtherDone", typeof(WishingSnacks)));
                    Garcon.SetState (Garcon.StateIdleEmpty);
                    return;
                }
                // Drinks are not tied to a customer state. The customer's TryToGiveDrinks decides,
                // and a false result leaves the drinks in hand and continues to the payment check.
                if (Garcon.RHandPlateData.ObjectType == GarconBehaviour.GarconOnPlateObjectTypes.Drinks && customerObj.TryToGiveDrinks())
                {
                    Garcon.RHandPlateData = new GarconBehaviour.GarconOnPlateObject()
                    {
                        ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Empty
                    };
                    Garcon.SetState (Garcon.StateIdleEmpty);
                    Garcon.DispatchEvent(new ERespond ("GaveDrink", null));
                    return;
                }
                // After payment the customer's dish goes into the left hand as garbage. Its
                // GameObject is read into the plate before ReleaseDish is called on the customer.
                if (customerType == typeof (ReadyToPay))
                {
					customerObj.Pay ();
                    Garcon.LHandPlateData = new GarconBehaviour.GarconOnPlateObject () {
                        ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Garbage,
                        GOInHand = customerObj.IDish.GetGameObject ()
                    };
                    Garcon.SetState (Garcon.StateIdleRightLeft);
                    customerObj.ReleaseDish();
                    return;
                }
				// Any other customer state, or a failed delivery, ends here with both plates
				// untouched.
				Garcon.SetState (Garcon.StateIdleRight);
                return;
            }
            if (target is IGRogueBossIterator)
            {
                // The rogue-iterator target is used as a RogueBehaviour, with the same
                // anger-to-previous-state substitution as customers.
                var roggoObj = target as RogueBehaviour;
                Type customerType = roggoObj.CurrentState.GetType();
                if (customerType == typeof (RogueAnger))
                {
                    customerType = roggoObj.PreviousState.GetType();
                }
                
                // A rogue order has customer ID 0 and no mark. The food type comes from the
                // current state object through IRogueActions.
                if (customerType == typeof (RogueReadyToOrder))
                {
                    Links.Instance.Main.PlaySound (RoomSoundsCollection.GarconGetOrder);
                    var custFoodType = (roggoObj.CurrentState as IRogueActions).MakeOrder ();

                    Garcon.LHandPlateData = new GarconBehaviour.GarconOnPlateObject()
                    {
                        ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderPaper,
                        CustomerOrder = new CustomerOrder()
                        {
                            FoodType = custFoodType,
                            CustomerID = 0,
                            Mark = null
                        }
                    };

                    Garcon.SetState(Garcon.StateIdleRightLeft);
                    return;
                }
                if (customerType == typeof(RogueWaitingForFood))
                {
                    // Only plain food is accepted by the rogue; poisoned food does not enter this
                    // block.
                    if (Garcon.RHandPlateData.ObjectType == GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFood)
                    {
                        var order = Garcon.RHandPlateData.CustomerOrder.Value;
                        // A rogue order is recognised by customer ID 0, the value set when the
                        // rogue's order was taken.
                        if (order.CustomerID == 0)
                        {
                            Links.Instance.Main.PlaySound(RoomSoundsCollection.GarconGiveFood);
                            Garcon.UnsubscribeCustomerMark(Garcon.RHandPlateData.CustomerOrder.Value.Mark);
                            roggoObj.GetDishWithFood(Garcon.RHandPlateData.GOInHand);

                            Garcon.RHandPlateData = new GarconBehaviour.GarconOnPlateObject()
                            {
                                ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Empty,
                                CustomerOrder = null
                            };
                            Garcon.SetState(Garcon.StateIdleEmpty);
                            ProfileManager.Instance.CurrentProfile.Ach8_ServClients ++;
                            return;
                        }
                        else
                        {
                           Links.Instance.Main.PlaySound (RoomSoundsCollection.GarconWrongFood);
                        }
                    }
                }
                // A rogue wishing for the menu gives up its dish. The dish goes into the left hand
                // as garbage before the rogue releases it.
                if (customerType == typeof (RogueWishingMenu))
                {
                    Garcon.LHandPlateData = new GarconBehaviour.GarconOnPlateObject () {
                        ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Garbage,
                        GOInHand = roggoObj.IDish.GetGameObject ()
                    };
                    Garcon.SetState (Garcon.StateIdleRightLeft);
                    roggoObj.ReleaseDish();
                    return;
                }
                Garcon.SetState(Garcon.StateIdleRight);
                return;
            }
            // The bar twister takes an order paper from the right hand, but only if it reports a
            // free slot.
            if (target is IGBarTwisterIterator)
            {
                var twisterHasEmptySlot = false;
                // The flag is set only by a listener that invokes the callback during this
                // dispatch. Without a response, it stays false and the paper is kept.
                Garcon.DispatchEvent (new ERespond(obj => twisterHasEmptySlot = (bool)obj, "RequestEmptySlot"));
                if (twisterHasEmptySlot && Garcon.RHandPlateData.ObjectType == GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderPaper)
                {
                    Links.Instance.Main.PlaySound (RoomSoundsCollection.GarconGiveCookOrder, true);
                    Garcon.UnsubscribeCustomerMark(Garcon.RHandPlateData.CustomerOrder.Value.Mark);
                    // The order is passed to listeners as the nullable CustomerOrder taken from
                    // the plate. The plate is reset only after dispatch.
                    Garcon.DispatchEvent(new ERespond ("AddOrder", Garcon.RHandPlateData.CustomerOrder));
                    Garcon.RHandPlateData = new GarconBehaviour.GarconOnPlateObject()
                    {
                        ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Empty,
                        CustomerOrder = null
                    };
                    Garcon.SetState(Garcon.StateIdleEmpty);

                    // Handing over an order advances the tutorial only while its real index is 6.
                    if(Links.Instance.TutorialManager.GetRealIndex == 6)
                        Links.Instance.TutorialManager.ShowNext();
                    return;
                }
                Garcon.SetState(Garcon.StateIdleRight);
                return;
            }
            // A dish holding garbage is picked up as garbage into the left hand. Any other dish is
            // picked up as food and marked poisoned or not by the dish.
            if (target is IGDishIterator)
            {
                var dishObj = (IGDishIterator)target;
                if (dishObj.IsGarbageOnTheDish())
                {
                    dishObj.ActivateHighLight(false);
                    // For a garbage dish, the highlight is turned off and the leave-table event is
                    // raised before the dish moves to the left hand.
                    dishObj.DispatchEventLeaveTable();

                     Garcon.LHandPlateData = new GarconBehaviour.GarconOnPlateObject () {
                        ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Garbage,
                        GOInHand = dishObj.GetGameObject ()
                    };
                    Garcon.SetState(Garcon.StateIdleRightLeft);
                    return;
                }
                dishObj.DishGone ();
                Links.Instance.Main.PlaySound(RoomSoundsCollection.GarconTakeFood);

                // Raises the took-dish event with the order's customer ID. This reads the dish's
                // CustomerOrder value, so this path expects the dish to carry an order.
                Garcon.DispatchEvent(new ERespond("Garcon:OnDishTook", dishObj.CustomerOrder().Value.CustomerID));

                Garcon.LHandPlateData = new GarconBehaviour.GarconOnPlateObject () {
                    ObjectType = dishObj.PoisonedFood() ? GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFoodPoisoned : GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFood,
                    CustomerOrder = dishObj.CustomerOrder(),
                    GOInHand = dishObj.GetGameObject ()
                };
                Garcon.SetState(Garcon.StateIdleRightLeft);
                return;
            }
            if (target is IGGarbageCollectorIterator)
            {
                // The collector accepts garbage or poisoned food in any room, and any right-hand
                // content outside an ordinal room. Otherwise this block does nothing and the call
                // continues to the later checks.
                if (Garcon.RHandPlateData.ObjectType == GarconBehaviour.GarconOnPlateObjectTypes.Garbage || Garcon.RHandPlateData.ObjectType == GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFoodPoisoned || !Garcon.OrdinalRoom)
                {
                    if (Garcon.RHandPlateData.ObjectType == GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFoodPoisoned)
                    {
                        // The mark of a poisoned order is unsubscribed and then its component is
                        // destroyed, because that order will never be delivered.
                        Garcon.UnsubscribeCustomerMark(Garcon.RHandPlateData.CustomerOrder.Value.Mark);
                        UnityEngine.Object.Destroy(Garcon.RHandPlateData.CustomerOrder.Value.Mark);
                    }

                    Links.Instance.Main.PlaySound(RoomSoundsCollection.GarconThrowLeftovers);
                    (target as IGGarbageCollectorIterator).AddGarbage(Garcon.RHandPlateData.GOInHand);
                    

                    Garcon.RHandPlateData = new GarconBehaviour.GarconOnPlateObject() {
                        ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Empty,
						GOInHand = null
                    };
                    Garcon.SetState(Garcon.StateIdleEmpty);

                    // Throwing away leftovers advances the tutorial only at real index 11.
                    if(Links.Instance.TutorialManager.GetRealIndex == 11)
                        Links.Instance.TutorialManager.ShowNext();
                    return;
                }
            }
            // The candy basket gives a candy through the "TakeCandyFromBasket" callback. If the
            // basket is inaccessible or no candy comes back, nothing is picked up and the call
            // falls through.
            if (target is IGBasketWithCadiesIterator)
            {
                var basket = (IGBasketWithCadiesIterator) target;
                if (basket.Accessibility())
                {
                    GameObject candy = null;
                    Garcon.DispatchEvent(new ERespond((object candyInstance) => { candy = (GameObject)candyInstance; },
                        "TakeCandyFromBasket"));
                    if (candy != null)
                    {
                        Links.Instance.Main.PlaySound(RoomSoundsCollection.GarconTakeCandy);
                        Garcon.LHandPlateData = new GarconBehaviour.GarconOnPlateObject()
                        {
                            ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Sweets,
                            GOInHand = candy
                        };
                        Garcon.SetState(Garcon.StateIdleRightLeft);
                        return;
                    }
                }
            }
            // The snack basket works the same way as the candy basket through
            // "TakeFoodFromBasket". It also announces that a snack for WishingSnacks was taken.
            if (target is IGSnacksIterator)
            {
                var basket = (IGSnacksIterator) target;
                if (basket.Accessibility())
                {
                    GameObject food = null;
                    Garcon.DispatchEvent(new ERespond((object foodInstance) => { food = (GameObject)foodInstance; },
                        "TakeFoodFromBasket"));
                    if (food != null)
                    {
                        Links.Instance.Main.PlaySound(RoomSoundsCollection.GarconTakeSnacks);
                        Garcon.LHandPlateData = new GarconBehaviour.GarconOnPlateObject()
                        {
                            ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Snaks,
                            GOInHand = food
                        };
                        Garcon.DispatchEvent(new ERespond ("Garcon:OnOtherTook", typeof(WishingSnacks)));
                        Garcon.SetState(Garcon.StateIdleRightLeft);
                        return;
                    }
                }
            }
            // The drink machine works the same way through "TakeDrink". Unlike the other pickups
            // it plays no sound.
            if (target is IGDrinksIterator)
            {
                var drinkMachine = (IGDrinksIterator) target;
                if (drinkMachine.Accessibility())
                {
                    GameObject drinkObject = null;
                    Garcon.DispatchEvent(new ERespond((object drinkInstance) => { drinkObject = (GameObject)drinkInstance; },
                        "TakeDrink"));
                    if (drinkObject != null)
                    {
                        Garcon.LHandPlateData = new GarconBehaviour.GarconOnPlateObject()
                        {
                            ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Drinks,
                            GOInHand = drinkObject
                        };
                        Garcon.SetState(Garcon.StateIdleRightLeft);   
                        return;
                    }
                }
            }
            // A machine with finished food gives its dish into the left hand as order food.
            // Otherwise it is told to start cooking, and the garçon still ends in right-facing
            // idle.
            if (target is IGMeatMachineIterator)
            {
                var meatMachine = (IGMeatMachineIterator) target;
                if (meatMachine.IsFoodDone())
                {
                    var dish = meatMachine.TakeMeat();
                    dish.ActivateHighLight(false);
                    // The meat dish's highlight is turned off, and its GameObject is taken without
                    // the cover.
                    Garcon.LHandPlateData = new GarconBehaviour.GarconOnPlateObject()
                    {
                        ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFood,
                        CustomerOrder = dish.CustomerOrder(),
                        GOInHand = dish.GetGameObjectNoCover()
                    };
                    Links.Instance.Main.PlaySound(RoomSoundsCollection.GarconTakeFood);
                    Garcon.SetState(Garcon.StateIdleRightLeft);
                    return;
                }
                meatMachine.FoodLauchCook();
            }
            // The honey machine follows the meat machine's flow, but without turning off a
            // highlight and with the dish's normal GameObject.
            if (target is IGHoneyMachineIterator)
            {
                var honeyMachine = (IGHoneyMachineIterator)target;
                if (honeyMachine.IsFoodDone())
                {
                    var dish = honeyMachine.TakeHoney();
                    Garcon.LHandPlateData = new GarconBehaviour.GarconOnPlateObject()
                    {
                        ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFood,
                        CustomerOrder = dish.CustomerOrder(),
                        GOInHand = dish.GetGameObject()
                    };
                    Links.Instance.Main.PlaySound(RoomSoundsCollection.GarconTakeFood);
                    Garcon.SetState(Garcon.StateIdleRightLeft);
                    return;
                }
                honeyMachine.FoodLauchCook();
            }
            // The popcorn machine follows the honey machine's flow.
            if (target is IGPopcornMachineIterator)
            {
                var popcornMachine = (IGPopcornMachineIterator) target;
                if (popcornMachine.IsFoodDone())
                {
                    var dish = popcornMachine.TakePopcorn();
                    Garcon.LHandPlateData = new GarconBehaviour.GarconOnPlateObject()
                    {
                        ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFood,
                        CustomerOrder = dish.CustomerOrder(),
                        GOInHand = dish.GetGameObject()
                    };
                    Links.Instance.Main.PlaySound(RoomSoundsCollection.GarconTakeFood);
                    Garcon.SetState(Garcon.StateIdleRightLeft);
                    return;
                }
                popcornMachine.FoodLauchCook();
            }
            // Reached when no branch returned, for example a garbage collector that refused the
            // load or a machine that was still cooking.
            Garcon.SetState(Garcon.StateIdleRight);
        }
    }
}
