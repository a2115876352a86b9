/*
 * Runs the in-game pause menu with four buttons: continue, help, options and main menu. Initialize
 * reads the animate flag from the pack, sorts the loaded scene by name into map, room or shop
 * flags, and sets localized button titles. Launch shows the window, freezes scaled time and
 * subscribes the buttons, either once the scale-in tween ends or at once. A click restores time,
 * unsubscribes all four buttons and then acts by sender: closing, opening a scene-specific help
 * window, opening the options window, or loading another scene.
 */
using System;
using eSavca.Observer;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using UnityEngine;
using Tavern.Common.Notifications;
using Tavern.Core.Localizator;

namespace TavernGame.Notifications.NotificationTypes
{
	public class MenuLinks : _ANotification
	{
		[SerializeField]
		ThreeStates_Button _btnContinue;
		[SerializeField]
		ThreeStates_Button _btnHelp;
		[SerializeField]
		ThreeStates_Button _btnOptions;
		[SerializeField]
		ThreeStates_Button _btnMainMenu;

		/// <summary>
		/// Stored by Initialize and returned unchanged through OnCloseAction.
		/// </summary>
		Action _callOnOk;
		Action _inDeveloping = delegate {

			Main.Notifications.Show(NotificationType.InDevelopingWindow, new Pack(), delegate {}, false);
		};
		bool _mapLevel;
		bool _roomLevel;
		bool _shopLevel;
		bool _animatedAppear = true;

		public override void Initialize(Pack dataPack, Action callOnOk) {

			_callOnOk = callOnOk;
			// The caller must put a boxed bool first in the pack, otherwise the cast throws; false
			// skips both tweens and subscribes the buttons at once.
			_animatedAppear = (bool)dataPack.Parameters[0];

			// These five scenes count as map scenes only while the profile's BonusMiniGameTrigger
			// is set; in "Farm" with the trigger off, _mapLevel stays false and the main menu
			// button loads "Map".
			var itDailyRewardLevels = Tavern.Core.Profiler.ProfileManager.Instance.CurrentProfile.BonusMiniGameTrigger && (Application.loadedLevelName=="Farm" || Application.loadedLevelName=="Paddock" || Application.loadedLevelName=="Klondike" || Application.loadedLevelName=="Kitchen" || Application.loadedLevelName=="Dragons");

			// The scene names differ, so at most one of the three flags is true; _mapLevel also
			// picks the main menu title, the help window and the target scene.
			_mapLevel = Application.loadedLevelName=="Map" || Application.loadedLevelName=="Carnival" || itDailyRewardLevels;
			_roomLevel = Application.loadedLevelName=="Room";
			_shopLevel = Application.loadedLevelName=="Shop";

			_btnContinue.SetTitle = LocalizatorManager.Instance.GetString(32);
			_btnHelp.SetTitle = LocalizatorManager.Instance.GetString(33);
			_btnOptions.SetTitle = LocalizatorManager.Instance.GetString(34);
			// The title id follows the same flag that later picks the scene in LoadScene, so the
			// label matches where the button goes.
			_btnMainMenu.SetTitle = LocalizatorManager.Instance.GetString(_mapLevel ? 35 : 99);

			this.gameObject.SetActive(false);
		}

		public override void Launch() {

			base.Launch();

			this.gameObject.SetActive(true);

			// Pauses scaled time while the menu is open; both tweens pass ignoretimescale so they
			// still play, and a click sets it back to 1.
			Time.timeScale = 0f;

            // In the animated path the buttons get listeners only in the scale tween's oncomplete,
            // so clicks during the 0.5 s scale-in are ignored.
            if (_animatedAppear)
            {
                transform.localScale = Vector3.zero;
                iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack, "ignoretimescale", true, "oncomplete", 
                    (System.Action<System.Object>) delegate(object xxx) {

                        _btnContinue.AddEventListener(OnEventHandler);
				        _btnHelp.AddEventListener(OnEventHandler);
				        _btnOptions.AddEventListener(OnEventHandler);
                        _btnMainMenu.AddEventListener(OnEventHandler);
                    }));

		        // The window starts at the mouse position in world space with z zeroed, then
		        // slides to its local origin over 0.4 s.
		        var pos = UnityEngine.Camera.main.ScreenToWorldPoint(Input.mousePosition);
		        pos.z = 0;
		        transform.position = pos;

		        iTween.MoveTo(gameObject, iTween.Hash(	"position", Vector3.zero,
				                                    "time", 0.4f,
				                                    "easetype", iTween.EaseType.easeOutSine,
                                                    "islocal", true,
                                                    "ignoretimescale", true));
            }
            else
            {
                _btnContinue.AddEventListener(OnEventHandler);
				_btnHelp.AddEventListener(OnEventHandler);
				_btnOptions.AddEventListener(OnEventHandler);
                _btnMainMenu.AddEventListener(OnEventHandler);
            }
		}

		public override System.Action OnCloseAction {

			get {

				return _callOnOk;
			}
		}

		protected override void OnEventHandler(object sender, ERespond e) {

			switch (e.Type) {
				case "Clicked":

					// Time is resumed for every button before branching, so any scene load or
					// follow-up window starts unpaused unless it pauses again itself.
					Time.timeScale = 1f;

					// All four listeners are removed on the first click, so a second click can't
					// start another action while the menu closes.
					_btnContinue.RemoveEventListener(OnEventHandler);
					_btnHelp.RemoveEventListener(OnEventHandler);
					_btnOptions.RemoveEventListener(OnEventHandler);
                    _btnMainMenu.RemoveEventListener(OnEventHandler);

				if (sender==_btnContinue) {

					DispatchEvent(new ERespond("OnCancel"));

				}else if (sender==_btnHelp) {

					if (_mapLevel) {

						Main.Notifications.Show(NotificationType.InfoHelpMap, new Pack(), delegate {}, true);

					}else if (_roomLevel) {

						Main.Notifications.Show(NotificationType.InfoHelpLevels, new Pack(), delegate {}, true);

					}else if (_shopLevel) {

						Main.Notifications.Show(NotificationType.InfoHelpShop, new Pack(), delegate {}, true);

					}else{

						// In scenes matching none of the three flags, help is requested through
						// the game stream instead of a notification window.
						Tavern.Common.EventSystem.Streams.GameStream.DispatchEvent(Tavern.Common.EventSystem.Streams.GameStreamEvent.ShowInfoHelp);
					}

					DispatchEvent(new ERespond("OnCancel"));

				}else if (sender==_btnOptions) {

                    Main.Notifications.Show(NotificationType.OptionsWindow, new Pack(), delegate {}, true);

                    DispatchEvent(new ERespond("OnCancel"));

				}else if (sender==_btnMainMenu) {

					DispatchEvent(new ERespond("OnCancel"));

					// Map-type scenes lead to "MainMenu" and every other scene leads back to
					// "Map".
					Main.ScenesManager.LoadScene(_mapLevel ? "MainMenu" : "Map");
				}
					break;
			}
		}
	}
}
