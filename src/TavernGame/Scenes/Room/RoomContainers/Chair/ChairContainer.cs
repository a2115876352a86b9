/*
 * One chair seat. It reads as free only when its own flag is set and the table is not messy, and
 * setting it tells the ChairSittingZone the seat became full or empty.
 */
using UnityEngine;

namespace TavernGame.Scenes.Room.RoomContainers.Chair
{
    public class ChairContainer: MonoBehaviour
    {
        protected internal ChairSittingZone Chair;
        private bool _empty = true;

        public bool Empty
        {
            get
            {
                // If no listener answers "IsTableMessed", tableMess stays false and only the
                // stored flag counts.
                var tableMess = false;
                Chair.DispatchEvent(new eSavca.Observer.ERespond(
                    new System.Action<object>(isTableMessed => { tableMess = (bool) isTableMessed; }), "IsTableMessed"));

                return !tableMess && _empty;
            }
            set
            {
                _empty = value;
                if (!_empty)
                    Chair.OnChairTurnsFull();
                else
                    Chair.OnChairTurnsEmpty();
            }
        }

    }
}
