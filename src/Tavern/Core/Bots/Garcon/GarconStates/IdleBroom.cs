/*
 * Idle state for a waiter holding a broom. It stops movement and plays IdleWithBroom, and ticks
 * the animation mixer each update. Walk moves to the broom-walking state, and HasMessKiller
 * reports true so the broom can be used.
 */
using Tavern.Core.Bots.Garcon;

namespace Tavern.Core.Bots.Garcon.GarconStates
{
    public class IdleBroom : _AGarconState
    {
        public IdleBroom(GarconBehaviour garcon) : base(garcon) { }

        #region _AGarconState

        public override void OnEnable(bool resetLifeTime = true)
        {
            Garcon.canMove = false;
            Garcon.PlayAnimation(GarconAnimationTypes.IdleWithBroom.ToString());
        }

        public override void Update()
        {
            Garcon.AnimationMixerTick();
        }

        public override void Walk()
        {
            Garcon.SetState(Garcon.StateWalkBroom);
        }

        public override bool HasMessKiller()
        {
            return true;
        }

        #endregion _AGarconState
    }
}
