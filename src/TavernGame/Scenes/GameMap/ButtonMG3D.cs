/*
 * Drives a map button that starts a mini-game level or the castle. The block status chooses the
 * click path. A status above 1 shows a story-block notice, and 1 offers a star unlock. A status of
 * 0 or less does nothing while the building sleeps, enters the castle for building 6, or otherwise
 * offers a gold payment. An accepted offer runs a shared callback that unlocks or charges, saves
 * the profile, passes level data through GlobalParameters and loads the scene named in _levelName.
 * Entering and leaving the button moves the bowl cap and changes its smoke.
 */
using UnityEngine;
using Tavern.Common.Unity.Utils;
using eSavca.Observer;
using Tavern.Collections;
using Tavern.Core.Localizator;
using TavernGame.Notifications;
using TavernGame.Scenes;
using Tavern.Core.Resources.XmlProtocols;
using Tavern.Common.EventSystem;
using Tavern.Common.EventSystem.Streams;
using Tavern.Core.Profiler;
using Tavern.Core.Resources;

namespace TavernGame.Scenes.GameMap
{
    class ButtonMG3D : Tavern.Core.HighlightingSystem.View3D._AButton3D
    {
        [SerializeField]
        private string _levelName = string.Empty;
        [SerializeField]
        private int _localizatorDescID;
        [SerializeField]
        private GameObject _BowlCap;
        [SerializeField]
        private ParticleSystem _BowlSmoke;

        private int _goldToPay;
        private int _starsToPay;
        private int _goldWin;
        private int _levelTime;
        private int _sleepTime;
        private int _buildingCount;
        private int[] _levelPrize;
        private CastleProps _castle;

        /// <summary>
        /// Set when the star offer is shown and never cleared in this class. From then on the
        /// callback marks the star unlock instead of charging gold.
        /// </summary>
        private bool _isStarPrice = false;

        /// <summary>
        /// Block status. Once it is 4, the Block setter ignores new values, and only removeBlock
        /// can change it, by forcing it to 0.
        /// </summary>
        private int _currentBlockStatus;

        public int Block
        {
            set
            {
                if (_currentBlockStatus != 4)
                    _currentBlockStatus = value;
            }
            private get
            {
                return _currentBlockStatus;
            }
        }

        public void removeBlock()
        {
            _currentBlockStatus = 0;
        }

        /// <summary>
        /// Инициализация 
        /// </summary>
        internal void Initialize(
           int gold, int stars, int goldWin, int levelTime,
           int sleepTime, int buildingCount, int[] levelPrize)
        {
            _goldToPay = gold;
            _starsToPay = stars;
            _goldWin = goldWin;
            _levelTime = levelTime;
            _sleepTime = sleepTime;
            _buildingCount = buildingCount;
            _levelPrize = levelPrize;
        }

        /// <summary>
        /// Инициализация 
        /// </summary>
        internal void Initialize(
           int gold, int goldWin, int levelTime,
           int sleepTime, int buildingCount, CastleProps castle)
        {
            // This overload stores the castle data used by the building 6 path and leaves
            // _starsToPay and _levelPrize unchanged.
            _goldToPay = gold;
            _goldWin = goldWin;
            _levelTime = levelTime;
            _sleepTime = sleepTime;
            _buildingCount = buildingCount;
            _castle = castle;
        }

        /// <summary>
        /// Инициализация 
        /// </summary>
        public override void Init_AButton3D()
        {
        }

        /// <summary>
        /// Обработка событий
        /// </summary>
        protected override void OnEventHandler(object sender, ERespond e)
        {
        }

        /// <summary>
        /// Нажание на кнопку
        /// </summary>
        public override void OnMouseButtonDown()
        {
        }

