/*
 * Decides what the empty-handed garcon does when it reaches a target, based on the target's
 * interface and, for people, their state. An angry customer or rogue is handled as if still in the
 * state it had before the anger. Depending on that, the garcon takes an order, collects payment
 * and the dish, or picks up a returned dish. Other targets handled are dishes, the broom, candy,
 * snack and drink sources, and three food machines. Each successful pickup fills the right hand
 * (the broom also fills the left), then switches to the idle state for what is carried and
 * returns. Anything unmatched, unavailable or still cooking ends in the empty idle at the bottom.
 */
using System;
using eSavca.Observer;
using eSavca.Observer.Unity;
using Tavern.Core.Bots.Peoples.Customers;
using Tavern.Core.Bots.Peoples.Customers.CustomerStates;
using Tavern.Core.Bots.Peoples.Bosses.Rogue.RogueStates;

namespace Tavern.Core.Bots.Garcon.GarconStates
{
    using GarconStates;
    using Tavern.Core.Bots.Peoples.Bosses.Rogue;
    using Tavern.Core.Bots.Peoples.Cook;
    using UnityEngine;

    public class WalkEmpty : _AGarconState
    {
        public WalkEmpty(GarconBehaviour garcon) : base(garcon) { }

        /// <summary>
        /// Speed 7 and animation speed 0.36 make this walk slightly faster than the broom walk.
        /// </summary>
        public override void OnEnable(bool resetLifeTime = true)
        {
            Garcon.canMove = true;
            Garcon.PrepareAnimationForPathFinder(GarconAnimationTypes.WalkEmpty.ToString());
            Garcon.speed = 7;
            Garcon.AnimationSpeed = 0.36f;
            Garcon.turningSpeed = 10;
        }

        public override void Update() { }

        public override void Idle()
        {
            Garcon.SetState(Garcon.StateIdleEmpty);
        }

