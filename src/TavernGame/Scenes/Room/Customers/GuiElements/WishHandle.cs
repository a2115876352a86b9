/*
 * Static factories for the bubble above a customer or rogue. Each factory takes one prefab from
 * the caller's BubbleType dictionary and instantiates it. It parents the copy to the given
 * container with unit scale and zero local position and rotation. The copy is then stored in the
 * shared WishBubble field. WishDicAction maps the type of a rogue or customer state to its
 * factory. Separate delegates cover the anger bubble and the food bubble; the food bubble is
 * chosen by room and carnival food codes. Callers read WishBubble after the call, and each call
 * overwrites it.
 */
using System;
using Tavern.Core.Bots.Peoples.Bosses.Rogue.RogueStates;
using UnityEngine;
using System.Collections.Generic;
using Tavern.Core.Bots.Peoples.Customers.CustomerStates;

namespace TavernGame.Scenes.Room.Customers.GuiElements
{
    static class WishHandle
    {
        /// <summary>
        /// One field shared by every factory and every caller. It holds only the latest bubble, so
        /// an earlier instance is reachable only through the caller's own reference.
        /// </summary>
        public static GameObject WishBubble = null;

        /// <summary>
        /// The dictionary indexer is used, so a missing BubbleType key throws KeyNotFoundException
        /// before anything is created.
        /// </summary>
        public static Action<Dictionary<BubbleType, GameObject>, Transform> InnocenceAnger =
            (bubblesDic, container) =>
            {
                WishBubble = UnityEngine.Object.Instantiate(bubblesDic[BubbleType.Anger]);
                WishBubble.transform.parent = container;
                WishBubble.transform.localScale = Vector3.one;
                // Chained assignment: localPosition is set to zero, and that same value is then
                // assigned to localEulerAngles.
                WishBubble.transform.localEulerAngles = WishBubble.transform.localPosition = Vector3.zero;
            };

        /// <summary>
        /// roomType and carnivalFoodType are plain ints. They are matched against the numbers given
        /// in the case comments, not against the enums themselves.
        /// </summary>
        public static Action<Dictionary<BubbleType, GameObject>, Transform, int, int> WaitingForFood =
            (bubblesDic, container, roomType, carnivalFoodType) =>
            {
                // An unmatched roomType, or a carnival food code outside 0–2, leaves WishBubble
                // unchanged. The lines below then re-parent and reset whatever bubble was created
                // last, and they throw if WishBubble is still null.
                switch (roomType)
                {
                    //RoomsTypes.Eatery
                    case 0:
                        WishBubble = UnityEngine.Object.Instantiate(bubblesDic[BubbleType.FoodEatery]);
                        break;
                    //RoomsTypes.Barrel
                    case 1:
                        WishBubble = UnityEngine.Object.Instantiate(bubblesDic[BubbleType.FoodBarrel]);
                        break;
                    //RoomsTypes.Tavern
                    case 2:
                        WishBubble = UnityEngine.Object.Instantiate(bubblesDic[BubbleType.FoodTavern]);
                        break;
                    //RoomsTypes.Carnival
                    case 3:
                        //CarnivalFoodType
                        switch (carnivalFoodType)
                        {
                            //CarnivalFoodType.Meat
                            case 0:
                                WishBubble = UnityEngine.Object.Instantiate(bubblesDic[BubbleType.FoodMeat]);
                                break;
                            //CarnivalFoodType.Honey
                            case 1:
                                WishBubble = UnityEngine.Object.Instantiate(bubblesDic[BubbleType.FoodHoney]);
                                break;
                            //CarnivalFoodType.Popcorn
                            case 2:
                                WishBubble = UnityEngine.Object.Instantiate(bubblesDic[BubbleType.FoodPopcorn]);
                                break;
                        }
                        break;
                }
                WishBubble.transform.parent = container;
                WishBubble.transform.localScale = Vector3.one;
                WishBubble.transform.localEulerAngles = WishBubble.transform.localPosition = Vector3.zero;
            };

