/*
 * Runs as a persistent hub that owns the game's manager components and exposes them through static
 * properties backed by a lazily found instance. Awake registers the object in Links and
 * initializes the global services. Start initializes the profile, hides GUI buttons and starts
 * sound. Update, OnGUI and OnLevelWasLoaded are forwarded to a lock-guarded list of modules.
 * Notification events from GameStream are routed to the notification manager, and most public
 * methods are thin wrappers over the managers.
 */
using System;
using System.Collections.Generic;
using Tavern.Common.EventSystem;
using Tavern.Common.EventSystem.Streams;
using Tavern.Common.Links;
using Tavern.Common.Notifications;
using Tavern.Common.Unity;
using Tavern.Common.Unity.Threading;
using Tavern.Core;
using Tavern.Core.Localizator;
using Tavern.Core.Profiler;
using Tavern.Core.Profiler.Data;
using Tavern.Core.Resources;
using TavernGame.Notifications;
using TavernGame.Scenes;
using TavernGame.Scenes.GuiElements;
using TavernGame.SystemManagers;
using TavernGame.SystemManagers.Ach;
using TavernGame.SystemManagers.CollectionPiece;
using TavernGame.SystemManagers.Sounds;
using TavernGame.SystemManagers.Tutorial;
using UnityEngine;
using eSavca.Observer;
using Tavern.Collections;

namespace TavernGame
{
    internal class Main : MonoBehaviour, IMainLink
    {
        #region Properties [Components]


        /// <summary>
        /// Every static accessor goes through Instance, so a Main must exist in the scene when
        /// these accessors are used.
        /// </summary>
        public static ScenesManager ScenesManager { get { return Instance._scenesManager; } }
        public static GuiElements GuiElements { get { return Instance._guiElements; } }
        public static NotificationManager Notifications { get { return Instance._notificationManager; } }
        public static SoundManager SoundManager { get { return Instance._soundManager; } }
        public static AchManager AchManager { get { return Instance._achManager; } }
        public static CollectionPieceManager CPieceManager { get { return Instance._cPieceManager; } }

        #endregion


        #region [Serializable fields]
        [SerializeField]
        private ScenesManager _scenesManager;

        [SerializeField]
        private GuiElements _guiElements;

        [SerializeField]
        private NotificationManager _notificationManager;

        [SerializeField]
        private SoundManager _soundManager;


        [SerializeField]
        private AchManager _achManager;

        [SerializeField]
        private CollectionPieceManager _cPieceManager;
        #endregion

        #region Fields

        /// <summary>
        /// This field is filled and cached by the Instance getter on first access.
        /// </summary>
        private static Main _instance = null;

        /// <summary>
        /// List of modules for updating
        /// </summary>
        private readonly List<IBehaviour> _modules = new List<IBehaviour>();

        #endregion

        /// <summary>
        /// The same lock guards the loops in Update, OnGUI and OnLevelWasLoaded. Adding a module
        /// from another thread therefore waits until the current pass ends.
        /// </summary>
        public void AddModule(IBehaviour moduleBehaviour)
        {
            lock (_modules)
            {
                _modules.Add(moduleBehaviour);
            }
        }

        public void RemoveModule(IBehaviour moduleBehaviour)
        {
            lock (_modules)
            {
                _modules.Remove(moduleBehaviour);
            }
        }

        /// <summary>
        /// This overload clears every module at once, and Dispose relies on it.
        /// </summary>
        public void RemoveModule()
        {
            lock (_modules)
            {
                _modules.Clear();
            }
        }

        public void LoadScene(string sceneName, bool directLoad = false)
        {
            ScenesManager.LoadScene(sceneName, directLoad);
        }

        public void ShowVegPanel(bool val = true)
        {
            if (val)
            {
                GuiElements.ShowVegetables();
            }
            else
            {
                GuiElements.HideVegetables();
            }
        }

        public void ShowGoldPanel(bool val = true)
        {
            if (val)
            {
                GuiElements.ShowGold();
            }
            else
            {
                GuiElements.HideGold();
            }
        }

        public void ShowInDevelopingWindow()
        {
            // The window is shown with an empty Pack and a close action that does nothing.
            Notifications.Show(NotificationType.InDevelopingWindow, new Pack(), () => { });
        }

        public void ShowNotification(NotificationType noteType, Pack data, Action closeAction, bool singleWindow = false)
        {
            Notifications.Show(noteType, data, closeAction, singleWindow);
        }


        public GameObject PlaySpecialRoomSound(RoomSoundsCollection soundType)
        {
            return _soundManager.PlaySpecialSound(soundType);
        }

        /// <summary>
        /// The special sound ends by switching back through PlayMusic.
        /// </summary>
        public void StopPlaySpecialRoomSound()
        {
            _soundManager.PlayMusic();
        }

        public GameObject PlaySpecialMgSound(MiniGamesSoundCollection soundType)
        {
            return _soundManager.PlaySpecialSound(soundType);
        }

        /// <summary>
        /// Each PlaySound overload quietly does nothing while SoundManager is null.
        /// </summary>
        public void PlaySound(SystemSoundsCollection soundType, bool breakable = false, bool loop = false, bool uniq = false)
        {
            if (SoundManager != null)
                SoundManager.PlaySound(soundType, breakable, loop, uniq);
        }

        public void PlaySound(MapSoundsCollection soundType, bool breakable = false, bool loop = false, bool uniq = false)
        {
            if (SoundManager != null)
                SoundManager.PlaySound(soundType, breakable, loop, uniq);
        }

