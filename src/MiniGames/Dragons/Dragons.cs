/*
 * Runs one round of the dragon mini-game. Awake starts loading MG.xml through the task manager,
 * and Start reads global parameters, resets the hit display and subscribes to the dragon manager,
 * the back button and the timer. Each forwarded "Dragon:Hit" adds the XML prize to the gold total
 * and bumps the on-screen counter. "GameOver" unsubscribes, pauses the timer and opens a
 * notification carrying a callback. Outside bonus mode that callback commits gold and sleep time
 * to the profile, saves it and loads Map; in bonus mode it only loads MainMenu. The back button
 * leaves without saving anything.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Text;

using MiniGames.Klondike.Timer;

using Tavern;
using Tavern.Collections;
using Tavern.Common.EventSystem.Streams;
using Tavern.Common.Links;
using Tavern.Common.Notifications;
using Tavern.Common.Unity.Utils;
using Tavern.Core;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using Tavern.Core.Localizator;
using Tavern.Core.Profiler;
using Tavern.Core.Resources;
using Tavern.Core.Resources.Tasks;
using Tavern.Core.Resources.XmlProtocols;

using eSavca.Observer;

using UnityEngine;

namespace MiniGames.Dragons
{
    /// <summary>
    /// The Dragons is the minigame.
    /// By clicking on the gun when the dragon's heads is come out from behind the holes, the dragon is wounded.
    /// </summary>
	class Dragons : MonoBehaviour
    {
        /// <summary>
        /// How much gold player has been wining.
        /// </summary>
        private int _gold = 0;

        /// <summary>
        /// How much the character will be asleep? (min)
        /// </summary>
        private int _sleepTimeAfterWin = 0;

        /// <summary>
        /// Counter of the buildings.
        /// </summary>
        private int _buildingCount = 0;

        /// <summary>
        /// How much dragons th eplayer has been killed.
        /// </summary>
        private int _dragonCounter = 0;

        /// <summary>
        /// Property for XML.
        /// </summary>
        private MgProtocol _mgProps;

        /// <summary>
        /// Dragons managa component.
        /// </summary>
        [SerializeField]
        private Components.Dragon.DragonsManager _dragonsManager;

        /// <summary>
        /// How much dragons player has been killed.
        /// </summary>
        [SerializeField]
        private TextMesh _hitCounter;

        /// <summary>
        /// Timer component.
        /// </summary>
        [SerializeField]
        private Components.Timer.TimerComponent _timerComponent;

        /// <summary>
        /// Back button.
        /// </summary>
        [SerializeField]
        private ThreeStates_Button _btnBack;

        /// <summary>
        /// Tasks manger ticket.
        /// </summary>
        private string _ticketID = string.Empty;

        /// <summary>
        /// Awake runs before Start, so the XML request is issued before any events are listened to.
        /// </summary>
        void Awake()
        {
            StartCoroutine(this.BuildDragons());
        }

        void Start()
        {
            // Read once per round; the values are later written into the profile by EndGame.
            _sleepTimeAfterWin = (int)GlobalParameters.Instance.Parameters[2];
            _buildingCount = (int)GlobalParameters.Instance.Parameters[3];

            // FX is behind the game stage
            _hitCounter.GetComponent<Renderer>().sortingLayerName = "Top";
            // Moves the hit counter onto the "Top" sorting layer so it draws above the stage.
            _hitCounter.GetComponent<Renderer>().sortingOrder = 1;

            _hitCounter.text = "0";

            _dragonsManager.AddEventListener(this.OnEventHandler);
            _btnBack.AddEventListener(this.OnEventHandler);
            _timerComponent.AddEventListener(this.OnEventHandler);
        }

        /// <summary>
        /// Laoded XML files.
        /// </summary>
        private IEnumerator BuildDragons()
        {
            StringBuilder path = new StringBuilder();

            // Internal builds use the relative path; otherwise the app data path is prepended.
            if (!Settings.isInternal)
            {
                path.Append(Settings.AppDataPath);
            }

            path.Append("GameResources/XMLs/MG.xml");

            // Assigning "MgXML" to _ticketID here is what keeps the wait loop below running until
            // OnTaskDone clears it.
            object[] parameters = { path, new MgProtocol(), new TaskTicket(_ticketID = "MgXML") };

            TaskManager.Instance.CreateTask(new TaskDescription(TaskType.Xml, parameters), this.OnTaskDone);

            // Polls once per frame, at end of frame, until the task callback marks the load done.
            while (_ticketID != string.Empty)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        private void OnEventHandler(object sender, ERespond e)
        {
            switch (e.Type)
            {
                case "Dragon:Hit":

                    // Gold grows by the per-head prize from the loaded XML; for example, a prize
                    // of 5 after 3 hits gives 15.
                    _gold += _mgProps.Dragons.PrizeForHead;
                    ++_dragonCounter;

                    // Invariant culture keeps the digits the same regardless of system locale.
                    _hitCounter.text = _dragonCounter.ToString(CultureInfo.InvariantCulture);

                    Links.Instance.Main.PlaySound(MiniGamesSoundCollection.DragonsCounter, false, false, false);

                    break;
                case "Clicked":
                    
                    // "Clicked" is handled only when it comes from the back button.
                    if ((ThreeStates_Button)sender == _btnBack)
                    {
                        // The timer is paused and every listener dropped before the scene change,
                        // so no hit or GameOver arrives mid-exit. Gold earned so far is discarded.
                        _timerComponent.Pause();
                        _dragonsManager.RemoveEventListener(this.OnEventHandler);
                        _btnBack.RemoveEventListener(this.OnEventHandler);
                        _timerComponent.RemoveEventListener(this.OnEventHandler);

                        if (ProfileManager.Instance.CurrentProfile.BonusMiniGameTrigger)
                        {
                            Links.Instance.Main.LoadScene("MainMenu", false);
                        }
                        else
                        {
                            Links.Instance.Main.LoadScene("Map", false);
                        }
                    }

                    break;
                case "GameOver":

                    this.EndGame();
                    
                    break;
            }
        }

        private void EndGame()
        {
            // Unsubscribing first freezes the gold total at the moment the timer ends.
            _dragonsManager.RemoveEventListener(this.OnEventHandler);
            _btnBack.RemoveEventListener(this.OnEventHandler);
            _timerComponent.RemoveEventListener(this.OnEventHandler);

            _timerComponent.Pause();

            Links.Instance.Main.ShowGoldPanel(true);

            // This callback is handed to the notification window; the profile is changed only
            // inside it, and only outside bonus mode.
            Action action = () =>
            {
                if (!ProfileManager.Instance.CurrentProfile.BonusMiniGameTrigger)
                {
                    // Sleep time is stored under the building index read in Start.
                    ProfileManager.Instance.CurrentProfile.AdditionalBuildingsSleepTime[_buildingCount] = _sleepTimeAfterWin;
                    ProfileManager.Instance.CurrentProfile.Gold += _gold;

                    ProfileManager.Instance.SaveProfile();

                    Links.Instance.Main.LoadScene("Map", false);
                }
                else
                {
                    Links.Instance.Main.LoadScene("MainMenu", false);
                }
            };

            // This initial value is replaced in both branches below.
            Pack pa = new Pack();

            if (!ProfileManager.Instance.CurrentProfile.BonusMiniGameTrigger)
            {
                // A normal round shows the mini-game end window with the gold won.
                pa = new Pack()
                {
                    Parameters = new object[]
                    {
                        NotificationType.MGEnd,
                        new Pack() { Parameters = new object[] { _gold } },
                        action
                    }
                };
            }
            else
            {
                // A bonus round shows an alert with localized string 365 wrapped at 40 characters.
                pa = new Pack()
                {
                    Parameters = new object[]
                    {
                        NotificationType.AlertWindow,
                        new Pack() { Parameters = new object[] {  StringUtil.WordWrap(LocalizatorManager.Instance.GetString(365), 40) } },
                        action
                    }
                };
            }

            // The window opens via the global stream; scene loading waits for the action above.
            GameStream.DispatchEvent(GameStreamEvent.ShowNotificationWindow, pa);
        }

        /// <summary>
        /// Callback from the TaskManger.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="data">Data.</param>
        private void OnTaskDone(object sender, ERespond data)
        {
            ATask task = (ATask)data.Data;
            // The data holder is the TaskTicket created in BuildDragons.
            TaskTicket ticket = (TaskTicket)task.DataHolding;

            // A matching ID clears _ticketID and releases the wait loop; a mismatch is only logged
            // and leaves it set.
            if (_ticketID != ticket.ID)
            {
                Debug.LogException(new Exception("Shop: OnTaskDone => " + _ticketID + " != " + ticket.ID));
            }
            else
            {
                _ticketID = string.Empty;
            }

            // Only a successful task provides the protocol; on failure _mgProps keeps its previous
            // value.
            if (task.Status == TaskStatus.Success)
            {
                switch (ticket.ID)
                {
                    case "MgXML":

                        _mgProps = (MgProtocol)ticket.Data;

                        break;
                }
            }
            else
            {
                Debug.LogException(new Exception("Fail" + "t to load " + ticket.ID));
            }
        }
    }
}
