/*
 * Controls the pause button: a click shows the Pause notification with one true parameter. Hide
 * and Show slide it to y 10 or back to the height recorded in Start, and toggle its collider to
 * match.
 */
namespace TavernGame.Scenes.GuiElements.Buttons {
	using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
	using Tavern.Collections;
	using Tavern.Common.Notifications;
	using eSavca.Observer;
	using UnityEngine;


	class PauseBtn : ThreeStates_Button {
		float _currentY;
		/// <summary>
		/// Starts false, so a Show called before the first Hide returns at once.
		/// </summary>
		bool _hided;
		
		void Start() {
			AddEventListener(OnEventHandler);
			_currentY = transform.localPosition.y;
		} // end of Start

		protected override void OnEventHandler(object sender, ERespond e) {
			switch(e.Type)
			{
				case "Clicked":
					Main.Notifications.Show(NotificationType.Pause, new Pack { Parameters = new object[] { true } }, () => { }, false);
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

			// Show uses easeOutBack over 0.5 s and Hide uses easeInBack over 0.5 s. Hide with
			// noAnimation passes time 0, so the button is placed at once.
			iTween.MoveTo(gameObject, iTween.Hash("y", _currentY, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
			Main.SoundManager.PlaySound(SystemSoundsCollection.GuiElementAppear);
		} // end of Show

		public void Hide(bool noAnimation = false) {
			if(_hided) 
				return;

			GetComponent<Collider2D>().enabled = false;
			_hided = true;

			iTween.MoveTo(gameObject, iTween.Hash("y", 10f, "time", noAnimation ? 0 : 0.5f, "easetype", iTween.EaseType.easeInBack));
		} // end of Hide
	} // end of class
} // end of namespace
