/*
 * Shows game popup windows one at a time from a first-in-first-out queue, dimming the scene behind
 * the front window and pausing raycast input while any window is up. Show builds the window for a
 * NotificationType, mostly by instantiating a Resources prefab whose path comes from
 * NotificationCollection.NotificationsDic. It then initializes the window with the data pack and
 * close callback, appends it to _notificationsPool and calls LaunchNextNotification. Only index 0
 * is launched and listened to. OnEventHandler reacts to its OnOk or OnCancel by destroying it,
 * removing it from the front and launching the next one; once the list is empty,
 * LaunchNextNotification dispatches ResumeRayCase.
 */
using System;
using System.Collections.Generic;
using eSavca.Observer;
using TavernGame.Notifications.NotificationTypes;
using TavernGame.Notifications.NotificationTypes.Collections.AllCollectionsWindow;
using TavernGame.Notifications.NotificationTypes.Collections;
using TavernGame.Notifications.NotificationTypes.InfoHelp;
using TavernGame.Notifications.NotificationTypes.Info;
using TavernGame.Notifications.NotificationTypes.Options;
using TavernGame.Notifications.NotificationTypes.Profiler;
using TavernGame.Notifications.NotificationTypes.Tutorial;
using UnityEngine;
using Tavern.Common.Notifications;
using Tavern.Common.Unity.Utils;
using Tavern.Core.Localizator;
using Tavern.Core.Resources;
using Tavern.Common.EventSystem.Streams;

using Tavern.Collections;
using TavernGame.Notifications.NotificationTypes.LevelEnterCost;
using TavernGame.src.Notifications.NotificationTypes;
using TavernGame.src.Notifications.NotificationTypes.Wardrobe;

namespace TavernGame.Notifications
{
    /// <summary>
    /// _notificationsPool is created in Start, so Show, CurrentWindowType and isActiveNotification
    /// rely on Start having run first.
    /// </summary>
    internal class NotificationManager : MonoBehaviour
    {
        /// <summary>
        /// Fade-in duration in seconds for the dark overlay. It is passed to iTween with
        /// ignoretimescale, so the fade plays even when the game's time scale is zero.
        /// </summary>
        private const float TimeAppear = 0.25f;

        /// <summary>
        /// Dimming sprite shared by every queued window. It is shown when a window launches and
        /// hidden when one closes or enters tutorial arrow mode.
        /// </summary>
        [SerializeField] private SpriteRenderer _darkBG;

        /// <summary>
        /// Queue of waiting and showing windows: index 0 is the one on screen, and later entries
        /// wait until OnEventHandler removes it. Windows are destroyed on close rather than reused.
        /// </summary>
        private List<_ANotification> _notificationsPool;

        /// <summary>
        /// True while any window is queued, including ones still waiting behind the front window,
        /// not only while one is visible.
        /// </summary>
        public bool isActiveNotification { get { return _notificationsPool.Count > 0; } }

        private void Start ()
        {
            // White at half alpha. ShowDarkBg copies this color and keeps its RGB while it
            // animates alpha from 0 to 0.5.
            _darkBG.color = new Color(1f, 1f, 1f, 0.5f);
            _darkBG.gameObject.SetActive(false);
            _notificationsPool = new List<_ANotification>();
        }

