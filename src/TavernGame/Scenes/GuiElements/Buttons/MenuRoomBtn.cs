/*
 * Controls a button that, when clicked, shows the Pause notification with a single true parameter.
 * Hide slides it up to y 10 and Show slides it back, using the resting height read once in Start.
 */
namespace TavernGame.Scenes.GuiElements.Buttons {
	using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
	using Tavern.Collections;
	using Tavern.Common.Notifications;
	using eSavca.Observer;
	using UnityEngine;


	class MenuRoomBtn : ThreeStates_Button {
		float _currentY;
		bool _hided;
		
		void Start() {
			AddEventListener(OnEventHandler);
			// Captured before any Hide can move the button, so Show returns it to its placed
			// height. Until Start runs, Show has no real height to return to.
			_currentY = transform.localPosition.y;
		} // end of Start

		protected override void OnEventHandler(object sender, ERespond e) {
			switch(e.Type)
			{
				case "Clicked":
					Main.Notifications.Show(NotificationType.Pause, new Pack { Parameters = new object[] { true } }, () => { }, true);
					break;
			} // end of switch
		} // end of OnEventHandler

		public bool Hided {
			get { return _hided; }
		} // end of Hided

		public void Show() {
			if(!_hided) 
				return;

			GetComponent<Collider2D>().enabled = true;
			_hided = false;

			iTween.MoveTo(gameObject, iTween.Hash("y", _currentY, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
			Main.SoundManager.PlaySound(SystemSoundsCollection.GuiElementAppear);
		} // end of Show

		public void Hide(bool noAnimation = false) {
			if(_hided) 
				return;

			GetComponent<Collider2D>().enabled = false;
			_hided = true;

			// The collider is disabled before the slide, so the button cannot be clicked on its
			// way out. noAnimation makes the move instant.
			iTween.MoveTo(gameObject, iTween.Hash("y", 10f, "time", noAnimation ? 0 : 0.5f, "easetype", iTween.EaseType.easeInBack));
		} // end of Hide
	} // end of class
} // end of namespace
