/*
 * Applies a per-scene visibility setup to the shared GUI elements once a level finishes loading.
 * When the LevelLoadingUnwrapDone game-stream event arrives, each public flag decides whether its
 * element is hidden or shown. By default the vegetables, gold and stars are shown and every button
 * and the level progress are hidden.
 */
namespace TavernGame.Scenes.GuiElements {
	using UnityEngine;
	using Tavern.Common.EventSystem.Streams;
	using Tavern.Common.EventSystem;


	class GuiElementsHideManager : MonoBehaviour {
		public bool HideVegetables = false;
		public bool HideGold = false;
		public bool HideStars = false;

		public bool HideShopBtn = true;
		public bool HidePauseBtn = true;
		public bool HideBagBtn = true;
		public bool HideMenuRoomBtn = true;
		public bool HideLevelProgress = true;
		public bool HideWardrobeBtn = true;

		void Awake() {
			// Subscribed in Awake, the earliest hook. OnDestroy removes the listener, so a
			// destroyed manager no longer reacts to later level loads.
			GameStream.AddEventListener(GameStreamEvent.LevelLoadingUnwrapDone, OnGameStream);
		} // end of Awake

		void OnGameStream(BaseEvent e) {
			switch((GameStreamEvent) e.Type)
			{
				case GameStreamEvent.LevelLoadingUnwrapDone:
					WorkBegin();
					break;
			} // end of switch
		} // end of OnGameStream

		void WorkBegin() {
			// Passing false keeps the hide animation. Buttons already in the requested state
			// ignore the call, because their Show and Hide return early.
			if(HideVegetables) Main.GuiElements.HideVegetables(false);
			else Main.GuiElements.ShowVegetables();

			if(HideGold) Main.GuiElements.HideGold(false);
			else Main.GuiElements.ShowGold();

			if(HideStars) Main.GuiElements.HideStars(false);
			else Main.GuiElements.ShowStars();

			if(HideShopBtn) Main.GuiElements.HideShopBtn(false);
			else Main.GuiElements.ShowShopBtn();

			if(HidePauseBtn) Main.GuiElements.HidePauseBtn(false);
			else Main.GuiElements.ShowPauseBtn();

			if(HideBagBtn) Main.GuiElements.HideBagBtn(false);
			else Main.GuiElements.ShowBagBtn();

			if(HideMenuRoomBtn) Main.GuiElements.HideMenuRoomBtn(false);
			else Main.GuiElements.ShowMenuRoomBtn();

			if(HideLevelProgress) Main.GuiElements.HideLevelProgress(false);
			else Main.GuiElements.ShowLevelProgress();

		    if (HideWardrobeBtn) Main.GuiElements.HideWardrobeBtn(false);
		    else Main.GuiElements.ShowWardrobeBtn();
        } // end of WorkBegin

        void OnDestroy() {
			GameStream.RemoveEventListener(GameStreamEvent.LevelLoadingUnwrapDone, OnGameStream);
		} // end of OnDestroy
	} // end of class
} // end of namespace
