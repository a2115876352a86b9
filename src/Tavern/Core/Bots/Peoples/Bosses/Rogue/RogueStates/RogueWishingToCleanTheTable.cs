/*
 * Rogue boss state entered to ask for the table to be cleaned. It remembers the state it came from
 * and switches back to it once the table is cleared. It shares the patience timer of the other
 * rogue states and turns to anger at the limit. It refuses iteration by returning false.
 */
using Tavern.Core.Bots.Peoples.Customers.CustomerStates.Intefaces;
using Tavern.Core.Resources;

namespace Tavern.Core.Bots.Peoples.Bosses.Rogue.RogueStates
{
    public class RogueWishingToCleanTheTable: _ARogueStates, IWish
    {
        private float _timeOfPeace;
        private float _tickCounter;

        /// <summary>
        /// State to resume after the table is cleared. It is not overwritten on an entry from
        /// anger, so after an anger detour the boss still goes back to the state it held before
        /// asking.
        /// </summary>
        private _ARogueStates _previousState;

        public RogueWishingToCleanTheTable(RogueBehaviour boss, float timePiece) : base(boss)
        {
            this._timeOfPeace = timePiece;
        }

        public override void OnEnable(bool resetLifeTime = true)
        {
            if(Boss.PreviousState != Boss.StateAnger)
                _previousState = (_ARogueStates)Boss.PreviousState;

            Boss.PlayAnimation(RogueAnimationTypes.SittingAtTheTableWishing.ToString());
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

        public override void OnTableClear()
        {
            // Resumes whichever state was remembered rather than a fixed one.
            Boss.SetState(_previousState);
        }


        public override bool IsReadyForIteration()
        {
            return false;
        }

        public override void CallSecondObjects()
        {
        }

        public override void RequestCleanTable()
        {
        }
    }
}
