/*
 * Runs the farm mini-game scene. It wires the back button, the timer, the Tracert and three
 * vegetable collectors to one event handler, sets up five columns with five item objects, and
 * totals the vegetables that each collector reports. Collect requests carry a collector id and a
 * unit count; each is routed to the matching collector and answered through the event's callback
 * with that collector's position. When time runs out, EndGame shows a notification whose closing
 * action writes the totals to the profile and changes scene.
 */
using eSavca.Observer;
using MiniGames.Farm.Components;
using System;
using Tavern;
using Tavern.Collections;
using Tavern.Common.EventSystem.Streams;
using Tavern.Common.Links;
using Tavern.Common.Notifications;
using Tavern.Common.Unity.Threading;
using Tavern.Common.Unity.Utils;
using Tavern.Core.Localizator;
using Tavern.Core.Profiler;
using Tavern.Core.Resources;
using UnityEngine;

namespace MiniGames.Farm
{
    class Farm : MonoBehaviour
    {
        //SerializeField
        [SerializeField]
        private Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton.ThreeStates_Button _backBtn;
        [SerializeField]
        private TimerComponent _timerComponent;
        [SerializeField]
        private GameObject _item1;
        [SerializeField]
        private GameObject _item2;
        [SerializeField]
        private GameObject _item3;
        [SerializeField]
        private GameObject _item4;
        [SerializeField]
        private GameObject _item5;
        [SerializeField]
        private ColumnManager _column1;
        [SerializeField]
        private ColumnManager _column2;
        [SerializeField]
        private ColumnManager _column3;
        [SerializeField]
        private ColumnManager _column4;
        [SerializeField]
        private ColumnManager _column5;
        [SerializeField]
        private Tracert _traceRooter;
        [SerializeField]
        private VegetablesCollector _tomatoCollector;
        [SerializeField]
        private VegetablesCollector _cornCollector;
        [SerializeField]
        private VegetablesCollector _carrotsCollector;
        //PRIVATE
        private int _tomato;
        /// <summary>
        /// Vegetables won this session, summed from WinVegetable events; id 1 is carrots, 2 corn
        /// and 3 tomato.
        /// </summary>
        private int _corn;
        private int _carrots;
        /// <summary>
        /// -1 means nothing to award: EndGame adds 0 for any resource still at -1, while the
        /// notification receives the raw value.
        /// </summary>
        private int _egg = -1;
        private int _cheese = -1;
        private int _meat = -1;
        /// <summary>
        /// Closure built in EndGame and handed to the notification window inside its model.
        /// </summary>
        private Action _endGameAction;

        /// <summary>
        /// Read from GlobalParameters in Awake and written into the profile by the end-game action.
        /// </summary>
        private int _sleepTimeAfterWin;
        /// <summary>
        /// Index into the profile's AdditionalBuildingsSleepTime array that the end-game action
        /// writes to.
        /// </summary>
        private int _buildingCount;

        private void Awake()
        {
            // Parameters 2 and 3 are cast straight to int, so they must hold boxed ints or the
            // cast throws.
            _sleepTimeAfterWin = (int)GlobalParameters.Instance.Parameters[2];
            _buildingCount = (int)GlobalParameters.Instance.Parameters[3];
            _backBtn.AddEventListener(OnEventHandler);
            _timerComponent.AddEventListener(OnEventHandler);
            _traceRooter.AddEventListener(OnEventHandler);
            // Collector ids must match the cases in OnEventHandler: 3 is tomato, 2 corn, 1
            // carrots. Initialize runs here in Awake, ahead of this object's Start where the
            // columns are set up.
            _tomatoCollector.Initialize(3);
            _tomatoCollector.AddEventListener(OnEventHandler);
            _cornCollector.Initialize(2);
            _cornCollector.AddEventListener(OnEventHandler);
            _carrotsCollector.Initialize(1);
            _carrotsCollector.AddEventListener(OnEventHandler);
        }

        private void Start()
        {
            // The Tracert receives all five columns in one Pack, ordered column 1 to 5.
            Pack column1Pack = new Pack
            {
                Parameters = new object[]
                {
                    _column1,
                    _column2,
                    _column3,
                    _column4,
                    _column5
                }
            };
            _traceRooter.Initialize(column1Pack);
            // Every column shares the same five item objects and gets a 1-based index.
            Pack items = new Pack
            {
                Parameters = new object[]
                {
                    _item1,
                    _item2,
                    _item3,
                    _item4,
                    _item5,
                }
            };
            _column1.Initialize(items, 1);
            _column2.Initialize(items, 2);
            _column3.Initialize(items, 3);
            _column4.Initialize(items, 4);
            _column5.Initialize(items, 5);
        }

