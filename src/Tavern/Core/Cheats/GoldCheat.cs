/*
 * Typing the cheat word adds 10000 gold to the current profile.
 */
using Tavern.Core.Profiler;

namespace Tavern.Core.Cheats
{
    sealed class GoldCheat : _ACheat
    {
        void Awake()
        {
            CheatWord = "givemethemoney";
        }

        protected override void FireCheat()
        {
            ProfileManager.Instance.CurrentProfile.Gold += 10000;
        }
    }
}
