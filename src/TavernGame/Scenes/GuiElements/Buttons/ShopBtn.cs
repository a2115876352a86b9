/*
 * Controls the shop button: a click re-dispatches an OnMouseButtonClick event, hides the button
 * and loads the Shop scene. Show and Hide slide it between the height recorded in Start and y -10.
 */
namespace TavernGame.Scenes.GuiElements.Buttons {
	using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
	using Tavern.Collections;
	using eSavca.Observer;
	using UnityEngine;


	class ShopBtn : ThreeStates_Button {
		float _currentY;
		bool _hided;

		void Start() {
			AddEventListener(OnEventHandler);
			_currentY = transform.localPosition.y;
		} // end of Start

		protected override void OnEventHandler(object sender, ERespond e) {
			switch(e.Type)
			{
				case "Clicked":
					// Listeners receive this event before the button hides and the scene load
					// begins.
					DispatchEvent(new ERespond("OnMouseButtonClick", null));
					Hide();
					Main.ScenesManager.LoadScene("Shop");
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

			iTween.MoveTo(gameObject, iTween.Hash("y", _currentY, "time", 0.4f, "easetype", iTween.EaseType.easeOutBack));
			Main.SoundManager.PlaySound(SystemSoundsCollection.GuiElementAppear);
		} // end of Show

		public void Hide(bool noAnimation = false) {
			if(_hided) 
				return;

			GetComponent<Collider2D>().enabled = false;
			_hided = true;

			// Hide takes 0.25 s against Show's 0.4 s, and it disables the collider first so the
			// button cannot be clicked again while moving.
			iTween.MoveTo(gameObject, iTween.Hash("y", -10f, "time", noAnimation ? 0 : 0.25f, "easetype", iTween.EaseType.easeInBack));
		} // end of Hide
	} // end of class
} // end of namespace