        /// <summary>
        /// With singleWindow set, a duplicate is dropped: if the front window has the same runtime
        /// type, the new instance is destroyed and nothing else happens. onCloseAction runs only
        /// when the window reports OnOk.
        /// </summary>
        public void Show(NotificationType type, Pack dataPack, Action onCloseAction, bool singleWindow = false)
        {
            _ANotification notification = null;
            // Each case loads the prefab at the path mapped to type and instantiates it, and the
            // cast checks the concrete window class. A type with no case leaves notification null.
            switch(type)
            {
                case NotificationType.LevelVegetablesCost:
                    notification = (NotificationTypes.LevelEnterCost.LevelCost)Instantiate(Resources.Load(NotificationCollection.NotificationsDic[type], typeof(NotificationTypes.LevelEnterCost.LevelCost)));
                    break;
                case NotificationType.LevelEnd:
                    notification = (NotificationTypes.EndLevel)Instantiate(Resources.Load(NotificationCollection.NotificationsDic[type], typeof(NotificationTypes.EndLevel)));
                    break;
                case NotificationType.OnCollectionPiece:
                    notification = (NotificationTypes.Collections.GettingCollectionItem)Instantiate(Resources.Load(NotificationCollection.NotificationsDic[type], typeof(NotificationTypes.Collections.GettingCollectionItem)));
                    break;
                case NotificationType.MGCost:
                    notification = (NotificationTypes.MGCost)Instantiate(Resources.Load(NotificationCollection.NotificationsDic[type], typeof(NotificationTypes.MGCost)));
                    break;
                case NotificationType.MGCostStars:
                    notification = (NotificationTypes.MGCostStars)Instantiate(Resources.Load(NotificationCollection.NotificationsDic[type], typeof(NotificationTypes.MGCostStars)));
                    break;
                case NotificationType.MGEnd:
                    notification = (NotificationTypes.MGEnd)Instantiate(Resources.Load(NotificationCollection.NotificationsDic[type], typeof(NotificationTypes.MGEnd)));
                    break;
                case NotificationType.MGEndVegetables:
                    notification = (NotificationTypes.MGEndVegetables)Instantiate(Resources.Load(NotificationCollection.NotificationsDic[type], typeof(NotificationTypes.MGEndVegetables)));
                    break;
                case NotificationType.ProfileWindow:
                    notification = (ProfilerWindow)Instantiate(Resources.Load(NotificationCollection.NotificationsDic[type], typeof(ProfilerWindow)));
                    break;
                case NotificationType.ProfileCreateWindow:
                    notification = (CreateWindow)Instantiate(Resources.Load(NotificationCollection.NotificationsDic[type], typeof(CreateWindow)));
                    break;
                case NotificationType.ProfileDeleteWindow:
                    notification = (DeleteWindow)Instantiate(Resources.Load(NotificationCollection.NotificationsDic[type], typeof(DeleteWindow)));
                    break;
                case NotificationType.InDevelopingWindow:
                    notification = (InDeveloping)Instantiate(Resources.Load(NotificationCollection.NotificationsDic[type], typeof(InDeveloping)));
                    break;
                case NotificationType.MenuLinks:
                    notification = (NotificationTypes.MenuLinks)Instantiate(Resources.Load(NotificationCollection.NotificationsDic[type], typeof(NotificationTypes.MenuLinks)));
                    break;
                case NotificationType.ExitWindow:
                    notification = (NotificationTypes.ExitWindow)Instantiate(Resources.Load(NotificationCollection.NotificationsDic[type], typeof(NotificationTypes.ExitWindow)));
                    break;
                case NotificationType.OptionsWindow:
                    notification = (OptionsWindow)Instantiate(Resources.Load(NotificationCollection.NotificationsDic[type], typeof(OptionsWindow)));
                    break;
                case NotificationType.AlertWindow:
                    notification = (AlertWindow)Instantiate(Resources.Load(NotificationCollection.NotificationsDic[type], typeof(AlertWindow)));
                    break;
                case NotificationType.LevelReqCollections:
                    notification = (NotificationTypes.LevelEnterCost.LevelReqCollections)Instantiate(Resources.Load(NotificationCollection.NotificationsDic[type], typeof(NotificationTypes.LevelEnterCost.LevelReqCollections)));
                    break;
                case NotificationType.ShowAllCollections:
                    notification = (AllCollections)Instantiate(Resources.Load(NotificationCollection.NotificationsDic[type], typeof(AllCollections)));
                    break;
                case NotificationType.TutorialInitWindow:
                    notification = (IntroTutorialWindow)Instantiate(Resources.Load(NotificationCollection.NotificationsDic[type], typeof(IntroTutorialWindow)));
                    break;
                case NotificationType.TutorialStandardWindow:
                    notification = (TutorialStandardWindow)Instantiate(Resources.Load(NotificationCollection.NotificationsDic[type], typeof(TutorialStandardWindow)));
                    break;
                case NotificationType.TutorialNonStandardWindow:
                    notification = (TutorialNonStandardWindow)Instantiate(Resources.Load(NotificationCollection.NotificationsDic[type], typeof(TutorialNonStandardWindow)));
                    break;
                case NotificationType.InfoPeasant:
                    notification = (InfoPeasant)Instantiate(Resources.Load(NotificationCollection.NotificationsDic[type], typeof(InfoPeasant)));
                    break;
                case NotificationType.InfoKid:
                    notification = (InfoKid)Instantiate(Resources.Load(NotificationCollection.NotificationsDic[type], typeof(InfoKid)));
                    break;
                case NotificationType.InfoKnight:
                    notification = (InfoKnight)Instantiate(Resources.Load(NotificationCollection.NotificationsDic[type], typeof(InfoKnight)));
                    break;
                case NotificationType.InfoElite:
                    notification = (InfoElite)Instantiate(Resources.Load(NotificationCollection.NotificationsDic[type], typeof(InfoElite)));
                    break;
                case NotificationType.InfoBoss1:
                    notification = (InfoBoss1)Instantiate(Resources.Load(NotificationCollection.NotificationsDic[type], typeof(InfoBoss1)));
                    break;
                case NotificationType.InfoBoss2:
                    notification = (InfoBoss2)Instantiate(Resources.Load(NotificationCollection.NotificationsDic[type], typeof(InfoBoss2)));
                    break;
                case NotificationType.InfoBoss3:
                    notification = (InfoBoss3)Instantiate(Resources.Load(NotificationCollection.NotificationsDic[type], typeof(InfoBoss3)));
                    break;
                case NotificationType.InfoBench:
                    notification = (InfoBench)Instantiate(Resources.Load(NotificationCollection.NotificationsDic[type], typeof(InfoBench)));
                    break;
                case NotificationType.InfoMusician:
                    notification = (InfoMusician)Instantiate(Resources.Load(NotificationCollection.NotificationsDic[type], typeof(InfoMusician)));
                    break;
                case NotificationType.InfoChest:
                    notification = (InfoChest)Instantiate(Resources.Load(NotificationCollection.NotificationsDic[type], typeof(InfoChest)));
                    break;
                case NotificationType.InfoCollection:
                    notification = (InfoCollection)Instantiate(Resources.Load(NotificationCollection.NotificationsDic[type], typeof(InfoCollection)));
                    break;
                case NotificationType.InfoRoyalParty:
                    notification = (InfoRoyalParty)Instantiate(Resources.Load(NotificationCollection.NotificationsDic[type], typeof(InfoRoyalParty)));
                    break;
                case NotificationType.InfoHelpLevels:
                    notification = (HelpLevel)Instantiate(Resources.Load(NotificationCollection.NotificationsDic[type], typeof(HelpLevel)));
                    break;
                case NotificationType.InfoHelpMap:
                    notification = (HelpMap)Instantiate(Resources.Load(NotificationCollection.NotificationsDic[type], typeof(HelpMap)));
                    break;
                case NotificationType.InfoHelpShop:
                    notification = (HelpShop)Instantiate(Resources.Load(NotificationCollection.NotificationsDic[type], typeof(HelpShop)));
                    break;
                case NotificationType.InfoHelpMinigames:
                    notification = (InfoHelpMinigames)Instantiate(Resources.Load(NotificationCollection.NotificationsDic[type], typeof(InfoHelpMinigames)));
                    break;
                case NotificationType.Wardrobe:
                    notification = (WardrobeWindow) Instantiate(Resources.Load(NotificationCollection.NotificationsDic[type], typeof(WardrobeWindow)));
                    break;
                case NotificationType.BonusContent:
                    // The bonus window comes from a prefab held by NotificationPreload instead of
                    // Resources.Load, so it does not go through NotificationsDic.
                    notification = Instantiate(NotificationPreload.Instance()._bonusWindow);
                    break;
                case NotificationType.CarnivalEnd:
                    notification = (EndCarnival)Instantiate(Resources.Load(NotificationCollection.NotificationsDic[type], typeof(EndCarnival)));
                    break;
                case NotificationType.InfoMess:
                    notification = (InfoMess)Instantiate(Resources.Load(NotificationCollection.NotificationsDic[type], typeof(InfoMess)));
                    break;
            }

            // Only the front window is compared, so a window of the same type further back in the
            // queue does not block a new one.
            if (singleWindow && _notificationsPool.Count > 0 && _notificationsPool[0].GetType() == notification.GetType())
            {
                Destroy(notification.gameObject);
                return;
            }

            if (notification != null)
            {
                // Each window starts at world origin before Initialize. The shown windows' Launch
                // later moves them from the cursor back to local zero.
                notification.transform.position = Vector3.zero;
                notification.Initialize(dataPack, onCloseAction);
                // Appending rather than inserting keeps arrival order, so a window shown while
                // another is open waits its turn.
                _notificationsPool.Add(notification);
            }

            // This is called even when nothing was added. It launches only when the front window
            // is not yet active, and dispatches the resume event when the queue is empty.
            LaunchNextNotification();
        }