        /// <summary>
        /// клик
        /// </summary>
        public override void OnMouseButtonClick()
        {

            System.Action callback = (() =>
           {
               // An accepted offer either marks the building as unlocked by stars or subtracts the
               // gold price. The profile is then saved before the scene loads, so the change
               // persists.
               if (_isStarPrice)
               {
                   ProfileManager.Instance.CurrentProfile.AdditionalBuildingsUnlockedByStars[_buildingCount] = true;
               }
               else
               {
                   ProfileManager.Instance.CurrentProfile.Gold -= _goldToPay;
               }
               ProfileManager.Instance.SaveProfile();

               // Positional parameters for the next scene: gold reward, level time, sleep time,
               // building index, then the prize array.
               GlobalParameters.Instance.Parameters = new object[] { _goldWin, _levelTime, _sleepTime, _buildingCount, _levelPrize };
               Main.ScenesManager.LoadScene(_levelName);
           });
            // A Block of 2 selects localized string 79, 3 selects 80, and any other value above 1
            // selects 82. A Block of 1 leads to the star offer, and 0 or below takes the normal
            // path.
            if (Block > 0)
            {
                if (Block > 1)
                {
                    // The notice gets a do-nothing callback, so acknowledging it changes nothing.
                    Main.Notifications.Show(Tavern.Common.Notifications.NotificationType.BlockGameForStory,
                        new Pack()
                        {
                            Parameters = new object[]
                        {
                            LocalizatorManager.Instance.GetString(2 == Block ? 79 : 3 == Block ? 80:82)
                        }
                        }, ()=> { return; }, false);

                }
                else
                {
                    _isStarPrice = true;

                    // The offer shows the gold price and the localized description, passed through
                    // StringUtil.WordWrap with 40. On acceptance the callback takes the star
                    // branch.
                    Main.Notifications.Show(Tavern.Common.Notifications.NotificationType.MGCost,
                    new Pack()
                    {
                        Parameters = new object[]
                    {
                        _goldToPay, StringUtil.WordWrap(LocalizatorManager.Instance.GetString(_localizatorDescID),40)
                    }
                    }, callback);
                }
            }
            else
            {
                // The && tests building 6 first, so the sleep-time array is indexed only for other
                // buildings. A positive sleep time makes the click do nothing.
                if ((_buildingCount != 6) && (ProfileManager.Instance.CurrentProfile.AdditionalBuildingsSleepTime[_buildingCount] > 0))
                {
                    return;
                }
                else if (_buildingCount == 6)
                {
                    // Castle entry bypasses the payment callback. It goes to Room with the
                    // castle's xml link and two fixed values, and plays the end video first when
                    // the profile flag is set.
                    GlobalParameters.Instance.Parameters = new object[] { _castle.XmlLink, 49, 2 };
                    GlobalParameters.Instance.PrinceMaxImpress = _castle.PrinceMaxImpress;
                   

                    if (ProfileManager.Instance.CurrentProfile.PlayVideoEndPart)
                    {
                        GlobalParameters.Instance.VideoSceneParams = new object[]
                        {
                            "Video/LastLevel", MusicCollection.MovieCastleEnter,
                            new System.Action(() =>
                            {
                                Main.ScenesManager.LoadScene("Room");
                            }),true,VideoType.CastleEnter
                        };
                        Main.ScenesManager.LoadScene("VideoPlayer");
                    }
                    else
                    {
                        Main.ScenesManager.LoadScene("Room");
                    }
                    return;
                }
                else
                {
                    Main.Notifications.Show(Tavern.Common.Notifications.NotificationType.MGCost,
                    new Pack()
                    {
                        Parameters = new object[]
                    {
                        _goldToPay, StringUtil.WordWrap(LocalizatorManager.Instance.GetString(_localizatorDescID),40)
                    }
                    }, callback);
                }
            }
        }

        /// <summary>
        /// ховер
        /// </summary>
        public override void OnMouseOverObject()
        {
        }

        /// <summary>
        /// реакция на входа в область кнопки
        /// </summary>
        public override void OnMouseEnterObject()
        {
            // On enter, the cap moves from z -3.09 to -5, and the smoke goes from size 0.25 and
            // speed 0.1 to size 0.45 and speed 1. The smoke changes only when the cap is also
            // assigned, and OnMouseExitObject restores both.
            if (_BowlCap != null)
            {
                _BowlCap.transform.localPosition = new Vector3(-0.23f, 0, -5f);
                if (_BowlSmoke != null)
                {
                    _BowlSmoke.startSize = 0.45f;
                    _BowlSmoke.startSpeed = 1f;
                }
        }
        }

        /// <summary>
        /// реакция на выход из области кнопки
        /// </summary>
        public override void OnMouseExitObject()
        {
            if (_BowlCap != null)
            {
                _BowlCap.transform.localPosition = new Vector3(-0.23f, 0, -3.09f);
                if (_BowlSmoke != null)
                {
                    _BowlSmoke.startSize = 0.25f;
                    _BowlSmoke.startSpeed = 0.1f;
                }
            }
        }
    }
}
