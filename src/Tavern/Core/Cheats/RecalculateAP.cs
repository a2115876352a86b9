/*
 * Typing the cheat word dispatches the APathScan event on the game stream.
 */
using Tavern.Common.EventSystem.Streams;

namespace Tavern.Core.Cheats
{
    sealed class RecalculateAP : _ACheat
    {
        void Awake()
        {
            CheatWord = "recalculateap";
        }

        protected override void FireCheat()
        {
            GameStream.DispatchEvent(GameStreamEvent.APathScan);
        }
    }
}
