/*
 * Typing collectors switches the game type to Collectors and loads the main menu scene.
 */
using Tavern.Core.Resources;
using TavernGame;

namespace Tavern.Core.Cheats
{
    sealed class CollectorsCheat : _ACheat
    {
        void Awake()
        {
            CheatWord = "collectors";
        }

        protected override void FireCheat()
        {
            GlobalParameters.gameType = GameType.Collectors;
            Main.ScenesManager.LoadScene("MainMenu", false);
        }
    }
}
