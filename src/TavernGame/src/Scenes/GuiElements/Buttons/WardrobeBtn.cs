namespace TavernGame.src.Scenes.GuiElements.Buttons {
    using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
	using Tavern.Core.Profiler;
	using Tavern.Collections;
    using Tavern.Common.Notifications;
	using eSavca.Observer;
    using UnityEngine;

	class WardrobeBtn : ThreeStates_Button {
		[SerializeField] TextMesh _textCount;
		float _currentY;
		bool _hided;

		/// <summary>
		/// Subscribes to ProfileManager here and again in Start; the observer adds a listener once.
		/// </summary>
		void Awake() {
			base.Awake();

			ProfileManager.Instance.AddEventListener(OnEventHandler);
        } // end of Awake

		void Start() {
			AddEventListener(OnEventHandler);
            ProfileManager.Instance.AddEventListener(OnEventHandler);

            _currentY = transform.localPosition.y;
		} // end of Start

		protected override void OnEventHandler(object sender, ERespond e) {
			switch(e.Type)
			{
				case "Clicked":
					// Argument 13 means all 13 parts are collected; otherwise 0.
					Main.Notifications.Show(NotificationType.WardrobeInfo, new Pack { Parameters = new object[] { ItemCount() > 12 ? 13 : 0 } }, () => { }, false);
					break;
				case "ProfileLoaded":
					// -1 skips the save branch and the notification, and only refreshes the
					// counter text.
					OnEventHandler(null, new ERespond("WardrobeChange", -1));
					break;
				case "WardrobeChange":
					// Only part IDs 1 to 9 are stored; 0, negatives and 10 or more change nothing.
					if((int)e.Data > 0 && (int)e.Data < 10)
					{
						ProfileManager.Instance.CurrentProfile.WardrobeCollection[(int)e.Data] = true;
						ProfileManager.Instance.CurrentProfile.Ach2_WardrobeTicket++;
						ProfileManager.Instance.SaveProfile();
					} // end of if

                    int itemCount = ItemCount();
					// Pads to two digits, for example 7 gives "07/13".
					_textCount.text = (itemCount < 10 ? "0" : string.Empty) + itemCount.ToString() + "/" + 13;
                    // The first child TextMesh copies the same text.
                    _textCount.transform.GetChild(0).GetComponent<TextMesh>().text =  _textCount.text;

					// Once more than 12 parts are collected, any real part ID turns into 13, the
					// completed notice; -1 passes through and shows nothing.
					int nType = itemCount > 12 && (int)e.Data > 0 ? 13 : (int)e.Data;
					// No notification when the profile's Cheat flag is set.
					if(nType > 0 && !ProfileManager.Instance.CurrentProfile.Cheat)
						Main.Notifications.Show(NotificationType.WardrobeInfo, new Pack { Parameters = new object[] { nType } }, () => { }, false);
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

			iTween.MoveTo(gameObject, iTween.Hash("y", _currentY, "time", 0.4f, "easetype", iTween.EaseType.linear));
			Main.SoundManager.PlaySound(SystemSoundsCollection.GuiElementAppear);
		} // end of Show

		public void Hide(bool noAnimation = false) {
			if(_hided) 
				return;

			GetComponent<Collider2D>().enabled = false;
			_hided = true;

			iTween.MoveTo(gameObject, iTween.Hash("y", -11f, "time", noAnimation ? 0 : 0.25f, "easetype", iTween.EaseType.linear));
		} // end of Hide
 
		/// <summary>
		/// Получить кол-во собранных частей
		/// </summary>
		int ItemCount() {
			int itemCount = 0;
			for(int i = 1; i <= 9; ++i)
			{
				if(ProfileManager.Instance.CurrentProfile.WardrobeCollection[i])
					itemCount++;
			} // end of for
			itemCount += ProfileManager.Instance.CurrentProfile.Ach2_TicketParts;

			return itemCount;
		} // end of ItemCount
	} // end of class
} // end of namespace
