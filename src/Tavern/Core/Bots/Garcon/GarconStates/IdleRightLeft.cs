/*
 * Idle state for a waiter with both hands loaded. Each Fit check tries the right plate first and
 * then the left. Targets are accepted only when one of the carried items meets them: food, sweets
 * or snacks for customers, a CustomerID 0 food order for rogue bosses, paper for the bar twister,
 * garbage for the collector. There are no ReadyToOrder, ReadyToPay or menu cases, so such targets
 * do not fit here. RidCustomerOrder empties one hand and moves to the single-hand idle state for
 * the hand still loaded.
 */
using Tavern.Core;
using Tavern.Core.Bots.Garcon;
using UnityEngine;
using Tavern.Core.Bots.Peoples.Bosses.Rogue.RogueStates;
using Tavern.Core.Bots.Peoples.Customers.CustomerStates;
using Tavern.Core.Bots.Peoples.Customers;

namespace Tavern.Core.Bots.Garcon.GarconStates
{
    public class IdleRightLeft : _AGarconState
    {
        public IdleRightLeft(GarconBehaviour garcon) : base(garcon) { }

        #region _AGarconState

        public override void OnEnable(bool resetLifeTime = true)
        {
            Garcon.canMove = false;
            Garcon.PlayAnimation(GarconAnimationTypes.IdleRightLeft.ToString());
        }

        public override void Update()
        {
            Garcon.AnimationMixerTick();
        }

        public override void Walk()
        {
            Garcon.SetState(Garcon.StateWalkRightLeft);
        }

        /// <summary>
        /// The sender is cast to CustomerMark only when the right plate has an order. If that order
        /// belongs to the mark, the right hand is cleared and the waiter keeps the left plate
        /// (IdleLeft). Otherwise the left hand is cleared whatever it held, leaving IdleRight.
        /// Example: the right plate belongs to mark A and the sender is mark B, so the left plate
        /// is dropped.
        /// </summary>
        public override void RidCustomerOrder(object sender)
        {
            if (Garcon.RHandPlateData.CustomerOrder.HasValue && Garcon.RHandPlateData.CustomerOrder.Value.Mark == (CustomerMark)sender)
            {
                Garcon.RHandPlateData = new Tavern.Core.Bots.Garcon.GarconBehaviour.GarconOnPlateObject { ObjectType = Tavern.Core.Bots.Garcon.GarconBehaviour.GarconOnPlateObjectTypes.Empty, CustomerOrder = null };
                Garcon.SetState(Garcon.StateIdleLeft);
            }
            else
            {
                Garcon.LHandPlateData = new Tavern.Core.Bots.Garcon.GarconBehaviour.GarconOnPlateObject { ObjectType = Tavern.Core.Bots.Garcon.GarconBehaviour.GarconOnPlateObjectTypes.Empty, CustomerOrder = null };
                Garcon.SetState(Garcon.StateIdleRight);
            }
        }

        public override bool FitCustomerNeeds(AState customerState, AState previouState)
        {
            var customerStateType = customerState.GetType();
            // The state before Anger decides whether an angry customer fits.
            if (customerStateType == typeof(Anger))
                customerStateType = previouState.GetType();

            // Each hand is matched like the single-hand states: same CustomerID, or the same food
            // type when OrdinalRoom is false. Right is checked before left, and either hand
            // fitting is enough.
            if (customerStateType == typeof(WaitingForFood))
            {
                if (Garcon.RHandPlateData.ObjectType == Tavern.Core.Bots.Garcon.GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFood)
                    if (Garcon.RHandPlateData.CustomerOrder.Value.CustomerID == customerState.GetCustomerID() || (!Garcon.OrdinalRoom && Garcon.RHandPlateData.CustomerOrder.Value.FoodType == customerState.GetCustomerWaitingFoodType()))
                        return true;
                if (Garcon.LHandPlateData.ObjectType == Tavern.Core.Bots.Garcon.GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFood)
                    if (Garcon.LHandPlateData.CustomerOrder.Value.CustomerID == customerState.GetCustomerID() || (!Garcon.OrdinalRoom && Garcon.LHandPlateData.CustomerOrder.Value.FoodType == customerState.GetCustomerWaitingFoodType()))
                        return true;
            }
            // Candies fit either hand's food order for this customer, or sweets in either hand;
            // the right hand is checked first.
            if (customerStateType == typeof(WishingCandies))
            {
                if (Garcon.RHandPlateData.ObjectType == Tavern.Core.Bots.Garcon.GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFood)
                    if (Garcon.RHandPlateData.CustomerOrder.Value.CustomerID == customerState.GetCustomerID())
                        return true;
                if (Garcon.RHandPlateData.ObjectType == Tavern.Core.Bots.Garcon.GarconBehaviour.GarconOnPlateObjectTypes.Sweets)
                    return true;
                if (Garcon.LHandPlateData.ObjectType == Tavern.Core.Bots.Garcon.GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFood)
                    if (Garcon.LHandPlateData.CustomerOrder.Value.CustomerID == customerState.GetCustomerID())
                        return true;
                if (Garcon.LHandPlateData.ObjectType == Tavern.Core.Bots.Garcon.GarconBehaviour.GarconOnPlateObjectTypes.Sweets)
                    return true;
            }
            // Snacks in either hand satisfy a customer wishing for snacks.
            if (customerStateType == typeof(WishingSnacks))
            {
                if (Garcon.RHandPlateData.ObjectType == Tavern.Core.Bots.Garcon.GarconBehaviour.GarconOnPlateObjectTypes.Snaks)
                    return true;
                if (Garcon.LHandPlateData.ObjectType == Tavern.Core.Bots.Garcon.GarconBehaviour.GarconOnPlateObjectTypes.Snaks)
                    return true;
            }

            return false;
        }

        public override bool FitRogueBossNeeds(_ARogueStates currentState, _ARogueStates previousState)
        {
            var customerStateType = currentState.GetType();
            if (customerStateType == typeof(RogueAnger))
                customerStateType = previousState.GetType();

            // Only a food order with CustomerID 0 in either hand fits a waiting rogue boss.
            // Ordering and menu requests never fit while both hands are full.
            if (customerStateType == typeof(RogueWaitingForFood))
            {
                if (Garcon.RHandPlateData.ObjectType == Tavern.Core.Bots.Garcon.GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFood)
                    if (Garcon.RHandPlateData.CustomerOrder.Value.CustomerID == 0)
                        return true;
                if (Garcon.LHandPlateData.ObjectType == Tavern.Core.Bots.Garcon.GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFood)
                    if (Garcon.LHandPlateData.CustomerOrder.Value.CustomerID == 0)
                        return true;
            }

            return false;
        }

        public override bool FitBarTwisterNeeds()
        {
            // Either hand holding order paper is enough for the bar twister.
            return Garcon.RHandPlateData.ObjectType == Tavern.Core.Bots.Garcon.GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderPaper || Garcon.LHandPlateData.ObjectType == Tavern.Core.Bots.Garcon.GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderPaper;
        }

        public override bool FitGarbageCollectorNeeds()
        {
            // Either hand holding garbage is enough for the garbage collector.
            return Garcon.RHandPlateData.ObjectType == Tavern.Core.Bots.Garcon.GarconBehaviour.GarconOnPlateObjectTypes.Garbage || Garcon.LHandPlateData.ObjectType == Tavern.Core.Bots.Garcon.GarconBehaviour.GarconOnPlateObjectTypes.Garbage;
        }

        #endregion _AGarconState
    }
}
