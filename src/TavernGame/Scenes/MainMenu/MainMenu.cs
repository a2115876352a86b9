/*
 * Sets up the main menu in Awake. Each MenuButton3D gets a click action and a label, given either
 * as a localization id or as ready text. Play loads Map directly, or the first time for a profile
 * goes to the intro video and then Map. Awake also removes the bonus button or the collectors
 * label depending on the game type. It subscribes to two GameStream events: after level loading it
 * asks for a new profile when none exist, and after a profile is created it refreshes the profile
 * labels and the bonus locker. OnDestroy removes both listeners.
 */
using eSavca.Observer;
using Tavern;
using Tavern.Collections;
using Tavern.Common.Notifications;
using Tavern.Common.Unity.Threading;
using Tavern.Common.Unity.Utils;
using Tavern.Core.Localizator;
using Tavern.Core.Profiler;
using Tavern.Core.Resources;
using TavernGame.Notifications;
using UnityEngine;
using Tavern.Common.EventSystem.Streams;
using Tavern.Common.EventSystem;
using TavernGame.src.Scenes.MainMenu;

namespace TavernGame.Scenes.MainMenu
{
#region " Comments "

    //Создаются кнопки и их функции для глванного меню

#endregion

    internal class MainMenu : MonoBehaviour
    {
        #region " Variables "

        /// <summary>
        /// Both profile buttons share this action, which opens the profile selection window with no
        /// parameters and a no-op callback.
        /// </summary>
        private System.Action _profileBtnAction = () =>
        {
            Main.Notifications.Show(NotificationType.Notification_SelectProfile, new Pack { Parameters = new object[] { } }, () => { });
        };

        private System.Action _notReadyAction = () =>
        {
            Main.Notifications.Show(NotificationType.NotificationNotReady, new Pack { Parameters = new object[] { } }, () => { });
        };

        [SerializeField]
        private MenuButton3D _playBtn;
        [SerializeField]
        private MenuButton3D _optionsBtn;
        [SerializeField]
        private MenuButton3D _achBtn;
        [SerializeField]
        private MenuButton3D _developersBtn;
        [SerializeField]
        private MenuButton3D _exitBtn;
        [SerializeField]
        private MenuButton3D _profileBtn;
        [SerializeField]
        private MenuButton3D _profileTextBtn;
        [SerializeField]
        private GameObject _collectorsLabel;

        [SerializeField]
        private GameObject _bonusButton;

        #endregion

        #region " Unity Events "

