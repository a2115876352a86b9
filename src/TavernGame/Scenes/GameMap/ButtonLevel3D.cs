/*
 * Drives a level button on the game map. Initialize stores the level data and six ingredient
 * costs. Hovering spawns a tooltip, and LateUpdate removes it once hover calls stop. A click plays
 * a sound, then either asks the player to confirm the cost or, for a free level, proceeds at once.
 * Proceeding subtracts the costs from the current profile, saves it and hands the level data on
 * through GlobalParameters. It then loads the Room scene, preceded by an entry video for level
 * counts 5, 19 and 34 when the profile's matching flag is set.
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
    class ButtonLevel3D : Tavern.Core.HighlightingSystem.View3D._AButton3D
    {
        [SerializeField]
        private GameObject _toolTipPrefab;
        /// <summary>
        /// Ingredient costs of the level. They are shown in the tooltip and the confirmation, and
        /// subtracted from the profile on entry.
        /// </summary>
        private int _tomato;
        private int _corn;
        private int _carrots;
        private int _cheese;
        private int _egg;
        private int _meat;
        private int _levelCount;
        private int _buildingType;
        private GameObject _toolTip;
        /// <summary>
        /// True when no cost is positive, so a click skips the confirmation.
        /// </summary>
        private bool _emptyEnter;
        private StarsProps _starProps;
        private string _levelXmlLink = string.Empty;

        /// <summary>
        /// True while a tooltip is shown. _mSwitcher is set by each hover call and cleared by
        /// LateUpdate, and together the two flags detect the first frame without hover.
        /// </summary>
        private bool _mOver;
        private bool _mSwitcher;

        /// <summary>
        /// Инициализация 
        /// </summary>
        internal void Initialize(
            string xmlLink, int tomato, int corn, int carrots,
            int cheese, int egg, int meat, int levelCount, int buildingType, StarsProps starsProps)
        {
            _levelXmlLink = xmlLink;
            _levelCount = levelCount;
            _buildingType = buildingType;
            _starProps = starsProps;
            _tomato = tomato;
            _corn = corn;
            _carrots = carrots;
            _cheese = cheese;
            _egg = egg;
            _meat = meat;
            // Zero or negative costs count as free. For example, all six at 0 give true and the
            // click runs the callback directly, while a tomato cost of 2 gives false and the
            // confirmation is shown.
            _emptyEnter = (_tomato <= 0 && _corn <= 0 && _carrots <= 0 && _cheese <= 0 && _egg <= 0 && _meat <= 0);
            InfoLabel = string.Empty;
            HighlightColor = Color.blue;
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
            // Listeners get the click event before any cost handling.
            DispatchEvent(new ERespond("OnMouseButtonClick"));
            // Runs once the cost is accepted or skipped. It subtracts each cost without comparing
            // it against the amount the profile holds.
            System.Action callback = (() =>
            {
                ProfileManager.Instance.CurrentProfile.Tomato -= _tomato;
                ProfileManager.Instance.CurrentProfile.Corn -= _corn;
                ProfileManager.Instance.CurrentProfile.Carrots -= _carrots;
                ProfileManager.Instance.CurrentProfile.Cheese -= _cheese;
                ProfileManager.Instance.CurrentProfile.Egg -= _egg;
                ProfileManager.Instance.CurrentProfile.Meat -= _meat;
                // The profile is saved before the event and the scene change, so the deduction
                // persists.
                ProfileManager.Instance.SaveProfile();
                ProfileManager.Instance.DispatchEvent(new ERespond("ResoursesNormal"));

                // Consumers read this array by position: xml link, level count, building type,
                // star collection, then gold for the first, second and third star. Keep this order
                // in step with whatever reads it.
                GlobalParameters.Instance.Parameters = new object[] { _levelXmlLink, _levelCount, _buildingType, _starProps.Collection, _starProps.GoldForTheStar.FirstStar, _starProps.GoldForTheStar.SecondStar, _starProps.GoldForTheStar.ThirdStar };
                // Level counts 5, 19 and 34 may play an entry video first; every other level goes
                // straight to Room.
                switch (_levelCount)
                {
                    case 5:
                        // The video parameters carry the clip path, its music, an action that
                        // loads Room afterwards, a flag and the video type. Only VideoPlayer is
                        // loaded here; the Room load is left to that action.
                        if (ProfileManager.Instance.CurrentProfile.PlayVideoBoss1)
                        {
                            GlobalParameters.Instance.VideoSceneParams = new object[]
                    {
                        "Video/Boss1Enter", MusicCollection.MovieBoss1Enter,
                        new System.Action(() =>
                        {
                            Main.ScenesManager.LoadScene("Room");
                        }),true,VideoType.Boss1Enter
                    };
                            Main.ScenesManager.LoadScene("VideoPlayer");
                        }
                        else
                        {
                            Main.ScenesManager.LoadScene("Room");
                        }
                        break;
                    case 19:
                        if (ProfileManager.Instance.CurrentProfile.PlayVideoBoss2)
                        {
                            GlobalParameters.Instance.VideoSceneParams = new object[]
                    {
                        "Video/Boss2Enter", MusicCollection.MovieBoss2Enter,
                        new System.Action(() =>
                        {
                            Main.ScenesManager.LoadScene("Room");
                        }),true,VideoType.Boss2Enter
                    };
                            Main.ScenesManager.LoadScene("VideoPlayer");
                        }
                        else
                        {
                            Main.ScenesManager.LoadScene("Room");
                        }
                        break;
                    case 34:
                        if (ProfileManager.Instance.CurrentProfile.PlayVideoBoss3)
                        {
                            GlobalParameters.Instance.VideoSceneParams = new object[]
                    {
                        "Video/Boss3Enter", MusicCollection.MovieBoss3Enter,
                        new System.Action(() =>
                        {
                            Main.ScenesManager.LoadScene("Room");
                        }),true,VideoType.Boss3Enter
                    };
                            Main.ScenesManager.LoadScene("VideoPlayer");
                        }
                        else
                        {
                            Main.ScenesManager.LoadScene("Room");
                        }
                        break;
                    default:
                        Main.ScenesManager.LoadScene("Room");
                        break;
                }
            });
            // Played on every click, before either the confirmation or the direct entry.
            Main.SoundManager.PlaySound(MapSoundsCollection.LevelItemOnItemPress, false, false, false);
            if (!_emptyEnter)
            {
                // The confirmation receives the six costs in the same order Initialize takes them,
                // and runs callback on acceptance.
                Main.Notifications.Show(Tavern.Common.Notifications.NotificationType.LevelVegetablesCost,
                    new Pack() { Parameters = new object[] { _tomato, _corn, _carrots, _cheese, _egg, _meat } }, callback);
            }
            else
            {
                callback();
            }
        }

        /// <summary>
        /// Detects the end of hover. If OnMouseOverObject set _mSwitcher since the last LateUpdate,
        /// the flag is consumed and the tooltip stays. If a LateUpdate finds the flag clear while
        /// _mOver is set, it treats the pointer as gone and runs OnMouseExitObject.
        /// </summary>
        private void LateUpdate()
        {
            if (_mSwitcher)
            {
                _mSwitcher = false;
                return;
            }
            if (_mOver)
            {
                OnMouseExitObject();
            }
        }
        /// <summary>
        /// ховер
        /// </summary>
        public override void OnMouseOverObject()
        {
            // Set on every hover call, not just the first, so LateUpdate keeps seeing activity.
            _mSwitcher = true;
            if (!_mOver)
            {
                _mOver = true;
                // Only one tooltip exists at a time, because a new one is created only while
                // _mOver is false.
                _toolTip = Instantiate(_toolTipPrefab);
                // The tooltip is parented to the button's parent, so the offset of 0.5 downward is
                // measured from that parent's origin, not from the button.
                _toolTip.transform.parent = this.transform.parent;
                _toolTip.transform.localPosition = new Vector3(0.0f, -0.5f, 0.0f);
                _toolTip.transform.localEulerAngles = Vector3.zero;
                _toolTip.GetComponent<LevelToolTip.LevelItemToolTip>().Initialize(_levelCount, _tomato, _corn, _carrots, _cheese, _egg, _meat);
            }
        }

        /// <summary>
        /// реакция на входа в область кнопки
        /// </summary>
        public override void OnMouseEnterObject()
        {
        }

        /// <summary>
        /// реакция на выход из области кнопки
        /// </summary>
        public override void OnMouseExitObject()
        {
            // Clearing _mOver lets the next hover create a fresh tooltip.
            _mOver = false;
            if (_toolTip != null)
            {
                Destroy(_toolTip);
            }
        }

        /// <summary>
        /// Returns false at the first ingredient the profile holds less of than the cost, and true
        /// when all six are covered. Equal amounts pass; for example, 3 tomatoes against a cost of
        /// 3.
        /// </summary>
        private bool CheckForResource()
        {
            if (ProfileManager.Instance.CurrentProfile.Tomato < _tomato)
            {
                return false;
            }
            if (ProfileManager.Instance.CurrentProfile.Corn < _corn)
            {
                return false;
            }
            if (ProfileManager.Instance.CurrentProfile.Carrots < _carrots)
            {
                return false;
            }
            if (ProfileManager.Instance.CurrentProfile.Cheese < _cheese)
            {
                return false;
            }
            if (ProfileManager.Instance.CurrentProfile.Egg < _egg)
            {
                return false;
            }
            if (ProfileManager.Instance.CurrentProfile.Meat < _meat)
            {
                return false;
            }
            return true;
        }
    }
}
