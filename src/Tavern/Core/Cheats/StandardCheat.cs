/*
 * Typing standard switches the game type to Standard and loads the main menu scene.
 */
using Tavern.Core.Resources;
using TavernGame;

namespace Tavern.Core.Cheats
{
    sealed class StandardCheat : _ACheat
    {
        void Awake()
        {
            CheatWord = "standard";
        }

        protected override void FireCheat()
        {
            GlobalParameters.gameType = GameType.Standard;
            Main.ScenesManager.LoadScene("MainMenu", false);
        }
    }
}
