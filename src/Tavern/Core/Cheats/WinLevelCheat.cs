/*
 * Typing win dispatches the Cheats_WinLevel event on the game stream.
 */
using Tavern.Common.EventSystem.Streams;

namespace Tavern.Core.Cheats
{
    sealed class WinLevelCheat : _ACheat
    {
        void Awake()
        {
            CheatWord = "win";
        }

        protected override void FireCheat()
        {
            GameStream.DispatchEvent(GameStreamEvent.Cheats_WinLevel);
        }
    }
}
