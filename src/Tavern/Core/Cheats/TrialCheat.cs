/*
 * Typing trial switches the game type to Trial and loads the main menu scene.
 */
using Tavern.Core.Resources;
using TavernGame;

namespace Tavern.Core.Cheats
{
    sealed class TrialCheat : _ACheat
    {
        void Awake()
        {
            CheatWord = "trial";
        }

        protected override void FireCheat()
        {
            GlobalParameters.gameType = GameType.Trial;
            Main.ScenesManager.LoadScene("MainMenu", false);
        }
    }
}