        public override void OnTargetRich(IGarconIterable target)
        {
            // Customers, the rogue, the bar twister and dishes form an if/else-if chain. Each of
            // these branches returns, so no later check runs for them.
            if (target is IGCustomerIterator)   
            {
                var c = target as CustomerBehaviour;
                var cstate = c.CurrentState.GetType();

                // One level of fallback: a customer who got angry while ReadyToOrder still has its
                // order taken, because the previous state is used instead.
                if (cstate == typeof(Anger))
                    cstate = c.PreviousState.GetType();
                if (cstate == typeof(ReadyToOrder))
                {
                    Tavern.Common.Links.Links.Instance.Main.PlaySound(Collections.RoomSoundsCollection.GarconGetOrder);
                    // TookOrder supplies the food type. The paper keeps the customer's ID and a
                    // new CustomerMark component added to the customer's GameObject.
                    var foodType = c.TookOrder();
                    Garcon.RHandPlateData = new GarconBehaviour.GarconOnPlateObject()
                    {
                        ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderPaper,
                        CustomerOrder = new CustomerOrder()
                        {
                            FoodType = foodType,
                            CustomerID = c.ID,
                            Mark = c.gameObject.AddComponent<CustomerMark>()
                        }
                    };
                    c.ListMark();
                    Garcon.SetState(Garcon.StateIdleRight);
                    var t=Tavern.Common.Links.Links.Instance.TutorialManager;
                    // At tutorial step 5, the tutorial moves on and points at the cook button once
                    // the first order is in hand.
                    if (t.GetRealIndex == 5)
                    {
                        CookBtn cook = UnityEngine.Object.FindObjectOfType<CookBtn>();
                        t.ShowNext(cook.gameObject, cook);
                    }
                    return;
                }
                else if (cstate == typeof(ReadyToPay))
                {
                    // Payment comes first. The dish object is then read from c.IDish into the hand
                    // as garbage before ReleaseDish is called on the customer.
                    c.Pay();
                    Garcon.RHandPlateData = new GarconBehaviour.GarconOnPlateObject()
                    {
                        ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Garbage,
                        GOInHand = c.IDish.GetGameObject()
                    };
                    Garcon.SetState(Garcon.StateIdleRight);
                    c.ReleaseDish();
                    // At tutorial step 10, the tutorial points at the GarbageCollector object so
                    // the player throws the dish away.
                    if (Tavern.Common.Links.Links.Instance.TutorialManager.GetRealIndex == 10)
                    {
                        GameObject trash_can = GameObject.Find("GarbageCollector");
                        EMonoObject hl = trash_can.GetComponent<EMonoObject>();
                        Tavern.Common.Links.Links.Instance.TutorialManager.ShowNext(trash_can, hl);
                    }
                }
                else
                {
                    // In any other customer state there is nothing to take, so the garcon just
                    // stands idle with empty hands.
                    Garcon.SetState(Garcon.StateIdleEmpty);
                }
                return;
            }
            else if (target is IGRogueBossIterator)
            {
                var r = target as RogueBehaviour;
                var rstate = r.CurrentState.GetType();

                if (rstate == typeof(RogueAnger))
                    rstate = r.PreviousState.GetType();

                // Unlike customers, the order comes from the rogue's current state object cast to
                // IRogueActions. The paper carries ID 0 and no mark.
                if (rstate == typeof(RogueReadyToOrder))
                {
                    Tavern.Common.Links.Links.Instance.Main.PlaySound(Collections.RoomSoundsCollection.GarconGetOrder);
                    var foodType = ((IRogueActions)r.CurrentState).MakeOrder();
                    Garcon.RHandPlateData = new GarconBehaviour.GarconOnPlateObject()
                    {
                        ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderPaper,
                        CustomerOrder = new CustomerOrder()
                        {
                            FoodType = foodType,
                            CustomerID = 0,
                            Mark = null,
                        }
                    };
                    Garcon.SetState(Garcon.StateIdleRight);
                }
                else if (rstate == typeof(RogueWishingMenu))
                {
                    // A rogue waiting for the menu triggers OnOtherDone with that state type. The
                    // garcon then carries the rogue's dish as garbage, reading it before
                    // ReleaseDish.
                    Garcon.DispatchEvent(new ERespond("Garcon:OnOtherDone", typeof(RogueWishingMenu)));
                    Garcon.RHandPlateData = new GarconBehaviour.GarconOnPlateObject()
                    {
                        ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Garbage,
                        GOInHand = r.IDish.GetGameObject()
                    };
                    Garcon.SetState(Garcon.StateIdleRight);
                    r.ReleaseDish();
                }
                else
                {
                    Garcon.SetState(Garcon.StateIdleEmpty);
                }
                return;
            }
            else if (target is IGBarTwisterIterator)
            {
                // Reaching the bar twister empty-handed does nothing but end the walk.
                Garcon.SetState(Garcon.StateIdleEmpty);
                return;
            }
            else if (target is IGDishIterator)
            {
                var dish = (IGDishIterator)target;
                // A dish with garbage on it is unhighlighted, told to leave its table and carried
                // as garbage.
                if (dish.IsGarbageOnTheDish())
                {
                    dish.ActivateHighLight(false);
                    dish.DispatchEventLeaveTable();
                    Garcon.RHandPlateData = new GarconBehaviour.GarconOnPlateObject()
                    {
                        ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Garbage,
                        GOInHand = dish.GetGameObject()
                    };
                    Garcon.SetState(Garcon.StateIdleRight);
                }
                else
                {
                    // A served dish is taken back instead. OnDishTook carries the customer ID from
                    // its order, which must have a value here. Whether the food is poisoned picks
                    // which order-food type the hand holds.
                    dish.DishGone();
                    Tavern.Common.Links.Links.Instance.Main.PlaySound(Collections.RoomSoundsCollection.GarconTakeFood);
                    Garcon.DispatchEvent(new ERespond("Garcon:OnDishTook", dish.CustomerOrder().Value.CustomerID));
                    Garcon.RHandPlateData = new GarconBehaviour.GarconOnPlateObject()
                    {
                        ObjectType = dish.PoisonedFood() ? GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFoodPoisoned : GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFood,
                        CustomerOrder = dish.CustomerOrder(),
                        GOInHand = dish.GetGameObject()
                    };
                    Garcon.SetState(Garcon.StateIdleRight);
                }
                return;
            }
            // From here on the checks are plain ifs. A target whose Accessibility is false, or
            // whose event gave no object, falls through to the later checks and finally to the
            // empty idle.
            if (target is IGBroomIterator)
            {
                var broom = (IGBroomIterator)target;
                // The broom goes in the right hand and the bucket in the left, and the broom is
                // marked in use. Switching to the broom idle is what later leads to the broom
                // walk.
                if (broom.Accessibility())
                {
                    Tavern.Common.Links.Links.Instance.Main.PlaySound(Collections.RoomSoundsCollection.GarconTakeMessKiller);
                    Garcon.RHandPlateData = new GarconBehaviour.GarconOnPlateObject()
                    {
                        ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Broom,
                        GOInHand = broom.GetBroom()
                    };
                    Garcon.LHandPlateData = new GarconBehaviour.GarconOnPlateObject()
                    {
                        ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Bucket,
                        GOInHand = broom.GetBucket()
                    };
                    broom.InUse();
                    Garcon.DispatchEvent(new ERespond("Garcon:OnOtherTook", typeof(WishingToCleanTheTable)));
                    Garcon.SetState(Garcon.StateIdleBroom);
                    return;
                }
            }
            if (target is IGBasketWithCadiesIterator)
            {
                var basket = (IGBasketWithCadiesIterator)target;
                if (basket.Accessibility())
                {
                    GameObject candy = null;
                    // The listener of TakeCandyFromBasket has to call the callback before
                    // DispatchEvent returns. If candy is still null at that point, nothing is
                    // picked up.
                    Garcon.DispatchEvent(new ERespond((candyInstance) => { candy = (GameObject)candyInstance; }, "TakeCandyFromBasket"));
                    if (candy != null)
                    {
                        Tavern.Common.Links.Links.Instance.Main.PlaySound(Collections.RoomSoundsCollection.GarconTakeCandy);
                        Garcon.RHandPlateData = new GarconBehaviour.GarconOnPlateObject()
                        {
                            ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Sweets,
                            GOInHand = candy
                        };
                        Garcon.DispatchEvent(new ERespond("Garcon:OnOtherTook", typeof(WishingCandies)));
                        Garcon.SetState(Garcon.StateIdleRight);
                        return;
                    }
                }
            }
            if (target is IGSnacksIterator)
            {
                var snacks = (IGSnacksIterator)target;
                if (snacks.Accessibility())
                {
                    GameObject food = null;
                    // Same callback pattern as the candy: food is only taken if the listener of
                    // TakeFoodFromBasket has set it by the time DispatchEvent returns.
                    Garcon.DispatchEvent(new ERespond((foodInstance) => { food = (GameObject)foodInstance; }, "TakeFoodFromBasket"));
                    if (food != null)
                    {
                        Tavern.Common.Links.Links.Instance.Main.PlaySound(Collections.RoomSoundsCollection.GarconTakeSnacks);
                        Garcon.RHandPlateData = new GarconBehaviour.GarconOnPlateObject()
                        {
                            ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Snaks,
                            GOInHand = food
                        };
                        Garcon.DispatchEvent(new ERespond("Garcon:OnOtherTook", typeof(WishingSnacks)));
                        Garcon.SetState(Garcon.StateIdleRight);
                        return;
                    }
                }
            }
            if (target is IGDrinksIterator)
            {
                var drink = (IGDrinksIterator)target;
                if (drink.Accessibility())
                {
                    GameObject drinkObject = null;
                    // Same callback pattern for TakeDrink. Unlike candy and snacks, this pickup
                    // plays no sound and sends no OnOtherTook event.
                    Garcon.DispatchEvent(new ERespond((drinkInstance) => { drinkObject = (GameObject)drinkInstance; }, "TakeDrink"));
                    if (drinkObject != null)
                    {
                        Garcon.RHandPlateData = new GarconBehaviour.GarconOnPlateObject()
                        {
                            ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Drinks,
                            GOInHand = drinkObject
                        };
                        Garcon.SetState(Garcon.StateIdleRight);
                        return;
                    }
                }
            }
            if (target is IGMeatMachineIterator)
            {
                var meat1 = (IGMeatMachineIterator)target;
                // Finished meat is taken and carried as order food, using the object without its
                // cover. If it is not done, FoodLauchCook is called and, with no return, control
                // goes on to the next checks.
                if (meat1.IsFoodDone())
                {
                    var food = meat1.TakeMeat();
                    food.ActivateHighLight(false);
                    Garcon.RHandPlateData = new GarconBehaviour.GarconOnPlateObject()
                    {
                        ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFood,
                        CustomerOrder = food.CustomerOrder(),
                        GOInHand = food.GetGameObjectNoCover()
                    };
                    Tavern.Common.Links.Links.Instance.Main.PlaySound(Collections.RoomSoundsCollection.GarconTakeFood);
                    Garcon.SetState(Garcon.StateIdleRight);
                    return;
                }
                else
                {
                    meat1.FoodLauchCook();
                }
            }
            if (target is IGHoneyMachineIterator)
            {
                var honey = (IGHoneyMachineIterator)target;
                // Same as the meat machine, but the hand holds the full game object and no
                // highlight is turned off.
                if (honey.IsFoodDone())
                {
                    var food = honey.TakeHoney();
                    Garcon.RHandPlateData = new GarconBehaviour.GarconOnPlateObject()
                    {
                        ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFood,
                        CustomerOrder = food.CustomerOrder(),
                        GOInHand = food.GetGameObject()
                    };
                    Tavern.Common.Links.Links.Instance.Main.PlaySound(Collections.RoomSoundsCollection.GarconTakeFood);
                    Garcon.SetState(Garcon.StateIdleRight);
                    return;
                }
                else
                {
                    honey.FoodLauchCook();
                }
            }
            // Same as the meat machine: the uncovered object is carried when done, and cooking is
            // launched otherwise.
            if (target is IGPopcornMachineIterator)
            {
                var popcorn = (IGPopcornMachineIterator)target;
                if (popcorn.IsFoodDone())
                {
                    var food = popcorn.TakePopcorn();
                    Garcon.RHandPlateData = new GarconBehaviour.GarconOnPlateObject()
                    {
                        ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFood,
                        CustomerOrder = food.CustomerOrder(),
                        GOInHand = food.GetGameObjectNoCover()
                    };
                    Tavern.Common.Links.Links.Instance.Main.PlaySound(Collections.RoomSoundsCollection.GarconTakeFood);
                    Garcon.SetState(Garcon.StateIdleRight);
                    return;
                }
                else
                {
                    popcorn.FoodLauchCook();
                }
            }
            // This is reached by every target not handled above, by a failed pickup, and after a
            // machine's cooking is launched.
            Garcon.SetState(Garcon.StateIdleEmpty);
        }
    }
}