        /// <summary>
        /// Returns null when nothing is queued. Otherwise it returns the runtime class of the front
        /// window, for example typeof(AlertWindow) while an alert is showing.
        /// </summary>
        public Type CurrentWindowType()
        {
            return _notificationsPool.Count > 0 ? _notificationsPool[0].GetType() : null;
        }

        private void LaunchNextNotification()
        {
            if (_notificationsPool.Count > 0)
            {
                // The isActive flag stops a later Show from relaunching the front window or adding
                // this listener to it twice.
                if (_notificationsPool[0].isActive) return;
                _notificationsPool[0].isActive = true;
                // Raycasts are paused for each launched window and resumed only when the queue
                // empties, so input stays paused across a chain of queued windows.
                GameStream.DispatchEvent(GameStreamEvent.PauseRayCast, null);
                ShowDarkBg();
                // The listener is attached only to the front window. The OnOk branch removes it
                // again before the window is destroyed.
                _notificationsPool[0].AddEventListener(OnEventHandler);
                _notificationsPool[0].Launch();
            }
            else if (_notificationsPool.Count == 0)
            {
                // Reached once the last window has closed, or when Show added nothing to an empty
                // queue.
                GameStream.DispatchEvent(GameStreamEvent.ResumeRayCase, null);
            }
        }

