/*
 * Runs a timed memory game of finding matching dish pairs over up to five levels. On each level,
 * Start clears the old dishes and InitDish spawns pairs on shuffled positions. Two clicked dishes
 * are compared by type: matches fly into the bowl, mismatches close again. When every pair is
 * matched, the bowl cap closes, the level's gold is added to the display and InitBowl starts the
 * next level. Reaching level 6 or running out of time calls Win, which shows a notification whose
 * action pays the summed gold.
 */
using eSavca.Observer;
using MiniGames.Klondike.Timer;
using System;
using System.Collections;
using System.Collections.Generic;
using Tavern;
using Tavern.Collections;
using Tavern.Common.EventSystem.Streams;
using Tavern.Common.Links;
using Tavern.Common.Notifications;
using Tavern.Common.Unity.Utils;
using Tavern.Core.Localizator;
using Tavern.Core.Profiler;
using Tavern.Core.Resources;
using UnityEngine;

namespace MiniGames.Kitchen
{
    public class Kitchen : MonoBehaviour
    {
        /// <summary>
        /// Current level, 1 to 5 during play; it reaches 6 only once the fifth level is cleared.
        /// </summary>
        private int _gameLevel = 1;
        /// <summary>
        /// Gold per cleared level, indexed by level, with index 0 for no level cleared; outside the
        /// bonus game it is replaced by GlobalParameters element 4, which needs at least six
        /// entries for the level-6 sum in Win.
        /// </summary>
        private int[] _goldForWin = { 0, 100, 200, 300, 400, 500 };

        //SerializeField
        [SerializeField]
        private Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton.ThreeStates_Button _backBtn;
        [SerializeField]
        private Timer.TimerComponent _timerComponent;
        [SerializeField]
        private Transform[] _dishPositions;
        [SerializeField]
        private GameObject _dishPrefab;
        [SerializeField]
        private TextMesh _levelNum;
        [SerializeField]
        private GameObject _sandClock;
        [SerializeField]
        private GameObject _bowlCap;
        [SerializeField]
        private TextMesh _goldView;
        [SerializeField]
        private GameObject _dishFx;

        //PRIVATE
        private src.Components.Dish _selectedDish;
        private List<src.Components.Dish> _dishes;
        private Action _endGameAction;
        /// <summary>
        /// Pairs matched on this level; reset in InitBowl.
        /// </summary>
        private int _winCounter;
        /// <summary>
        /// Dishes on this level, set by InitDish; half of it is the pair count.
        /// </summary>
        private int qty;
        private int _timerZone;

        private int _sleepTimeAfterWin;
        private int _buildingCount;

        /// <summary>
        /// False on the first level, so spawn effects only play when a later level is built.
        /// </summary>
        private bool _showFX;

        private void Awake()
        {
            _sleepTimeAfterWin = (int)GlobalParameters.Instance.Parameters[2];
            _buildingCount = (int)GlobalParameters.Instance.Parameters[3];

            if (!ProfileManager.Instance.CurrentProfile.BonusMiniGameTrigger)
                _goldForWin = (int[])GlobalParameters.Instance.Parameters[4];

            _backBtn.AddEventListener(OnEventHandler);
            _timerComponent.AddEventListener(OnEventHandler);
        }

        private void Start()
        {
            // Start also runs again through Invoke from InitBowl, so the previous level's dishes
            // are destroyed first.
            if (_dishes != null)
                foreach (src.Components.Dish dish in _dishes)
                    Destroy(dish.gameObject);
            _dishes = new List<src.Components.Dish>();
            _levelNum.text = _gameLevel.ToString();
            StartCoroutine(InitDish());
        }

        private void OnEventHandler(object sender, ERespond e)
        {
            switch (e.Type)
            {
                case "Clicked":
                    if (sender == (_backBtn))
                    {
                        _timerComponent.Pause();
                        if (!ProfileManager.Instance.CurrentProfile.BonusMiniGameTrigger)
                            Links.Instance.Main.LoadScene("Map");
                        else Links.Instance.Main.LoadScene("MainMenu");
                    }
                    break;
                case "Item:MClick":
                    // The first click of a pair is stored; the second is compared with it by Type,
                    // and either way the selection is then cleared.
                    if (_selectedDish == null)
                    {
                        _selectedDish = sender as src.Components.Dish;
                    }
                    else
                    {
                        if (_selectedDish.Type() == (sender as src.Components.Dish).Type())
                        {
                            Links.Instance.Main.PlaySound(MiniGamesSoundCollection.KitchenMatchItems);
                            _selectedDish.MoveToBowl();
                            (sender as src.Components.Dish).MoveToBowl();
                            _selectedDish = null;
                            _winCounter++;
                            // All qty/2 pairs are matched, so the cap closes after one second.
                            if (_winCounter == qty / 2)
                                Invoke("MoveCap", 1f);
                        }
                        else
                        {
                            // Mismatch: both caps close, which re-enables their colliders.
                            _selectedDish.MoveCapDown();
                            (sender as src.Components.Dish).MoveCapDown();
                            _selectedDish = null;
                        }
                    }
                    break;
                // The timer raises these at half and three quarters of its time; each turns the
                // sand clock.
                case "Timer:0.5":
                    RotateClock();
                    break;
                case "Timer:0.75":
                    RotateClock();
                    break;
                case "TimeOver":
                    Win();
                    break;
            }
        }

