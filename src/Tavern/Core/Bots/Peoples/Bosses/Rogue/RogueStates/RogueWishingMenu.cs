/*
 * Rogue boss state in which it sits wishing at its table, using the same patience timer as the
 * other rogue states: when the counter reaches the constructor's limit, the boss turns to anger.
 * Entering plays the wishing animation and, unless the boss is returning from anger, the
 * ready-to-pay sound. Iteration is allowed. Secondary-object, clean-table and table-clear calls
 * are accepted and do nothing.
 */
using Tavern.Collections;
using Tavern.Core.Bots.Peoples.Customers.CustomerStates.Intefaces;
using Tavern.Common.Links;

namespace Tavern.Core.Bots.Peoples.Bosses.Rogue.RogueStates
{
    public class RogueWishingMenu: _ARogueStates, IWish
    {
        private float _timeOfPeace;
        private float _tickCounter;

        public RogueWishingMenu(RogueBehaviour boss, float timePiece) : base(boss)
        {
            this._timeOfPeace = timePiece;
        }

        #region IActions impl

        public override void OnEnable(bool resetLifeTime = true)
        {
            Boss.PlayAnimation(RogueAnimationTypes.SittingAtTheTableWishing.ToString());

            // Checking the previous state keeps the sound to fresh entries, so calming down from
            // anger stays silent.
            if (Boss.PreviousState != Boss.StateAnger)
            {
                Links.Instance.Main.PlaySound(RoomSoundsCollection.Boss1ReadyToPay);
            }
        }

        public override void Update()
        {
            _tickCounter += UnityEngine.Time.deltaTime;

            if (_tickCounter >= _timeOfPeace)
            {
                _tickCounter = 0;
                Boss.SetState(Boss.StateAnger);
            }

            base.Update();
        }

        #endregion

        #region IActions impl

        public override bool IsReadyForIteration()
        {
            return true;
        }


        #endregion

        #region IRogueActions impl

        public override void CallSecondObjects()
        {
        }

        #endregion

        public override void RequestCleanTable()
        {
        }

        public override void OnTableClear()
        {
        }
    }
}
