namespace TavernGame.Scenes.GuiElements {
	using eSavca.Observer;
	using UnityEngine;
	using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
	using Tavern.Common.EventSystem.Streams;
	using Tavern.Common.EventSystem;
    using TavernGame.src.Scenes.GuiElements.Buttons;

    class GuiElements : MonoBehaviour {
		[SerializeField] ResourcePanel.VegetablesView _vegetables;
		[SerializeField] ResourcePanel.StarView _stars;
		[SerializeField] ResourcePanel.GoldView _golds;

		[SerializeField] Buttons.ShopBtn _shopBtn;
		[SerializeField] Buttons.PauseBtn _pauseBtn;
		[SerializeField] Buttons.BagBtn _bagBtn;
		[SerializeField] Buttons.MenuRoomBtn _menuRoomBtn;
		[SerializeField] LevelProgressBar.LevelProgress _levelProgress;
		[SerializeField] WardrobeBtn _wardrobeBtn;

		/// <summary>
		/// Public so a notification can turn off the Escape shortcut to pause while it is open.
		/// </summary>
		public bool _escapeEnable = true;
		
		/* ВЕГЕТАБЛСЫ */
		public void ShowVegetables() {
			_vegetables.Show();
		} // end of ShowVegetables
		
		public void HideVegetables(bool noAnimation = false) {
			_vegetables.Hide(noAnimation);
		} // end of HideVegetables

		/* ЗОЛОТО */
		public void ShowGold() {
			_golds.Show();
		} // end of ShowGold
		
		public void HideGold(bool noAnimation = false) {
			_golds.Hide(noAnimation);
		} // end of HideGold

		/* ЗВЕЗДЫ */
		public void ShowStars() {
			_stars.Show();
		} // end of ShowStars

		public void HideStars(bool noAnimation = false) {
			_stars.Hide(noAnimation);
		} // end of HideStars

		/* КНОПКА В МАГАЗИН */
		public void ShowShopBtn() {
			_shopBtn.Show();
		} // end of ShowShopBtn

		public void HideShopBtn(bool noAnimation = false) {
			_shopBtn.Hide(noAnimation);
		} // end of HideShopBtn

		/* КНОПКА ПАУЗЫ */
		public void ShowPauseBtn() {
			_pauseBtn.Show();
		} // end of ShowPauseBtn

		public void HidePauseBtn(bool noAnimation = false) {
			_pauseBtn.Hide(noAnimation);
		} // end of HidePauseBtn

		/* КНОПКА СУМКИ */
		public void ShowBagBtn() {
			_bagBtn.Show();
		} // end of ShowBagBtn

		public void HideBagBtn(bool noAnimation = false) {
			_bagBtn.Hide(noAnimation);
		} // end of HideBagBtn

		/* КНОПКА ВЫХОДА ИЗ МГ */
		public void ShowMenuRoomBtn() {
			_menuRoomBtn.Show();
		} // end of ShowMenuRoomBtn

		public void HideMenuRoomBtn(bool noAnimation = false) {
			_menuRoomBtn.Hide(noAnimation);
		} // end of HideMenuRoomBtn

        /* ШКАЛА ПРОГРЕССА УРОВНЯ */
        public void ShowLevelProgress() {
            _levelProgress.Show();
        } // end of ShowLevelProgress

        public void HideLevelProgress(bool noAnimation = false) {
            _levelProgress.Hide(noAnimation);
        } // end of HideLevelProgress
		public LevelProgressBar.LevelProgress GetLevelProgressBar {
			get { return _levelProgress; }
		} // end of GetLevelProgressBar

	    /* Кнопка гардероба */

	    public void ShowWardrobeBtn() {
	        _wardrobeBtn.Show();
	    }

	    public void HideWardrobeBtn(bool noAnimation = false) {
            _wardrobeBtn.Hide(noAnimation);
	    }

	    /* СЕРВИСНЫЕ ИНСТРУМЕНТЫ*/
		void Awake() {
			// Lays out at once in Awake, before any resize event arrives.
			RepositionElements(Screen.width, Screen.height);
		} // end of Awake

		void Start() {
			GameStream.AddEventListener(GameStreamEvent.OnScreenResize, OnStreamEvent);
		} // end of Start

		void Update() {
			// если мы в игре и не открыто уведомление
			if(Input.GetKeyDown(KeyCode.Escape) && _escapeEnable)
				_pauseBtn.OnMouseButtonClick();
		} // end of Update

		void OnDestroy() {
			GameStream.RemoveEventListener(GameStreamEvent.OnScreenResize, OnStreamEvent);
		} // end of OnDestroy

		/// <summary>
		/// При масштабировании экрана разместить элементы по окну
		/// </summary>
		/// <param name="screenW">Ширина</param>
		/// <param name="screenH">Высота</param>
		void RepositionElements(int screenW, int screenH) {
			// Elements
			_vegetables.transform.localPosition = new Vector3(0, 7.25f, 0);

			// Right part
			float right = screenW * 1f / screenH * 8f;

			// Stops any tween first so a move already running cannot pull the element back to its
			// old position.
			iTween.Stop(_golds.gameObject);
			// Hidden elements keep their off-screen y; otherwise a resize would bring them back
			// into view.
			_golds.transform.localPosition = new Vector3(right - 2f, _golds.Hided ? 9 : 7.25f, 0);

			// Left - top part
			iTween.Stop(_stars.gameObject);
			_stars.transform.localPosition = new Vector3(-right + 2f, _stars.Hided ? 9 : 7.25f, 0);

			// Right - bottom part
			iTween.Stop(_shopBtn.gameObject); // При изменении размеров окна могут быть проблемы с _currentY
			// These y values must match each button's Hide target and starting height.
			_shopBtn.transform.localPosition = new Vector3(right - 1.79f, _shopBtn.Hided ? -10 : -6.38f, 0);

			// Left - terminal part
			iTween.Stop(_pauseBtn.gameObject); // При изменении размеров окна могут быть проблемы с _currentY
			_pauseBtn.transform.localPosition = new Vector3(-right + 1.326f, _pauseBtn.Hided ? 10 : 6.8f, 0);
			
			iTween.Stop(_bagBtn.gameObject); // При изменении размеров окна могут быть проблемы с _currentY
			_bagBtn.transform.localPosition = new Vector3(-right + 2f, _bagBtn.Hided ? 9 : 6.79f, 0);

			iTween.Stop(_menuRoomBtn.gameObject); // При изменении размеров окна могут быть проблемы с _currentY
			_menuRoomBtn.transform.localPosition = new Vector3(-right + 1.15f, _menuRoomBtn.Hided ? 10 : 6.83f, 0);

			iTween.Stop(_wardrobeBtn.gameObject);
			// -11 matches the y used by WardrobeBtn.Hide.
			_wardrobeBtn.transform.localPosition = new Vector3(-right + 1.42f, _wardrobeBtn.Hided ? -11 : -6.4f, 0);
		} // end of RepositionElements

		void OnStreamEvent(BaseEvent e) {
			switch((GameStreamEvent)e.Type)
			{
				case GameStreamEvent.OnScreenResize:
					RepositionElements(Screen.width, Screen.height);
					break;
			} // end of switch
		} // end of OnStreamEvent
	} // end of class
} // end of namespace
