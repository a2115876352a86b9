/*
 * Controls a button that, when clicked, asks the notification system to show all collections. Hide
 * squashes its Y scale to 0 and Show restores it, and both keep the collider and the _hided flag
 * in step with the animation.
 */
namespace TavernGame.Scenes.GuiElements.Buttons {
	using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
	using Tavern.Collections;
	using Tavern.Common.Notifications;
	using eSavca.Observer;
	using UnityEngine;


	class BagBtn : ThreeStates_Button {
		/// <summary>
		/// Starts false, so a Show called before the first Hide returns at once.
		/// </summary>
		bool _hided;
	
		void Start() {
			AddEventListener(OnEventHandler);
		} // end of Start

		protected override void OnEventHandler(object sender, ERespond e) {
			switch(e.Type)
			{
				case "Clicked":
					Main.Notifications.Show(NotificationType.ShowAllCollections, default(Pack), () => { }, false);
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

			// Show waits 0.25 s and then springs back to full scale over 0.25 s. Hide with
			// noAnimation uses time 0, so the button flattens at once.
			iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "delay", 0.25f, "time", 0.25f, "easetype", iTween.EaseType.easeOutBack));
			Main.SoundManager.PlaySound(SystemSoundsCollection.GuiElementAppear);
		} // end of Show

		public void Hide(bool noAnimation = false) {
			if(_hided) 
				return;

			GetComponent<Collider2D>().enabled = false;
			_hided = true;

			iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(1, 0, 1), "time", noAnimation ? 0 : 0.25f, "easetype", iTween.EaseType.easeInBack));
		} // end of Hide
	} // end of class
} // end of namespace
