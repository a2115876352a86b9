/*
 * Bonus-content button built on ThreeStates_Button. Start sets the locker and the title,
 * subscribes to clicks, and opens the bonus after 0.5 s when a profile exists with
 * CarnivalTabTrigger set. Show picks one of three windows: a trial message, a not-unlocked message
 * when InfoBonus is false, or the BonusContent window. MainMenu calls LockerShow again after a
 * profile is created.
 */
using UnityEngine;
using Tavern.Common.Notifications;
using Tavern.Core.Profiler;
using Tavern.Core.Localizator;
using Tavern.Core.Resources;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using eSavca.Observer;
using System;

namespace TavernGame.src.Scenes.MainMenu
{
    internal class BonusButton : ThreeStates_Button
    {
        [SerializeField]
        private GameObject _locker;

        // Use this for initialization
        private void Start()
        {
            LockerShow();
            SetTitle = LocalizatorManager.Instance.GetString(327);
            AddEventListener(OnEventHandler);
            if (ProfileManager.Instance.UsersCount > 0)
            {
                if (ProfileManager.Instance.CurrentProfile.CarnivalTabTrigger)
                {
                    // Invoke finds the method by its name, so renaming Show would silently stop
                    // this delayed call.
                    Invoke("Show", 0.5f);
                }
            }
        }

        public void LockerShow()
        {
            // The locker is hidden only in the Collectors game type with InfoBonus set; in
            // Standard or Trial it stays visible even when InfoBonus is true.
            if (GlobalParameters.gameType.Equals(GameType.Collectors)
                && ProfileManager.Instance.CurrentProfile != null
                && ProfileManager.Instance.CurrentProfile.InfoBonus)
            {
                _locker.SetActive(false);
            }
            else
            {
                _locker.SetActive(true);
            }
        }

        protected override void OnEventHandler(object sender, ERespond e)
        {
            switch (e.Type)
            {
                case "Clicked":
                    // The same CarnivalTabTrigger that makes Start open the bonus automatically
                    // blocks manual clicks here.
                    if (ProfileManager.Instance.CurrentProfile != null
                        && !ProfileManager.Instance.CurrentProfile.CarnivalTabTrigger)
                    {
                        Show();
                    }
                    break;
            }
        }

        private void Show()
        {
            // Trial gets message 150 whatever the profile state; otherwise InfoBonus decides
            // between message 151 and the bonus content window.
            if (GlobalParameters.gameType.Equals(GameType.Trial))
            {
                Main.Notifications.Show(NotificationType.NotificationNotPermittedInTrial, new Pack { Parameters = new object[] { LocalizatorManager.Instance.GetString(150) } }, () => { });
            }
            else
            {
                 if (!ProfileManager.Instance.CurrentProfile.InfoBonus)
                 {
                     Main.Notifications.Show(NotificationType.NotificationNotPermittedInTrial, new Pack { Parameters = new object[] { LocalizatorManager.Instance.GetString(151) } }, () => { });    
                 }
                 else {
                     Main.Notifications.Show(NotificationType.BonusContent, default(Pack), () => { });
                 }
            }
        }
    }
}