        public void PlaySound(RoomSoundsCollection soundType, bool breakable = false, bool loop = false, bool uniq = false)
        {
            if (SoundManager != null)
                SoundManager.PlaySound(soundType, breakable, loop, uniq);
        }

        public void PlaySound(MiniGamesSoundCollection soundType, bool breakable = false, bool loop = false, bool uniq = false)
        {
            if (SoundManager != null)
                SoundManager.PlaySound(soundType, breakable, loop, uniq);
        }


        /// <summary>
        /// Numbers 1 to 15 map to Ach1 to Ach15. Any other number returns 0.
        /// </summary>
        public int GetWinValueOfAch(int achNr)
        {
            switch (achNr)
            {
                case 1:
                    return AchManager.GetWinValue(AchTypes.Ach1);
                case 2:
                    return AchManager.GetWinValue(AchTypes.Ach2);
                case 3:
                    return AchManager.GetWinValue(AchTypes.Ach3);
                case 4:
                    return AchManager.GetWinValue(AchTypes.Ach4);
                case 5:
                    return AchManager.GetWinValue(AchTypes.Ach5);
                case 6:
                    return AchManager.GetWinValue(AchTypes.Ach6);
                case 7:
                    return AchManager.GetWinValue(AchTypes.Ach7);
                case 8:
                    return AchManager.GetWinValue(AchTypes.Ach8);
                case 9:
                    return AchManager.GetWinValue(AchTypes.Ach9);
                case 10:
                    return AchManager.GetWinValue(AchTypes.Ach10);
                case 11:
                    return AchManager.GetWinValue(AchTypes.Ach11);
                case 12:
                    return AchManager.GetWinValue(AchTypes.Ach12);
                case 13:
                    return AchManager.GetWinValue(AchTypes.Ach13);
                case 14:
                    return AchManager.GetWinValue(AchTypes.Ach14);
                case 15:
                    return AchManager.GetWinValue(AchTypes.Ach15);
                default:
                    return 0;
            }
        }


        #region Mono

        private void Awake()
        {
            // The object survives scene loads, so its modules and stream listener persist across
            // scenes.
            DontDestroyOnLoad(gameObject);

            // The trailing slash lets other code append file names directly.
            Settings.AppDataPath = Application.streamingAssetsPath + "/";
            // UnityThread is the first module added, so it is updated first each frame.
            AddModule(UnityThread.GetInstance);
            UnityThread.GetInstance.MainMono = this;
            Links.Instance.Main = this;
            GlobalParameters.Instance.Initialize();
            LocalizatorManager.Instance.Initialize();
            TutorialManager.Instance.Initialize();
            // Dispose removes this listener when the object is destroyed.
            GameStream.AddEventListener(GameStreamEvent.ShowNotificationWindow, OnStreamEvent);

        }

        private void Start()
        {
            // The profile is loaded in Start, after every Awake has finished setting up the global
            // services.
            ProfileManager.Instance.Initialize();
            _guiElements.HideVegetables(true);
            _guiElements.HideShopBtn(true);
            _guiElements.HidePauseBtn(true);
            _guiElements.HideBagBtn(true);
            _guiElements.HideMenuRoomBtn(true);
            _guiElements.HideWardrobeBtn(true);

            _soundManager.Initialize();
        }

        private void Update()
        {
            lock (_modules)
            {
                foreach (var item in _modules)
                {
                    item.Update();
                }
            }
            // Escape is disabled while a notification is open or while one of the listed scenes is
            // loaded.
            _guiElements._escapeEnable = !(_notificationManager.isActiveNotification
                                           || (Application.loadedLevelName.Equals("MainMenu")
                                           || Application.loadedLevelName.Equals("Ach")
                                           || Application.loadedLevelName.Equals("Titres")
                                           || Application.loadedLevelName.Equals("VideoPlayer")
                                           || Application.loadedLevelName.Equals("Init")));
        }

        void OnLevelWasLoaded(int levelCount)
        {
            lock (_modules)
            {
                foreach (var item in _modules)
                {
                    item.OnLevelWasLoaded(levelCount);
                }
            }
        }

        private void OnGUI()
        {
            lock (_modules)
            {
                foreach (var item in _modules)
                {
                    item.OnGUI();
                }
            }
        }

        private void OnDestroy()
        {
            Dispose();
        }

        private void Dispose()
        {
            RemoveModule();
            GameStream.RemoveEventListener(GameStreamEvent.ShowNotificationWindow, OnStreamEvent);
        }


        private void OnStreamEvent(BaseEvent e)
        {
            // Data must be a Pack whose Parameters is an object array holding a NotificationType,
            // a Pack and an Action. Any other shape fails on a cast or an index.
            Pack data = (Pack)(e as StreamEvent).Data;
            GameStreamEvent type = (GameStreamEvent)e.Type;
            switch (type)
            {
                case GameStreamEvent.ShowNotificationWindow:
                    {
                        Notifications.Show((NotificationType)(data.Parameters as object[])[0], (Pack)(data.Parameters as object[])[1], (Action)(data.Parameters as object[])[2]);
                    }
                    break;
            }
        }
        #endregion

        #region Lazy singleton property

        private static Main Instance
        {
            get
            {
                // The first access looks up a Main in the scene and caches it. Later accesses
                // reuse the cached value while it is non-null.
                return _instance ?? (_instance = (FindObjectOfType(typeof(Main)) as Main));
            }
        }

        #endregion
    }
}