        /// <summary>
        /// Called after the cap closes: advances the level, and either ends the game after level 5
        /// or rebuilds the dishes half a second later and reopens the cap.
        /// </summary>
        private void InitBowl()
        {
            _gameLevel++;
            if (_gameLevel == 6)
            {
                Win();
            }
            else
            {
                _winCounter = 0;
                _showFX = true;
                Invoke("Start", .5f);
                MoveCapBack();
                Links.Instance.Main.PlaySound(MiniGamesSoundCollection.KitchenNextLevel);
            }
        }

        private void Win()
        {
            _timerComponent.Pause();
            int gold = 0;
            // Sums the gold for every cleared level: at level 3 with the default table that is 0 +
            // 100 + 200 = 300, matching what MoveCap added to the display.
            for (int i = 0; i < _gameLevel; i++)
                gold += _goldForWin[i];
            _endGameAction = new Action(() =>
                {
                    // Normal game: sets the building's sleep time, adds the gold, saves and loads
                    // Map; the bonus game loads MainMenu without paying.
                    if (!ProfileManager.Instance.CurrentProfile.BonusMiniGameTrigger)
                    {
                        ProfileManager.Instance.CurrentProfile.AdditionalBuildingsSleepTime[_buildingCount] = _sleepTimeAfterWin;// засыпание
                        ProfileManager.Instance.CurrentProfile.Gold += gold;
                        ProfileManager.Instance.SaveProfile();
                        Links.Instance.Main.LoadScene("Map");
                    }
                    else Links.Instance.Main.LoadScene("MainMenu");
                });
            Pack soundPanelModel = new Pack();
            // Normal game shows MGEnd with the gold; the bonus game shows an alert with localized
            // string 365.
            if (!ProfileManager.Instance.CurrentProfile.BonusMiniGameTrigger)
                soundPanelModel = new Pack
                {
                    Parameters = new object[]
                    {
                        NotificationType.MGEnd,
                        new Pack
                        {
                            Parameters = new object[]
                            {
                                gold
                            }
                        },_endGameAction
                    }
                };
            else
            {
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

        private void RotateClock()
        {
            _timerZone++;
            iTween.RotateBy(_sandClock, new Vector3(0, 0, 1), 1f);
        }

        private void MoveCap()
        {
            Links.Instance.Main.PlaySound(MiniGamesSoundCollection.KitchenBoilerClose);
            iTween.MoveTo(_bowlCap, iTween.Hash("y", -1.28f, "time", 0.5f, "easetype", iTween.EaseType.linear, "oncomplete",
                 (Action<object>)((xxx) =>
                 {
                     // Shows the gold for the level just cleared, before InitBowl increments the
                     // level.
                     AddGold(_goldForWin[_gameLevel]);
                     Invoke("InitBowl", 0.5f);
                 })));
        }

        private void MoveCapBack()
        {
            Links.Instance.Main.PlaySound(MiniGamesSoundCollection.KitchenBoilerOpen);
            iTween.MoveTo(_bowlCap, iTween.Hash("y", 9.7f, "time", 0.5f, "easetype", iTween.EaseType.linear));
        }

        /// <summary>
        /// Swaps each element, from the end down, with one at a random lower index, since int
        /// Range(0, i) excludes i; lenght must not exceed arr.Length.
        /// </summary>
        public static void ShuffleArray<T>(T[] arr, int lenght)
        {
            for (int i = lenght - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.Range(0, i);
                T tmp = arr[i];
                arr[i] = arr[j];
                arr[j] = tmp;
            }
        }

        private void AddGold(int gold)
        {
            // The display text must parse as an integer; the tween counts from it up to start plus
            // gold over one second.
            int start = int.Parse(_goldView.text);
            iTween.ValueTo(gameObject, iTween.Hash("from", start, "to", start + gold, "time", 1f, "easetype", iTween.EaseType.easeOutSine,
                "onupdate", (Action<object>)((xxx) =>
                {
                    gold = Mathf.FloorToInt((float)xxx);
                    // Values above 999999 are shown in thousands, so 1234567 reads 1234 k.
                    _goldView.text = gold > 999999 ? Mathf.Floor(gold / 1000) + " k" : gold.ToString();
                })));
        }

        private IEnumerator InitDish()
        {
            // Dish count grows by four per level: 4 at level 1, 8 at level 2, up to 20 at level 5,
            // so _dishPositions needs at least 20 entries.
            qty = 8 + (_gameLevel - 2) * 4;
            int j = 0;
            // Shuffling the position transforms gives each level a new layout; only the first qty
            // positions are used.
            ShuffleArray(_dishPositions, _dishPositions.Length);
            if (_showFX)
            {
                for (int i = 0; i < qty; i++)
                {
                    GameObject fx = Instantiate(_dishFx);
                    fx.transform.position = _dishPositions[i].position;
                }
                yield return new WaitForSeconds(0.3f); 
            }
            for (int i = 0; i < qty; i++)
            {
                GameObject dish = Instantiate(_dishPrefab);
                dish.GetComponent<src.Components.Dish>().Initialize(j, _dishPositions[i]);
                dish.GetComponent<src.Components.Dish>().AddEventListener(OnEventHandler);
                _dishes.Add(dish.GetComponent<src.Components.Dish>());
                // Type goes up after every odd index, so dishes 0 and 1 get type 0 and dishes 2
                // and 3 get type 1, forming qty/2 pairs.
                if(i%2!=0)j++;
            }
        }
    }
}