        /// <summary>
        /// Keyed by Type, so an entry matches only that exact class. A subclass of one of these
        /// states has no entry of its own.
        /// </summary>
        public static Dictionary<Type, Action<Dictionary<BubbleType, GameObject>, Transform>> WishDicAction =
            new Dictionary<Type, Action<Dictionary<BubbleType, GameObject>, Transform>>() {
                //===== ROGUE ==============================================//
                { typeof(RogueReadyToOrder), (bubblesDic, container) =>
                {
                    // The rogue ready-to-order state uses the same CallingGarcon bubble as the
                    // customer's ReadyToOrder.
                    WishBubble = UnityEngine.Object.Instantiate(bubblesDic[BubbleType.CallingGarcon]);
                    WishBubble.transform.parent = container;
                    WishBubble.transform.localScale = Vector3.one;
                    WishBubble.transform.localEulerAngles = WishBubble.transform.localPosition = Vector3.zero;
                }},

                { typeof(RogueWishingToCleanTheTable), (bubblesDic, container) =>
                {
                    // Uses the same CleanTable prefab as the customer's WishingToCleanTheTable
                    // entry.
                    WishBubble = UnityEngine.Object.Instantiate(bubblesDic[BubbleType.CleanTable]);
                    WishBubble.transform.parent = container;
                    WishBubble.transform.localScale = Vector3.one;
                    WishBubble.transform.localEulerAngles = WishBubble.transform.localPosition = Vector3.zero;
                }},

                {typeof(RogueWishingMenu), (bubblesDic, container) =>
                {
                    // RogueWishingMenu shows the ReadyToPay bubble, the same prefab as the
                    // customer's ReadyToPay state.
                    WishBubble = UnityEngine.Object.Instantiate(bubblesDic[BubbleType.ReadyToPay]);
                    WishBubble.transform.parent = container;
                    WishBubble.transform.localScale = Vector3.one;
                    WishBubble.transform.localEulerAngles = WishBubble.transform.localPosition = Vector3.zero;
                }},

                //===== CUSTOMER ============================================//
                { typeof(WishingCandies), (bubblesDic, container) =>
                {
                    WishBubble = UnityEngine.Object.Instantiate(bubblesDic[BubbleType.CandyReq]);
                    WishBubble.transform.parent = container;
                    WishBubble.transform.localScale = Vector3.one;
                    WishBubble.transform.localEulerAngles = WishBubble.transform.localPosition = Vector3.zero;
                }},

                { typeof(WishingToCleanTheTable), (bubblesDic, container) =>
                {
                    WishBubble = UnityEngine.Object.Instantiate(bubblesDic[BubbleType.CleanTable]);
                    WishBubble.transform.parent = container;
                    WishBubble.transform.localScale = Vector3.one;
                    WishBubble.transform.localEulerAngles = WishBubble.transform.localPosition = Vector3.zero;
                }},

                { typeof(ReadyToOrder), (bubblesDic, container) =>
                {
                    WishBubble = UnityEngine.Object.Instantiate(bubblesDic[BubbleType.CallingGarcon]);
                    WishBubble.transform.parent = container;
                    WishBubble.transform.localScale = Vector3.one;
                    WishBubble.transform.localEulerAngles = WishBubble.transform.localPosition = Vector3.zero;
                }},

                { typeof(ReadyToPay), (bubblesDic, container) =>
                {
                    WishBubble = UnityEngine.Object.Instantiate(bubblesDic[BubbleType.ReadyToPay]);
                    WishBubble.transform.parent = container;
                    WishBubble.transform.localScale = Vector3.one;
                    WishBubble.transform.localEulerAngles = WishBubble.transform.localPosition = Vector3.zero;
                }},

                { typeof(WishingSnacks), (bubblesDic, container) =>
                {
                    // SnackReq pairs with WishingSnacks, just as CandyReq pairs with
                    // WishingCandies above.
                    WishBubble = UnityEngine.Object.Instantiate(bubblesDic[BubbleType.SnackReq]);
                    WishBubble.transform.parent = container;
                    WishBubble.transform.localScale = Vector3.one;
                    WishBubble.transform.localEulerAngles = WishBubble.transform.localPosition = Vector3.zero;
                }},

                { typeof(WaitingNotAtTheTable), (bubblesDic, container) =>
                {
                    // WaitingNotAtTheTable shows the WaitingForSit bubble.
                    WishBubble = UnityEngine.Object.Instantiate(bubblesDic[BubbleType.WaitingForSit]);
                    WishBubble.transform.parent = container;
                    WishBubble.transform.localScale = Vector3.one;
                    WishBubble.transform.localEulerAngles = WishBubble.transform.localPosition = Vector3.zero;
                }
            }};
    }

}
