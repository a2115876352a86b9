/*
 * Drives a help button that opens the Instruction notification with its title ID, description ID
 * and Type. The notification opens on click, on a ShowInfoHelp game-stream event, and once
 * automatically for each profile. That first-run flag is keyed by TitleLocalizatorID and stored in
 * the current profile.
 */
namespace TavernGame.Scenes.GuiElements.Buttons {
	using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
	using UnityEngine;
	using Tavern.Collections;
	using Tavern.Common;
	using Tavern.Core.Profiler;
	using Tavern.Common.Notifications;
	using eSavca.Observer;
	using Tavern.Common.Links;
	using Tavern.Common.EventSystem.Streams;
	using Tavern.Common.EventSystem;


	class MgHelpBtn : ThreeStates_Button {
		public int TitleLocalizatorID;
		public int DescriptionLocalizatorID;
		public int Type;
	
		void Start() {
			GameStream.AddEventListener(GameStreamEvent.ShowInfoHelp, OnStreamEvent);

			// при первом запуске мг показать хелп
			if(!ProfileManager.Instance.CurrentProfile.MGShowHelpTrigger.ContainsKey(TitleLocalizatorID)) {
				// The flag is recorded and saved before the help is scheduled, so later starts
				// with the same title ID skip the automatic display.
				ProfileManager.Instance.CurrentProfile.MGShowHelpTrigger.Add(TitleLocalizatorID, true);
				ProfileManager.Instance.SaveProfile();

				// Called by name after one second, so renaming CallInfoHelp breaks this call.
				Invoke("CallInfoHelp", 1);
			}
		} // end of Start

		public override void OnMouseButtonClick() {
			base.OnMouseButtonClick();
			
			CallInfoHelp();
		} // end of OnMouseButtonClick

		public override void OnDestroying() {
			// Removes the stream listener added in Start, so a destroyed button no longer reacts
			// to ShowInfoHelp.
			GameStream.RemoveEventListener(GameStreamEvent.ShowInfoHelp, OnStreamEvent);
		} // end of OnDestroying

		void CallInfoHelp() {
			Links.Instance.Main.ShowNotification(NotificationType.Instruction, new Pack { Parameters = new object[] { TitleLocalizatorID, DescriptionLocalizatorID, Type } }, () => { }, true);
		} // end of CallInfoHelp

		void OnStreamEvent(BaseEvent e) {
			switch((GameStreamEvent) e.Type)
			{
				case GameStreamEvent.ShowInfoHelp:
					CallInfoHelp();
					break;
			} // end of switch
		} // end of OnStreamEvent
	} // end of class
} // end of namespace
