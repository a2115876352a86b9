/*
 * Runs a five-column item mini-game by wiring the back button, timer, tracer, columns and three
 * food collectors to one event handler in Awake, then giving the tracer the ordered column list
 * and numbering each column 1 to 5 in Start. Child components raise string-typed events. The
 * handler routes each one to a column by index, answers request events through their callback, or
 * adds collected food to running tallies. When the timer reports time is up, EndGame dispatches a
 * notification carrying an action. When that action runs, it either adds the tallies to the
 * profile, saves it and loads the map, or, in bonus mode, loads the main menu without saving.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

using eSavca.Observer;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using MiniGames.Paddock.Components;
using Tavern.Core.Profiler;
using Tavern.Common.Links;
using Tavern.Core.Resources;
using Tavern.Core.Localizator;
using Tavern.Common.EventSystem.Streams;
using Tavern.Common.Notifications;
using Tavern.Common.Unity.Utils;
using Tavern.Collections;

namespace MiniGames.Paddock
{
    class Paddock : MonoBehaviour
    {
        [SerializeField]
        private ThreeStates_Button _backBtn;

        [SerializeField]
        private TimerComponent _timerComponent;

        /// <summary>
        /// Objects handed back for "ColumnManager:InstantiateItem" requests, chosen by the
        /// requested index 1 to 5.
        /// </summary>
        [SerializeField]
        private GameObject _item1, _item2, _item3, _item4, _item5;

        /// <summary>
        /// Columns are addressed by the same numbers 1 to 5 that Start passes to their Initialize
        /// calls, and the handler's switch cases rely on that mapping.
        /// </summary>
        [SerializeField]
        private ColumnManager _column1, _column2, _column3, _column4, _column5;
        [SerializeField]
        private Tracert _traceRooter;

        /// <summary>
        /// Collector ids 1, 2 and 3 are set in Awake and match the ids used in the
        /// "FoodCollector:WinFood" and "ColumnManager:ConcreteItemCollect" cases.
        /// </summary>
        [SerializeField]
        private FoodCollector _eggCollector;

        [SerializeField]
        private FoodCollector _cheeseCollector;

        [SerializeField]
        private FoodCollector _meatCollector;

        /// <summary>
        /// The value -1 marks no amount. EndGame adds 0 to the profile for it, but the notification
        /// still receives the raw -1.
        /// </summary>
        private int _tomato = -1;
        private int _corn = -1;
        private int _carrots = -1;
        /// <summary>
        /// Start at 0 and grow by the amounts reported through "FoodCollector:WinFood".
        /// </summary>
        private int _egg;
        private int _cheese;
        private int _meat;

        private Action _endGameAction;

        /// <summary>
        /// Read in Awake from global parameter slots 2 and 3. _buildingCount is used as the index
        /// into the profile's AdditionalBuildingsSleepTime, where _sleepTimeAfterWin is written
        /// after a normal game.
        /// </summary>
        int _sleepTimeAfterWin;
        int _buildingCount;

        #region LifeCycle

        /// <summary>
        /// Listeners and collector ids are set here, before this object's Start initializes the
        /// tracer and columns, so events raised from those calls already reach the handler.
        /// </summary>
        void Awake()
        {
            _sleepTimeAfterWin = (int)GlobalParameters.Instance.Parameters[2];
            _buildingCount = (int)GlobalParameters.Instance.Parameters[3];

            _backBtn.AddEventListener(OnEventHandler);
            _timerComponent.AddEventListener(OnEventHandler);
            _traceRooter.AddEventListener(OnEventHandler);

            _column1.AddEventListener(OnEventHandler);
            _column2.AddEventListener(OnEventHandler);
            _column3.AddEventListener(OnEventHandler);
            _column4.AddEventListener(OnEventHandler);
            _column5.AddEventListener(OnEventHandler);

            _eggCollector.Initialize(1);
            _eggCollector.AddEventListener(OnEventHandler);
            _cheeseCollector.Initialize(2);
            _cheeseCollector.AddEventListener(OnEventHandler);
            _meatCollector.Initialize(3);
            _meatCollector.AddEventListener(OnEventHandler);
        }

        void Start()
        {
            // The tracer receives the columns in order 1 to 5.
            _traceRooter.Initialize(new List<ColumnManager>(5) { _column1, _column2, _column3, _column4, _column5 });

            _column1.Initialize(1);
            _column2.Initialize(2);
            _column3.Initialize(3);
            _column4.Initialize(4);
            _column5.Initialize(5);
        }

        #endregion

        #region EventHandlers

        /// <summary>
        /// All children share this handler, which dispatches on the e.Type string. Request events
        /// return their answer by invoking e.MethOut as an Action&lt;object&gt; before the handler
        /// returns.
        /// </summary>
        void OnEventHandler(object sender, ERespond e)
        {
            switch (e.Type)
            {
                case "Clicked":
                    // The cast assumes every "Clicked" sender is a ThreeStates_Button, so a sender
                    // of another type would throw InvalidCastException.
                    if ((ThreeStates_Button)sender == _backBtn)
                    {
                        _timerComponent.Pause();

						// Leaving with the back button saves no rewards. Bonus mode goes to the
						// main menu, and any other game goes to the map.
						if(ProfileManager.Instance.CurrentProfile.BonusMiniGameTrigger)
						{
							Links.Instance.Main.LoadScene("MainMenu", false);
						}
						else
						{
							Links.Instance.Main.LoadScene("Map", false);
						}
                    }
                    break;

                case "Time'sUp":
                    EndGame();
                    break;

                case "Tracert:BlockAllItems":
                    // The same bool from e.Data is applied to all five columns.
                    _column1.BlockItems((bool)e.Data);
                    _column2.BlockItems((bool)e.Data);
                    _column3.BlockItems((bool)e.Data);
                    _column4.BlockItems((bool)e.Data);
                    _column5.BlockItems((bool)e.Data);
                    break;

                case "Tracert:SwitchItemsBetweenColumns":
                    Pack switchItemsBetweenColumns = (Pack)e.Data;
                    // No column is selected here, so all five columns receive the same Pack.
                    _column1.SwitchItems(switchItemsBetweenColumns);
                    _column2.SwitchItems(switchItemsBetweenColumns);
                    _column3.SwitchItems(switchItemsBetweenColumns);
                    _column4.SwitchItems(switchItemsBetweenColumns);
                    _column5.SwitchItems(switchItemsBetweenColumns);
                    break;

                case "Tracert:GetItemPosition":
                    // e.Data is a (column, row) pair truncated to ints. For example, (3, 2) asks
                    // column 3 for item 2 and passes its global position to MethOut. An x outside
                    // 1 to 5 leaves MethOut uncalled.
                    Vector2 getItemPosition = (Vector2)e.Data;
                    switch ((int)getItemPosition.x)
                    {
                        case 1:
                            ((Action<object>)e.MethOut)(_column1.GetItemGlobalPosition((int)getItemPosition.y));
                            break;
                        case 2:
                            ((Action<object>)e.MethOut)(_column2.GetItemGlobalPosition((int)getItemPosition.y));
                            break;
                        case 3:
                            ((Action<object>)e.MethOut)(_column3.GetItemGlobalPosition((int)getItemPosition.y));
                            break;
                        case 4:
                            ((Action<object>)e.MethOut)(_column4.GetItemGlobalPosition((int)getItemPosition.y));
                            break;
                        case 5:
                            ((Action<object>)e.MethOut)(_column5.GetItemGlobalPosition((int)getItemPosition.y));
                            break;
                    }
                    break;

                case "FoodCollector:WinFood":
                    Pack foodCollectorWin = (Pack)e.Data;
                    // Parameters[0] is the collector id and Parameters[1] is the amount. For
                    // example, {2, 4} adds 4 to _cheese. Ids other than 1 to 3 are ignored.
                    switch ((int)((object[])foodCollectorWin.Parameters)[0])
                    {
                        case 1:
                            _egg += (int)((object[])foodCollectorWin.Parameters)[1];
                            break;
                        case 2:
                            _cheese += (int)((object[])foodCollectorWin.Parameters)[1];
                            break;
                        case 3:
                            _meat += (int)((object[])foodCollectorWin.Parameters)[1];
                            break;
                    }
                    break;

                case "ColumnManager:InstantiateItem":
                    // e.Data selects one of the five item objects. Any other value leaves MethOut
                    // uncalled.
                    switch ((int)e.Data)
                    {
                        case 1:
                            ((Action<object>)e.MethOut)(_item1);
                            break;
                        case 2:
                            ((Action<object>)e.MethOut)(_item2);
                            break;
                        case 3:
                            ((Action<object>)e.MethOut)(_item3);
                            break;
                        case 4:
                            ((Action<object>)e.MethOut)(_item4);
                            break;
                        case 5:
                            ((Action<object>)e.MethOut)(_item5);
                            break;
                    }
                    break;

                case "ColumnManager:ConcreteItemCollect":
                    // Ids 1, 2 and 3 add one item to the egg, cheese or meat collector and answer
                    // with that collector's world position and true. Any other id answers with
                    // Vector3.zero and false, so the caller always gets a reply.
                    int itemCollect = (int)e.Data;

                    if (itemCollect == 1)
                    {
                        _eggCollector.AddToCollection(1);
                        ((Action<object>)e.MethOut)(new Pack { Parameters = new object[] { _eggCollector.transform.position, true } });
                    }
                    else if (itemCollect == 2)
                    {
                        _cheeseCollector.AddToCollection(1);
                        ((Action<object>)e.MethOut)(new Pack { Parameters = new object[] { _cheeseCollector.transform.position, true } });
                    }
                    else if (itemCollect == 3)
                    {
                        _meatCollector.AddToCollection(1);
                        ((Action<object>)e.MethOut)(new Pack { Parameters = new object[] { _meatCollector.transform.position, true } });
                    }
                    else
                        ((Action<object>)e.MethOut)(new Pack { Parameters = new object[] { Vector3.zero, false } });
         
                    break;

                case "Tracert:LineDone":
                    // After a finished line, every column refills its empty fields and a single
                    // creation sound plays.
                    _column1.FillEmptyFields();
                    _column2.FillEmptyFields();
                    _column3.FillEmptyFields();
                    _column4.FillEmptyFields();
                    _column5.FillEmptyFields();

                    Links.Instance.Main.PlaySound(MiniGamesSoundCollection.PaddockItemCreated, false);
                    break;

                case "Tracert:OnCollect":

                    // Uses the same (column, row) convention as "Tracert:GetItemPosition", and an
                    // x outside 1 to 5 collects nothing.
                    Vector2 collectPos = (Vector2)e.Data;
                    switch ((int)collectPos.x)
                    {
                        case 1:
                            _column1.CollectItem((int)collectPos.y);
                            break;
                        case 2:
                            _column2.CollectItem((int)collectPos.y);
                            break;
                        case 3:
                            _column3.CollectItem((int)collectPos.y);
                            break;
                        case 4:
                            _column4.CollectItem((int)collectPos.y);
                            break;
                        case 5:
                            _column5.CollectItem((int)collectPos.y);
                            break;
                    }
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Builds the completion action first, then a Pack whose Parameters are the notification
        /// type, an inner content Pack and that action, and dispatches it on GameStream. Nothing is
        /// saved or loaded until the action is run.
        /// </summary>
        private void EndGame()
        {
            _endGameAction = () => {

                // BonusMiniGameTrigger is read when the action runs, which can differ from its
                // value when EndGame built the notification.
                if (!ProfileManager.Instance.CurrentProfile.BonusMiniGameTrigger) {
                    // Stores the after-win sleep time in the slot chosen by _buildingCount.
                    ProfileManager.Instance.CurrentProfile.AdditionalBuildingsSleepTime[_buildingCount] = _sleepTimeAfterWin;
                    // Each amount of -1 adds 0. For example, _tomato = -1 leaves Tomato unchanged,
                    // while _egg = 5 adds 5 to Egg.
                    ProfileManager.Instance.CurrentProfile.Tomato += _tomato == - 1 ? 0 : _tomato;
                    ProfileManager.Instance.CurrentProfile.Corn += _corn == -1 ? 0 : _corn;
                    ProfileManager.Instance.CurrentProfile.Carrots += _carrots == -1 ? 0 : _carrots;
                    ProfileManager.Instance.CurrentProfile.Egg += _egg == -1 ? 0 : _egg;
                    ProfileManager.Instance.CurrentProfile.Cheese += _cheese == -1 ? 0 : _cheese;
                    ProfileManager.Instance.CurrentProfile.Meat += _meat == -1 ? 0 : _meat;

                    ProfileManager.Instance.SaveProfile();

                    Links.Instance.Main.LoadScene("Map", false);
                }
    		    else
		        {
			        Links.Instance.Main.LoadScene("MainMenu", false);
		        }
            };
            Pack pack = new Pack();
            if (!ProfileManager.Instance.CurrentProfile.BonusMiniGameTrigger) {
                // The content order is tomato, corn, carrots, egg, cheese, meat, passed as the raw
                // values including any -1.
                Links.Instance.Main.ShowVegPanel(true);
                pack = new Pack {
                    Parameters = new object[] {
                        NotificationType.MGEndVegetables,
                        new Pack {
                            Parameters = new object[] {
                                _tomato,
                                _corn,
                                _carrots,
                                _egg,
                                _cheese,
                                _meat
                            }
                        },
                        _endGameAction
                    }
                };
            } else {
                // Bonus mode shows only a localized message word-wrapped at width 40 instead of
                // the totals.
                pack = new Pack {
                    Parameters = new object[] {
                        NotificationType.AlertWindow,
                        new Pack {
                            Parameters = new object[] {
                                StringUtil.WordWrap(
                                    LocalizatorManager.Instance.GetString(365), 40
                                    )
                            }
                        },
                        _endGameAction
                    }
                };
            }
            GameStream.DispatchEvent(GameStreamEvent.ShowNotificationWindow, pack);
        }
    }
}