        private void Awake()
        {
            // CurrentProfile can be null when no profile exists yet, so the reset is guarded.
            if (ProfileManager.Instance.CurrentProfile != null)
            {
                ProfileManager.Instance.CurrentProfile.BonusMiniGameTrigger = false;
            }
            // The two checks combine as follows: Standard drops the bonus button, Trial keeps the
            // bonus button but drops the label, and Collectors keeps both.
            if (GlobalParameters.gameType.Equals(GameType.Standard))
            {
                Destroy(_bonusButton);
            }
            if (!GlobalParameters.gameType.Equals(GameType.Collectors))
            {
                Destroy(_collectorsLabel);
            }

            #region " Events "

            _playBtn.Init_AButton3D(() =>
            {
                // The flag is cleared before the scene change, so the intro plays once per
                // profile.
                if (ProfileManager.Instance.CurrentProfile.PlayVideoIntro) {
                    ProfileManager.Instance.CurrentProfile.PlayVideoIntro = false;

                    // This is a positional array of video path, music, completion action, flag and
                    // video type; whatever reads VideoSceneParams depends on this order.
                    GlobalParameters.Instance.VideoSceneParams = new object[] {
                        "Video/Intro",
                        MusicCollection.MovieIntro,
                        new System.Action(() => {
                            Main.ScenesManager.LoadScene("Map");
                            // The delayed increment runs on UnityThread's MainMono rather than on
                            // this menu, which is no longer loaded when the video finishes.
                            UnityThread.GetInstance.MainMono.StartCoroutine(Utils.SecondsMethod(2, new System.Action (() => {
                                ProfileManager.Instance.CurrentProfile.Ach2_TicketParts++;
                            })));
                        }),
                        true,
                        VideoType.Intro
                    };

                    Main.ScenesManager.LoadScene("VideoPlayer");
                }
                else {
                    Main.ScenesManager.LoadScene("Map");
                }
            }, 22);

            _optionsBtn.Init_AButton3D(() =>
            {
                Main.Notifications.Show(NotificationType.OptionsWindow, default(Pack), () => { }, true);
            }, 28);

            _achBtn.Init_AButton3D(() =>
            {
                Main.ScenesManager.LoadScene("Ach");
            }, 29);

            _developersBtn.Init_AButton3D(() =>
            {
                Main.ScenesManager.LoadScene("Titres");
            }, 30);

            _exitBtn.Init_AButton3D(() =>
            {
                Application.Quit();
            }, 31);

            // With no stored player names, the label is string 24 followed by string 25; otherwise
            // it is string 24 followed by CurrentPlayerName.
            string result = LocalizatorManager.Instance.GetString(24) +
                            (ProfileManager.Instance.GameConfig.PlayersName.Count == 0
                                ? LocalizatorManager.Instance.GetString(25)
                                : ProfileManager.Instance.GameConfig.CurrentPlayerName);
            _profileBtn.Init_AButton3D(_profileBtnAction, result);
            _profileTextBtn.Init_AButton3D(_profileBtnAction, LocalizatorManager.Instance.GetString(292));

            // These listeners must be removed in OnDestroy, or GameStream keeps calling a handler
            // on a destroyed menu.
            GameStream.AddEventListener(GameStreamEvent.LevelLoadingUnwrapDone,OnStreamEvent);
            GameStream.AddEventListener(GameStreamEvent.Notification_CreateProfileDone, OnStreamEvent);


            #endregion
            
            // The flag is a one-shot: it is cleared before the message is shown, so the message
            // appears once.
            if (GlobalParameters.Instance.curruptedShowMessageFlag) {
                GlobalParameters.Instance.curruptedShowMessageFlag = false;
                ShowCorruptedSaveMessage();
            }
        }

        private void OnStreamEvent(BaseEvent e)
        {
            // The event carries its type as a value that is cast back to GameStreamEvent for the
            // switch.
            GameStreamEvent type = (GameStreamEvent)e.Type;
            switch (type)
            {
                case GameStreamEvent.Notification_CreateProfileDone:
                        // A profile has just been created, so the name is used without the
                        // empty-list fallback from Awake.
                        _profileBtn.Init_AButton3D(_profileBtnAction, LocalizatorManager.Instance.GetString(24) + ProfileManager.Instance.GameConfig.CurrentPlayerName);
                        _profileTextBtn.Init_AButton3D(_profileBtnAction, LocalizatorManager.Instance.GetString(292));
                        // The new profile's InfoBonus value decides whether the bonus locker stays
                        // visible.
                        _bonusButton.GetComponent<BonusButton>().LockerShow();
                    break;
                case GameStreamEvent.LevelLoadingUnwrapDone:
                    if (ProfileManager.Instance.UsersCount == 0)
                    {
                        // Its callback dispatches Notification_CreateProfileDone, which comes back
                        // into the other case of this handler.
                        Main.Notifications.Show(NotificationType.Notification_CreateProfile, new Pack { Parameters = new object[] { false } },
                            () => { GameStream.DispatchEvent(GameStreamEvent.Notification_CreateProfileDone, null); });
                    }
                    break;
            }
        }

        private void OnDestroy()
        {
            GameStream.RemoveEventListener(GameStreamEvent.LevelLoadingUnwrapDone, OnStreamEvent);
            GameStream.RemoveEventListener(GameStreamEvent.Notification_CreateProfileDone, OnStreamEvent);
        }

        #endregion

        //показываем окно с ошибкой, что посхранение было повреждено
        private void ShowCorruptedSaveMessage() {
            // Uses the NotificationNotPermittedInTrial window to show localized string 367 as its
            // only parameter.
            Main.Notifications.Show(NotificationType.NotificationNotPermittedInTrial, new Pack {Parameters = new object[] { LocalizatorManager.Instance.GetString(367), } }, () => { });
        }
	}
}
