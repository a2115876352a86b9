/*
 * Idle state for a waiter carrying something only in the left hand, described by LHandPlateData.
 * The Fit checks compare that plate's content with what the target wants. Order paper goes to the
 * bar twister, garbage to the garbage collector, a food order to its customer, and sweets or
 * snacks to customers wishing for them. Ordering, paying and menu requests are always accepted.
 * RidCustomerOrder empties the left hand and returns to IdleEmpty.
 */
using eSavca.Observer;
using Tavern.Core;
using Tavern.Core.Bots.Garcon;
using Tavern.Core.Bots.Peoples.Bosses.Rogue.RogueStates;
using Tavern.Core.Bots.Peoples.Customers;
using Tavern.Core.Bots.Peoples.Customers.CustomerStates;

namespace Tavern.Core.Bots.Garcon.GarconStates
{
    public class IdleLeft : _AGarconState
    {
        public IdleLeft(GarconBehaviour garcon) : base(garcon) { }

        #region _AGarconState

        public override void OnEnable(bool resetLifeTime = true)
        {
            Garcon.canMove = false;
            Garcon.PlayAnimation(GarconAnimationTypes.IdleLeft.ToString());
        }

        public override void Update()
        {
            Garcon.AnimationMixerTick();
        }

        public override void Walk()
        {
            Garcon.SetState(Garcon.StateWalkLeft);
        }

        public override void RidCustomerOrder(object sender)
        {
            // The sender is not checked: with only one loaded hand, the left plate is the one
            // dropped.
            Garcon.LHandPlateData = new Tavern.Core.Bots.Garcon.GarconBehaviour.GarconOnPlateObject { ObjectType = Tavern.Core.Bots.Garcon.GarconBehaviour.GarconOnPlateObjectTypes.Empty, CustomerOrder = null };
            Garcon.SetState(Garcon.StateIdleEmpty);
        }

        public override bool FitCustomerNeeds(AState customerState, AState previouState)
        {
            var customerStateType = customerState.GetType();
            // An angry customer is judged by the state before the anger.
            if (customerStateType == typeof(Anger))
                customerStateType = previouState.GetType();

            if (customerStateType == typeof(ReadyToOrder))
                return true;
            if (customerStateType == typeof(ReadyToPay))
                return true;
            // A food plate fits a waiting customer when its CustomerID matches that customer.
            // Outside OrdinalRoom, it also fits when its food type matches what the customer waits
            // for. Example: a plate for customer 3 of type X fits customer 5 waiting for X only
            // when OrdinalRoom is false. A CustomerOrderFood plate must have CustomerOrder set,
            // because Value is read.
            if (customerStateType == typeof(WaitingForFood) && Garcon.LHandPlateData.ObjectType == Tavern.Core.Bots.Garcon.GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFood)
                return Garcon.LHandPlateData.CustomerOrder.Value.CustomerID == customerState.GetCustomerID() || ((!Garcon.OrdinalRoom && Garcon.LHandPlateData.CustomerOrder.Value.FoodType == customerState.GetCustomerWaitingFoodType()));
            // Candies are satisfied by that customer's own food order or by any sweets; any other
            // plate falls through to false.
            if (customerStateType == typeof(WishingCandies))
            {
                if (Garcon.LHandPlateData.ObjectType == Tavern.Core.Bots.Garcon.GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFood)
                    if (Garcon.LHandPlateData.CustomerOrder.Value.CustomerID == customerState.GetCustomerID())
                        return true;
                if (Garcon.LHandPlateData.ObjectType == Tavern.Core.Bots.Garcon.GarconBehaviour.GarconOnPlateObjectTypes.Sweets)
                    return true;
            }
            if (customerStateType == typeof(WishingSnacks) && Garcon.LHandPlateData.ObjectType == Tavern.Core.Bots.Garcon.GarconBehaviour.GarconOnPlateObjectTypes.Snaks)
                return true;

            return false;
        }

        public override bool FitRogueBossNeeds(_ARogueStates currentState, _ARogueStates previousState)
        {
            var customerStateType = currentState.GetType();
            if (customerStateType == typeof(RogueAnger))
                customerStateType = previousState.GetType();

            if (customerStateType == typeof(RogueReadyToOrder))
                return true;
            if (customerStateType == typeof(RogueWishingMenu))
                return true;
            // A food plate for a rogue boss is recognised by CustomerID 0.
            if (customerStateType == typeof(RogueWaitingForFood) && Garcon.LHandPlateData.ObjectType == Tavern.Core.Bots.Garcon.GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFood)
                return Garcon.LHandPlateData.CustomerOrder.Value.CustomerID == 0;

            return false;
        }

        public override bool FitBarTwisterNeeds()
        {
            // Only order paper is taken to the bar twister.
            return Garcon.LHandPlateData.ObjectType == Tavern.Core.Bots.Garcon.GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderPaper;
        }

        public override bool FitDishNeeds()
        {
            // Dishes fit whatever the left hand holds.
            return true;
        }

        public override bool FitGarbageCollectorNeeds()
        {
            // Only a garbage plate can be dropped at the garbage collector.
            return Garcon.LHandPlateData.ObjectType == Tavern.Core.Bots.Garcon.GarconBehaviour.GarconOnPlateObjectTypes.Garbage;
        }

        #endregion _AGarconState
    }
}