        /// <summary>
        /// Only the front window carries this listener, so every branch acts on index 0.
        /// </summary>
        void OnEventHandler(object sender, ERespond e)
        {
            switch (e.Type)
            {
                case "OnOk":
                    // The close callback runs before the window is destroyed and before the next
                    // one launches, so during it CurrentWindowType still reports this window.
                    _notificationsPool[0].OnCloseAction();
                    _notificationsPool[0].RemoveEventListener(OnEventHandler);
                    DestroyObject(_notificationsPool[0].gameObject);
                    _notificationsPool.RemoveAt(0);
                    // The overlay is hidden here, and LaunchNextNotification fades it in again if
                    // another window is waiting.
                    ShowDarkBg(false);
                    LaunchNextNotification();
                    break;
                case "OnCancel":
                    // Cancel removes the front window and launches the next one without calling
                    // its OnCloseAction or removing the listener.
                    DestroyObject(_notificationsPool[0].gameObject);
                    _notificationsPool.RemoveAt(0);
                    ShowDarkBg(false);
                    LaunchNextNotification();
                    break;
                case "Tutorial:SpecialArrowMode":
                    // Tutorial arrow mode drops the overlay and partly resumes raycasts. The
                    // window stays at the front of the queue, still active, until it sends OnOk or
                    // OnCancel.
                    ShowDarkBg(false);
                    GameStream.DispatchEvent(GameStreamEvent.PartialResumeRayCast, null);
                    break;
            }
        }

        /// <summary>
        /// Passing false hides the overlay at once; the default true restarts a fade-in from alpha
        /// 0 to 0.5 over TimeAppear.
        /// </summary>
        void ShowDarkBg(bool val = true)
        {
            if (!val)
            {
                // Stops tweens running on this object so a pending fade's onupdate cannot set the
                // color again after the overlay is hidden.
                iTween.Stop(gameObject);
                _darkBG.gameObject.SetActive(false);
                return;
            }

            // Holds the RGB set in Start. The tween lambda writes each new alpha into this copy
            // and assigns it back, with values running from 0 up to 0.5.
            var colorCashe = _darkBG.color;

            _darkBG.gameObject.SetActive(true);
            // The fade starts fully transparent so the overlay does not show at its previous alpha
            // before the first tween update.
            _darkBG.color = new Color(1f, 1f, 1f, 0f);
            iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 0.5f, "time", TimeAppear, "ignoretimescale", true, "onupdate", new Action<object>((newVal) => { colorCashe.a = (float)newVal; _darkBG.color = colorCashe; })));
        }
    }
}
