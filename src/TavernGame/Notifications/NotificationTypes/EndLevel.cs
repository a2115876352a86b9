/*
 * Shows the end-of-level result window. Initialize fills the texts from a data pack and hides the
 * window, and Launch plays a good or bad sound and scales the window in. Once the scale-in
 * finishes, the OK button is hooked up and a chain of tweens runs: the building icon drops in, and
 * its landing triggers the three star flags, a shake of the window and a squash-and-stretch of the
 * icon. An OK click dispatches "OnOk", and reading OnCloseAction detaches the button and returns
 * the callback given to Initialize.
 */
using System;
using Tavern.Collections;
using Tavern.Common.Unity.Utils;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using Tavern.Core.Localizator;
using Tavern.Core.Profiler;
using Tavern.Core.Resources;
using UnityEngine;

namespace TavernGame.Notifications.NotificationTypes
{
    class EndLevel : _ANotification
    {
        #region Serialized Fields
        [SerializeField] private ThreeStates_Button _btnOk;
        [SerializeField] private GameObject _emptyFlag;
        [SerializeField] private GameObject _starSilverFlag;
        [SerializeField] private GameObject _starGoldFlag;
        [SerializeField] private TextMesh _levelNameTxt;
        [SerializeField] private TextMesh _congratulationTxt;
        [SerializeField] private TextMesh _star1Txt;
        [SerializeField] private TextMesh _star2Txt;
        [SerializeField] private TextMesh _star3Txt;
        [SerializeField] private TextMesh _servedCustomersTxt;
        [SerializeField] private TextMesh _customersLoosedTxt;
        [SerializeField] private TextMesh _totalGoldTxt;
        [SerializeField] private Transform _containerFlag1;
        [SerializeField] private Transform _containerFlag2;
        [SerializeField] private Transform _containerFlag3;
        [SerializeField] private Transform _buildingContainer;
        [SerializeField] private GameObject _eateryIco;
        [SerializeField] private GameObject _barrelIco;
        [SerializeField] private GameObject _tavernIco;
        #endregion

        /// <summary>
        /// Callback handed in by Initialize and returned unchanged from OnCloseAction.
        /// </summary>
        private Action _callOnOk;
        /// <summary>
        /// Read from pack index 8; ShowBuildingIco maps 0 to the eatery icon, 1 to the barrel icon
        /// and 2 to the tavern icon.
        /// </summary>
        private int _buildingType;
        /// <summary>
        /// One flag per star slot, read from pack indices 5 to 7. When all three are false, Launch
        /// plays the bad ending sound, and ShowFlags uses each flag to choose a gold or empty flag.
        /// </summary>
        private bool[] _starsActive = new bool[3];

