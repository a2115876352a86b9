/*
 * A walking state for a garcon carrying the broom and bucket. It uses a slower walk than the
 * empty-handed state. When it reaches a target, it looks for a table mess: the target itself, or
 * the mess of a customer or rogue who is waiting for cleaning or is angry. If a mess is found, it
 * cleans it, hands the tools back through events, empties both hands and goes idle empty.
 * Otherwise it goes back to the broom idle.
 */
using eSavca.Observer;
using Tavern.Core.Bots.Peoples.Customers;
using Tavern.Core.Bots.Peoples.Customers.CustomerStates;

namespace Tavern.Core.Bots.Garcon.GarconStates
{
    using GarconStates;

    public class WalkBroom : _AGarconState
    {
        public WalkBroom(GarconBehaviour garcon) : base(garcon) { }

        /// <summary>
        /// Speed 6 and animation speed 0.33 are a little below the empty-handed walk (7 and 0.36),
        /// though both use the WalkEmpty animation name.
        /// </summary>
        public override void OnEnable(bool resetLifeTime = true)
        {
            Garcon.canMove = true;
            Garcon.PrepareAnimationForPathFinder(GarconAnimationTypes.WalkEmpty.ToString());
            Garcon.speed = 6;
            Garcon.AnimationSpeed = 0.33f;
            Garcon.turningSpeed = 10;
        }

        public override void Update() { }

        /// <summary>
        /// Stopping keeps the broom and bucket in hand, so the state falls back to the broom idle
        /// and not to the empty one.
        /// </summary>
        public override void Idle()
        {
            Garcon.SetState(Garcon.StateIdleBroom);
        }

        public override void OnTargetRich(IGarconIterable target)
        {
            // The three checks below are separate ifs, so a later match overwrites tableMess. A
            // customer in Anger yields its mess, while a customer in any other state leaves null
            // and the garcon returns to the broom idle.
            IGTableMessIterator tableMess = null;

            if (target is IGCustomerIterator)
            {
                var c = target as CustomerBehaviour;
                var cstate = c.CurrentState.GetType();

                if (cstate == typeof(WishingToCleanTheTable) || cstate == typeof(Anger))
                    tableMess = c.tableMess;
            }
            if (target is IGRogueBossIterator)
            {
                var r = target as Tavern.Core.Bots.Peoples.Bosses.Rogue.RogueBehaviour;
                var rstate = r.CurrentState.GetType();

                if (rstate == typeof(Tavern.Core.Bots.Peoples.Bosses.Rogue.RogueStates.RogueWishingToCleanTheTable)
                    || rstate == typeof(Tavern.Core.Bots.Peoples.Bosses.Rogue.RogueStates.RogueAnger))
                    tableMess = r.tableMess;
            }
            if (target is IGTableMessIterator)
                tableMess = (IGTableMessIterator)target;

            if (tableMess != null)
            {
                Tavern.Common.Links.Links.Instance.Main.PlaySound(Collections.RoomSoundsCollection.GarconCleanMess);
                tableMess.MessCleaned();
                Garcon.DispatchEvent(new ERespond("Garcon:OnOtherDone", typeof(WishingToCleanTheTable)));
                // The pack takes the broom and bucket objects from both hands before the slots are
                // replaced below. Emptying the hands first would send the new empty slots instead.
                Garcon.DispatchEvent(new ERespond("ReturnMessKillerBack", new Pack { Parameters =
                    new object[] { Garcon.RHandPlateData.GOInHand, Garcon.LHandPlateData.GOInHand }}));
                Garcon.RHandPlateData = new GarconBehaviour.GarconOnPlateObject() { ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Empty };
                Garcon.LHandPlateData = new GarconBehaviour.GarconOnPlateObject() { ObjectType = GarconBehaviour.GarconOnPlateObjectTypes.Empty };
                Garcon.SetState(Garcon.StateIdleEmpty);
            }
            else
                Garcon.SetState(Garcon.StateIdleBroom);
        }
    }
}
