/*
 * Idle state for a waiter with both hands free. On enable it dispatches "FreeHand", stops movement
 * and plays IdleEmpty; Walk moves to StateWalkEmpty. With nothing in hand, its Fit checks accept
 * only targets that need no carried item: customers ready to order or pay, rogue bosses ready to
 * order or wishing for the menu, and any dish.
 */
using eSavca.Observer;
using Tavern.Core.Bots.Garcon;
using Tavern.Core.Bots.Peoples.Bosses.Rogue.RogueStates;
using Tavern.Core.Bots.Peoples.Customers.CustomerStates;

namespace Tavern.Core.Bots.Garcon.GarconStates
{
    public class IdleEmpty : _AGarconState
    {
        public IdleEmpty(GarconBehaviour garcon) : base(garcon) { }

        #region _AGarconState

        public override void OnEnable(bool resetLifeTime = true)
        {
            Garcon.DispatchEvent(new ERespond("FreeHand", null));
            Garcon.canMove = false;
            Garcon.PlayAnimation(GarconAnimationTypes.IdleEmpty.ToString());
        }

        public override void Update()
        {
            Garcon.AnimationMixerTick();
        }

        public override void Walk()
        {
            Garcon.SetState(Garcon.StateWalkEmpty);
        }

        public override bool FitCustomerNeeds(AState customerState, AState previouState)
        {
            // Anger is looked through: the previous state decides. For example, an angry customer
            // who was ReadyToOrder still fits, but one who was WaitingForFood does not.
            var customerStateType = customerState.GetType();
            if (customerStateType == typeof(Anger))
                customerStateType = previouState.GetType();

            if (customerStateType == typeof(ReadyToOrder))
                return true;
            if (customerStateType == typeof(ReadyToPay))
                return true;

            return false;
        }

        public override bool FitRogueBossNeeds(_ARogueStates currentState, _ARogueStates previousState)
        {
            // Same rule as for customers: for an angry rogue boss, the state before RogueAnger
            // decides.
            var customerStateType = currentState.GetType();
            if (customerStateType == typeof(RogueAnger))
                customerStateType = previousState.GetType();

            if (customerStateType == typeof(RogueReadyToOrder))
                return true;
            if (customerStateType == typeof(RogueWishingMenu))
                return true;

            return false;
        }

        public override bool FitDishNeeds()
        {
            return true;
        }

        #endregion _AGarconState
    }
}