        /// <summary>
        /// Single handler for all subscribed sources; events are told apart by their Type string,
        /// and Pack payloads are read by position as object arrays.
        /// </summary>
        private void OnEventHandler(object sender, ERespond e)
        {
            switch (e.Type)
            {
                case "Clicked":
                    // Clicked may come from any subscribed source, so only the back button is
                    // acted on; the timer is paused before leaving for Map in a normal game or
                    // MainMenu in the bonus game.
                    if (sender == _backBtn)
                    {
                        _timerComponent.Pause();
                        if (!ProfileManager.Instance.CurrentProfile.BonusMiniGameTrigger)
                            Links.Instance.Main.LoadScene("Map");
                        else
                            Links.Instance.Main.LoadScene("MainMenu");
                    }
                    break;
                case "Time'sUp":
                    EndGame();
                    break;
                case "WinVegetable":
                    Pack pack = e.Data as Pack;
                    // Parameters[0] is the collector id and [1] the whole vegetables won; an
                    // unknown id is ignored.
                    switch ((int)(pack.Parameters as object[])[0])
                    {
                        case 1:
                            _carrots += (int)(pack.Parameters as object[])[1];
                            break;
                        case 2:
                            _corn += (int)(pack.Parameters as object[])[1];
                            break;
                        case 3:
                            _tomato += (int)(pack.Parameters as object[])[1];
                            break;
                    }
                    break;
                // After a finished line every column refills its empty fields.
                case "LineDone":
                    _column1.FillEmptyFields();
                    _column2.FillEmptyFields();
                    _column3.FillEmptyFields();
                    _column4.FillEmptyFields();
                    _column5.FillEmptyFields();
                    break;
                case "OnCollect":
                    Pack collectData = e.Data as Pack;
                    // Parameters[0] is a vegetable id and [1] a unit count; the sender expects a
                    // reply through MethOut, which must be an Action<object>.
                    int id = (int)(collectData.Parameters as object[])[0];
                    if (id == 1)
                    {
                        // The reply Pack holds the collector's world position and true; any other
                        // id gets Vector3.zero and false.
                        _carrotsCollector.AddToCollection((int)(collectData.Parameters as object[])[1]);
                        (e.MethOut as Action<object>)(new Pack { Parameters = new object[] { _carrotsCollector.transform.position ,true } });
                    }
                    else if (id == 2)
                    {
                        _cornCollector.AddToCollection((int) (collectData.Parameters as object[])[1]);
                        (e.MethOut as Action<object>) (new Pack { Parameters = new object[] { _cornCollector.transform.position ,true} });
                    } else if (id == 3)
                    {
                        _tomatoCollector.AddToCollection((int) (collectData.Parameters as object[])[1]);
                        (e.MethOut as Action<object>) (new Pack { Parameters = new object[] { _tomatoCollector.transform.position ,true} });
                    }
                    else
                    {
                        (e.MethOut as Action<object>)(new Pack { Parameters = new object[] { Vector3.zero, false } });
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds the closing action first, then a notification model that carries it, and
        /// dispatches the model on the GameStream; nothing is saved until the action runs.
        /// </summary>
        private void EndGame()
        {
            _endGameAction = new Action(() =>
            {
                if (!ProfileManager.Instance.CurrentProfile.BonusMiniGameTrigger)
                {
                    // Normal game: sets this building's sleep time, adds every total not equal to
                    // -1 to the profile, saves it and loads Map; the bonus game only loads
                    // MainMenu.
                    ProfileManager.Instance.CurrentProfile.AdditionalBuildingsSleepTime[_buildingCount] =
                        _sleepTimeAfterWin; // засыпание
                    ProfileManager.Instance.CurrentProfile.Tomato += _tomato == -1 ? 0 : _tomato;
                    ProfileManager.Instance.CurrentProfile.Corn += _corn == -1 ? 0 : _corn;
                    ProfileManager.Instance.CurrentProfile.Carrots += _carrots == -1 ? 0 : _carrots;
                    ProfileManager.Instance.CurrentProfile.Egg += _egg == -1 ? 0 : _egg;
                    ProfileManager.Instance.CurrentProfile.Cheese += _cheese == -1 ? 0 : _cheese;
                    ProfileManager.Instance.CurrentProfile.Meat += _meat == -1 ? 0 : _meat;
                    // The achievement counter is raised two seconds later on UnityThread's
                    // MainMono rather than on this component, after SaveProfile has already run.
                    UnityThread.GetInstance.MainMono.StartCoroutine(Utils.SecondsMethod(2f, () =>
                    {
                        ProfileManager.Instance.CurrentProfile.Ach4_CollectedItems +=
                            (_tomato + _corn + _carrots);
                    }));
                    ProfileManager.Instance.SaveProfile();
                    Links.Instance.Main.LoadScene("Map");
                }
                else Links.Instance.Main.LoadScene("MainMenu");
            });
            Pack soundPanelModel = new Pack();
            // Normal game: shows the vegetable panel and sends MGEndVegetables with six totals in
            // tomato, corn, carrots, egg, cheese, meat order.
            if (!ProfileManager.Instance.CurrentProfile.BonusMiniGameTrigger)
            {
                Links.Instance.Main.ShowVegPanel(true);
                soundPanelModel = new Pack
                {
                    Parameters = new object[]
                    {
                        NotificationType.MGEndVegetables,
                        new Pack
                        {
                            Parameters = new object[]
                            {
                                _tomato,
                                _corn,
                                _carrots,
                                _egg,
                                _cheese,
                                _meat
                            }
                        }, _endGameAction
                    }
                };
            }
            else
            {
                // Bonus game: an alert with localized string 365 wrapped at 40 characters, without
                // totals.
                soundPanelModel = new Pack()
                {
                    Parameters = new object[]
                    {
                        NotificationType.AlertWindow,
                        new Pack()
                        {
                            Parameters = new object[]
                            {
                                StringUtil.WordWrap(LocalizatorManager.Instance.GetString(365),40)
                            }
                        },
                        _endGameAction
                    }
                };
               
            }
            GameStream.DispatchEvent(GameStreamEvent.ShowNotificationWindow, soundPanelModel);
        }
    }
}