        /// <summary>
        /// Expects dataPack.Parameters to hold ints at indices 0 to 4 and 8 to 10 and bools at 5 to
        /// 7; these casts unbox, so a value of any other type throws InvalidCastException.
        /// </summary>
        public override void Initialize(eSavca.Observer.Pack dataPack, Action callOnOk)
        {
            _callOnOk = callOnOk;
            // All eight text meshes are put on the notification sorting layer before any text is
            // written.
            SetTextMeshDepth(_levelNameTxt);
            SetTextMeshDepth(_congratulationTxt);
            SetTextMeshDepth(_star1Txt);
            SetTextMeshDepth(_star2Txt);
            SetTextMeshDepth(_star3Txt);
            SetTextMeshDepth(_servedCustomersTxt);
            SetTextMeshDepth(_customersLoosedTxt);
            SetTextMeshDepth(_totalGoldTxt);

            _levelNameTxt.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(8), new int[] { (int)dataPack.Parameters[0] });
            _congratulationTxt.text = LocalizatorManager.Instance.GetString(9);
            // A value of -1 at index 9 selects string 10 with no number; any other value goes to
            // WordWrap with string 11, like the other two star lines, all at width 15.
            _star1Txt.text = (int)dataPack.Parameters[9] == -1 ? StringUtil.WordWrap(LocalizatorManager.Instance.GetString(10), 15) : StringUtil.WordWrap(LocalizatorManager.Instance.GetString(11), new int[] { (int)dataPack.Parameters[9] }, 15);
            _star2Txt.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(11), new int[] { (int)dataPack.Parameters[1] }, 15);
            _star3Txt.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(11), new int[] { (int)dataPack.Parameters[10] }, 15);
            _servedCustomersTxt.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(13), new int[] { (int)dataPack.Parameters[2] });
            _customersLoosedTxt.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(14), new int[] { (int)dataPack.Parameters[3] });
            _totalGoldTxt.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(15), new int[] { (int)dataPack.Parameters[4] });
            _starsActive[0] = (bool)dataPack.Parameters[5];
            _starsActive[1] = (bool)dataPack.Parameters[6];
            _starsActive[2] = (bool)dataPack.Parameters[7];
            _buildingType = (int)dataPack.Parameters[8];
            // The window stays hidden until Launch activates it.
            gameObject.SetActive(false);
        }

        public override void Launch()
        {
            // When no star is earned the bad ending sound plays; one or more stars play the good
            // one.
            if (!_starsActive[0] && !_starsActive[1] && !_starsActive[2])
            {
                Main.SoundManager.PlaySound(SystemSoundsCollection.BadEndLevel, false, false, false);
            }
            else
            {
                Main.SoundManager.PlaySound(SystemSoundsCollection.GoodEndLevel, false, false, false);
            }
            gameObject.SetActive(true);
            // Starts from zero scale so the 0.5 s easeOutBack tween grows the window to full size
            // with a slight overshoot.
            transform.localScale = Vector3.zero;
            iTween.ScaleTo(gameObject, iTween.Hash(
                "scale", Vector3.one,
                "time", 0.5f,
                "easetype", iTween.EaseType.easeOutBack,
                "oncomplete", new Action<object>(
                    xxx =>
                    {
                        // The OK button is listened to only after the scale-in ends, so clicks
                        // during the animation do nothing.
                        _btnOk.AddEventListener(OnEventHandler);
                        ShowBuildingIco();
                    }
                )
            ));
        }

        public override Action OnCloseAction
        {
            get
            {
                // Reading this property has a side effect: it unhooks the OK button, so the window
                // stops reacting once its close callback has been fetched.
                _btnOk.RemoveEventListener(OnEventHandler);
                return _callOnOk;
            }
        }

        protected override void OnEventHandler(object sender, eSavca.Observer.ERespond e)
        {
            switch (e.Type)
            {
                case "Clicked":
                    // Only a click from the OK button is forwarded, as an "OnOk" event; every
                    // other event type falls to default and is dropped.
                    if ((ThreeStates_Button)sender == _btnOk)
                    {
                        DispatchEvent(new eSavca.Observer.ERespond("OnOk", null));
                    }
                    break;
                default:
                    break;
            }
        }

        private void ShowFlags()
        {
            for (int i = 0; i < 3; i++)
            {
                // An earned star gets a gold flag; otherwise the slot gets an empty flag.
                GameObject flag = _starsActive[i] ? Instantiate(_starGoldFlag) as GameObject : Instantiate(_emptyFlag) as GameObject;
                if (_starsActive[i])
                {
                    Main.SoundManager.PlaySound(SystemSoundsCollection.LevelEndGetStar, true, false, false);
                }
                else
                {
                    Main.SoundManager.PlaySound(SystemSoundsCollection.LevelEndNoStar, false, false, false);
                }
                // Slot index i picks the matching container, so flag 0 goes into _containerFlag1,
                // flag 1 into _containerFlag2 and flag 2 into _containerFlag3.
                switch (i)
                {
                    case 0:
                        flag.transform.parent = _containerFlag1;
                        break;
                    case 1:
                        flag.transform.parent = _containerFlag2;
                        break;
                    case 2:
                        flag.transform.parent = _containerFlag3;
                        break;
                }
                flag.transform.localPosition = Vector3.zero;
                // Each flag is flattened to zero height, then grown back with an elastic ease. It
                // gets its own random duration of 1 to 2 seconds, so the three flags settle at
                // different times.
                flag.transform.localScale = new Vector3(1, 0, 1);
                iTween.ScaleTo(flag, iTween.Hash("y", 1, "easetype", iTween.EaseType.easeOutElastic, "time", UnityEngine.Random.Range(1.0f, 2.0f)));
            }

        }

        private void ShowBuildingIco()
        {
            GameObject building = null;
            // Turns the type from pack index 8 into an instance of the matching icon prefab.
            switch (_buildingType)
            {
                case 0:
                    building = Instantiate(_eateryIco) as GameObject;
                    break;
                case 1:
                    building = Instantiate(_barrelIco) as GameObject;
                    break;
                case 2:
                    building = Instantiate(_tavernIco) as GameObject;
                    break;
            }
            building.transform.parent = _buildingContainer;
            // The icon starts 3 units above its container and falls to local y 0 in 0.15 s;
            // easeInQuart makes it speed up as it lands.
            building.transform.localPosition = new Vector3(0, 3, 0);
            building.transform.localScale = new Vector3(1, 1, 1);
            iTween.MoveTo(building, iTween.Hash("y", 0, "time", 0.15f, "easetype", iTween.EaseType.easeInQuart, "islocal", true,
                "oncomplete", new Action<object>(
                    x =>
                    {
                        // On landing, the flags appear and the whole window shakes. The icon
                        // squashes to 1.25 wide by 0.75 tall, then springs back to 1 over 2 s.
                        ShowFlags();
                        iTween.ShakePosition(gameObject, iTween.Hash("y", 0.4f, "time", 0.25f));
                        iTween.ScaleTo(building, iTween.Hash("y", 0.75f, "x", 1.25f, "easetype", iTween.EaseType.easeOutBack, "time", 0.25f
                            , "oncomplete", new Action<object>(
                                xx =>
                                {
                                    iTween.ScaleTo(building, iTween.Hash("y", 1, "x", 1, "easetype", iTween.EaseType.easeOutElastic, "time", 2f));
                                }
                            )));
                    }
                )));
        }

        /// <summary>
        /// Puts the text renderer on the "Notification" sorting layer at order 2, so the text is
        /// sorted with the window instead of on the default layer.
        /// </summary>
        private void SetTextMeshDepth(TextMesh textMesh)
        {
            textMesh.GetComponent<Renderer>().sortingLayerName = "Notification";
            textMesh.GetComponent<Renderer>().sortingOrder = 2;
        }
    }
}
