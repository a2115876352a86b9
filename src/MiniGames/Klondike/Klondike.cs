/*
 * Runs the mini-game scene. Awake starts loading the mini-game XML and publishes its Klondike
 * section through the static klondikeParams, which items read when they set their gold. Start
 * reads global parameters and subscribes to the hook, the back button and the timer. Gold reported
 * by the hook is added up and shown. A "GameOver" from either the hook or the timer ends the game
 * with a notification that carries a save-and-load action; the back button leaves at once.
 */
using eSavca.Observer;
using MiniGames.Klondike.Timer;
using MiniGames.Klondike.Wagon;
using System;
using System.Collections;
using System.Collections.Generic;
using Tavern.Collections;
using Tavern.Common.EventSystem.Streams;
using Tavern.Common.Links;
using Tavern.Common.Notifications;
using Tavern.Common.Unity.Utils;
using Tavern.Core;
using Tavern.Core.HighlightingSystem.View2D;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using Tavern.Core.Localizator;
using Tavern.Core.Profiler;
using Tavern.Core.Resources;
using Tavern.Core.Resources.Tasks;
using Tavern.Core.Resources.XmlProtocols;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MiniGames.Klondike
{
    class Klondike : MonoBehaviour
    {
        /// <summary>
        /// Id of the load in flight; empty means no load is pending.
        /// </summary>
        string _ticketID = string.Empty;
        int _gold = 0;
        int _sleepTimeAfterWin = 0;
        int _buildingCount = 0;

        [SerializeField]
        Hook _hookObject = null;
        [SerializeField]
        TextMesh _goldTextMesh = null;
        [SerializeField]
        ThreeStates_Button _backBtn = null;
        [SerializeField]
        Timer.TimerComponent _timerComponent = null;
        public static KlondikeParams klondikeParams = null;

        void Awake()
        {
            StartCoroutine(BuildKlondike());
        }
        // Use this for initialization
        void Start()
        {
            // Index 2 is used as the sleep time written on a win, and index 3 as the slot in the
            // profile's AdditionalBuildingsSleepTime.
            _sleepTimeAfterWin = (int)GlobalParameters.Instance.Parameters[2];
            _buildingCount = (int)GlobalParameters.Instance.Parameters[3];
            _hookObject.AddEventListener(OnEventListener);
            _backBtn.AddEventListener(OnEventListener);
            _timerComponent.AddEventListener(OnEventListener);
            _goldTextMesh.GetComponent<Renderer>().sortingLayerName = "Default";
            _goldTextMesh.GetComponent<Renderer>().sortingOrder = 3;
            _goldTextMesh.text = _gold.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        IEnumerator BuildKlondike()
        {
            System.Text.StringBuilder path = new System.Text.StringBuilder();
            if (!Settings.isInternal)
            {
                path.Append(Settings.AppDataPath);
            }
            path.Append("GameResources/XMLs/MG.xml");
            // The ticket id is stored in _ticketID while the array is built, before the task is
            // created, so the wait loop below has a pending id to wait on.
            object[] parameters = new object[] { path, new MgProtocol(), new TaskTicket(_ticketID = "MgXML") };
            TaskManager.Instance.CreateTask(new TaskDescription(TaskType.Xml, parameters), OnTaskDone);
            // OnTaskDone clears _ticketID only when the finished ticket matches it, so the
            // coroutine polls once per frame until then.
            while (_ticketID != string.Empty)
            {
                yield return new WaitForEndOfFrame();
            }
            // klondikeParams stays null until this line, and GrabObject.Init does nothing before
            // then.
            klondikeParams = this._mgProps.Klondike;
        }

        private MgProtocol _mgProps;

        void OnEventListener(object sender, ERespond e)
        {
            switch (e.Type)
            {
                case "Hook:AddGold":
                    // e.Data carries the GoldHold of the item the hook just brought back.
                    _gold += (int)e.Data;
                    _goldTextMesh.text = _gold.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    Links.Instance.Main.PlaySound(MiniGamesSoundCollection.KlondikeMoneyForGold, false, false);
                    break;
                case "Clicked":
                    // Leaving this way loads a scene without adding _gold to the profile.
                    if ((ThreeStates_Button)sender == _backBtn)
                    {
                        _hookObject.RemoveEventListener(OnEventListener);
                        _timerComponent.RemoveEventListener(OnEventListener);
                        _timerComponent.Pause();
                        if (ProfileManager.Instance.CurrentProfile.BonusMiniGameTrigger)
                        {
                            Links.Instance.Main.LoadScene("MainMenu");
                        }
                        else
                        {
                            Links.Instance.Main.LoadScene("Map");
                        }
                    }
                    break;
                case "GameOver":
                    EndGame();
                    break;
                default:
                    break;
            }
        }

        void EndGame()
        {
            // Both the hook and the timer can send "GameOver", so all listeners are removed first
            // to keep EndGame from running a second time.
            _hookObject.RemoveEventListener(OnEventListener);
            _timerComponent.RemoveEventListener(OnEventListener);
            _backBtn.RemoveEventListener(OnEventListener);
            _timerComponent.Pause();
            Links.Instance.Main.ShowGoldPanel(true);
            // Handed to the notification with the pack. In a normal run it stores the sleep time
            // and the earned gold and saves the profile before loading Map; in a bonus run it only
            // loads MainMenu.
            Action toLoad = () =>
            {
                if (!ProfileManager.Instance.CurrentProfile.BonusMiniGameTrigger)
                {
                    ProfileManager.Instance.CurrentProfile.AdditionalBuildingsSleepTime[_buildingCount] = _sleepTimeAfterWin;
                    ProfileManager.Instance.CurrentProfile.Gold += _gold;
                    ProfileManager.Instance.SaveProfile();
                    Links.Instance.Main.LoadScene("Map");
                }
                else
                {
                    Links.Instance.Main.LoadScene("MainMenu");
                }
            };
            Pack pack;
            if (!ProfileManager.Instance.CurrentProfile.BonusMiniGameTrigger)
            {
                 // The end notification receives the gold amount inside a nested pack.
                 pack = new Pack { 
                    Parameters = new object[] { 
                        NotificationType.MGEnd,
                        new Pack { Parameters = new object[] { _gold } },
                        toLoad 
                    }
                };
            }
            else
            {
                // In a bonus run, an alert shows localized string 365 wrapped at 40 characters
                // instead of the gold result.
                pack = new Pack
                {
                    Parameters = new object[] {
                    NotificationType.AlertWindow,
                    new Pack { Parameters = new object[] { StringUtil.WordWrap(LocalizatorManager.Instance.GetString(365), 40) } },
                    toLoad
                }
                };
            }
            GameStream.DispatchEvent(GameStreamEvent.ShowNotificationWindow, pack);
        }

        void OnTaskDone(object sender, ERespond data)
        {
            ATask task = (ATask)data.Data;
            TaskTicket ticket = (TaskTicket)task.DataHolding;
            // A mismatched ticket is logged and leaves _ticketID set, so BuildKlondike keeps
            // waiting.
            if (this._ticketID != ticket.ID)
            {
                Debug.LogException(new Exception(("Shop: OnTaskDone => " + this._ticketID) + " != " + ticket.ID));
            }
            else
            {
                this._ticketID = string.Empty;
            }
            // The ticket is cleared before this status check, so a failed load also ends the wait,
            // with _mgProps not assigned.
            if (task.Status == TaskStatus.Success)
            {
                string id = ticket.ID;
                if (id == "MgXML")
                {
                    this._mgProps = (MgProtocol)ticket.Data;
                }
            }
            else
            {
                Debug.LogException(new Exception("Fail" + "t to load " + ticket.ID));
            }
        }
    }
}
