/*
 * Idle state for a waiter carrying something only in the right hand, described by RHandPlateData.
 * It matches IdleLeft rule for rule but reads the right plate, and on enable it also dispatches
 * "OnRightHand". The Fit checks accept ordering, paying and menu requests, and any dish. They
 * accept order paper for the bar twister and garbage for the garbage collector. A food plate fits
 * the customer it belongs to, and sweets or snacks fit customers wishing for them.
 * RidCustomerOrder empties the right hand and returns to IdleEmpty.
 */
using eSavca.Observer;
using Tavern.Core;
using Tavern.Core.Bots.Garcon;
using Tavern.Core.Bots.Peoples.Bosses.Rogue.RogueStates;
using Tavern.Core.Bots.Peoples.Customers;
using Tavern.Core.Bots.Peoples.Customers.CustomerStates;

namespace Tavern.Core.Bots.Garcon.GarconStates
{
    public class IdleRight : _AGarconState
    {
        public IdleRight(GarconBehaviour garcon) : base(garcon) { }

        #region _AGarconState

        public override void OnEnable(bool resetLifeTime = true)
        {
            Garcon.DispatchEvent(new ERespond("OnRightHand", null));
            Garcon.canMove = false;
            Garcon.PlayAnimation(GarconAnimationTypes.IdleRight.ToString());
        }

        public override void Update()
        {
            Garcon.AnimationMixerTick();
        }

        public override void Walk()
        {
            Garcon.SetState(Garcon.StateWalkRight);
        }

        public override void RidCustomerOrder(object sender)
        {
            // The sender is ignored because only the right hand is loaded.
            Garcon.RHandPlateData = new Tavern.Core.Bots.Garcon.GarconBehaviour.GarconOnPlateObject { ObjectType = Tavern.Core.Bots.Garcon.GarconBehaviour.GarconOnPlateObjectTypes.Empty, CustomerOrder = null };
            Garcon.SetState(Garcon.StateIdleEmpty);
        }
        public override bool FitCustomerNeeds(AState customerState, AState previouState)
        {
            var customerStateType = customerState.GetType();
            // Anger is looked through, so the state before it decides whether the customer fits.
            if (customerStateType == typeof(Anger))
                customerStateType = previouState.GetType();

            if (customerStateType == typeof(ReadyToOrder))
                return true;
            if (customerStateType == typeof(ReadyToPay))
                return true;
            // Matches by CustomerID, or by food type when OrdinalRoom is false. On a mismatch,
            // execution falls through the later type checks, which cannot match, and ends at
            // false.
            if (customerStateType == typeof(WaitingForFood) && Garcon.RHandPlateData.ObjectType == Tavern.Core.Bots.Garcon.GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFood)
                if (Garcon.RHandPlateData.CustomerOrder.Value.CustomerID == customerState.GetCustomerID() || (!Garcon.OrdinalRoom && Garcon.RHandPlateData.CustomerOrder.Value.FoodType == customerState.GetCustomerWaitingFoodType()))
                    return true;
            // For candies, either the customer's own food order or any sweets will do.
            if (customerStateType == typeof(WishingCandies))
            {
                if (Garcon.RHandPlateData.ObjectType == Tavern.Core.Bots.Garcon.GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFood)
                    if (Garcon.RHandPlateData.CustomerOrder.Value.CustomerID == customerState.GetCustomerID())
                        return true;
                if (Garcon.RHandPlateData.ObjectType == Tavern.Core.Bots.Garcon.GarconBehaviour.GarconOnPlateObjectTypes.Sweets)
                    return true;
            }
            // Snacks fit only a customer wishing for snacks.
            if (customerStateType == typeof(WishingSnacks) && Garcon.RHandPlateData.ObjectType == Tavern.Core.Bots.Garcon.GarconBehaviour.GarconOnPlateObjectTypes.Snaks)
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
            // A rogue boss's food order carries CustomerID 0; any other ID is rejected.
            if (customerStateType == typeof(RogueWaitingForFood) && Garcon.RHandPlateData.ObjectType == Tavern.Core.Bots.Garcon.GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFood)
                return Garcon.RHandPlateData.CustomerOrder.Value.CustomerID == 0;

            return false;
        }

        public override bool FitBarTwisterNeeds()
        {
            // The bar twister accepts only order paper from the right hand.
            return Garcon.RHandPlateData.ObjectType == Tavern.Core.Bots.Garcon.GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderPaper;
        }

        public override bool FitDishNeeds()
        {
            // Dishes fit regardless of the right plate's content.
            return true;
        }

        public override bool FitGarbageCollectorNeeds()
        {
            // Garbage can be dropped only when the right plate holds garbage.
            return Garcon.RHandPlateData.ObjectType == Tavern.Core.Bots.Garcon.GarconBehaviour.GarconOnPlateObjectTypes.Garbage;
        }

        #endregion _AGarconState
    }
}
