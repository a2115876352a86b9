/*
 * Back button: after the base click handling, it sets the profile's CarnivalTabTrigger flag and
 * then loads the main menu scene.
 */
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using Tavern.Core.Profiler;

namespace TavernGame.Scenes.Room.AdditionalElements.Carnival.Components
{
    class CarnivalBackBtn : ThreeStates_Button
    {

        public override void OnMouseButtonClick()
        {
            base.OnMouseButtonClick();

            ProfileManager.Instance.CurrentProfile.CarnivalTabTrigger = true;
            
            Main.ScenesManager.LoadScene("MainMenu", false);
        }

    }
}
