/*
 * Shows an end-of-round popup with three counters, each paired with an icon for one of six item
 * kinds. The data pack holds six int entries in the fixed order tomato, corn, carrots, egg,
 * cheese, meat, and a negative entry means the kind is absent. Initialize scans them in order,
 * placing the first three non-negative entries into the three containers and storing their amounts
 * in _v1Value, _v2Value and _v3Value, and it resets the counter texts to "0". Launch plays a sound
 * and grows the popup from zero scale. When the grow ends it attaches the OK listener and animates
 * each counter up to its stored amount. A click detaches the listener and dispatches "OnOk".
 */
using System;
using System.Globalization;
using Tavern;
using Tavern.Collections;
using Tavern.Common.Unity.Utils;
using Tavern.Core;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using Tavern.Core.Localizator;
using Tavern.Core.Profiler;
using UnityEngine;
using eSavca.Observer;

namespace TavernGame.Notifications.NotificationTypes
{
    /// <summary>
    /// Class MGEndVegetables.
    /// </summary>
    // ReSharper disable once InconsistentNaming
    class MGEndVegetables : _ANotification
    {
        /// <summary>
        /// The _btn ok
        /// </summary>
        [SerializeField]
        private ThreeStates_Button _btnOk;
        /// <summary>
        /// The _description
        /// </summary>
        [SerializeField]
        private TextMesh _description;

        /// <summary>
        /// The _v1
        /// </summary>
        [SerializeField]
        private TextMesh _v1;
        /// <summary>
        /// The _v2
        /// </summary>
        [SerializeField]
        private TextMesh _v2;
        /// <summary>
        /// The _v3
        /// </summary>
        [SerializeField]
        private TextMesh _v3;

        /// <summary>
        /// The _tomato
        /// </summary>
        [SerializeField]
        private GameObject _tomato;
        /// <summary>
        /// The _corn
        /// </summary>
        [SerializeField]
        private GameObject _corn;
        /// <summary>
        /// The _carrots
        /// </summary>
        [SerializeField]
        private GameObject _carrots;
        /// <summary>
        /// The _egg
        /// </summary>
        [SerializeField]
        private GameObject _egg;
        /// <summary>
        /// The _cheese
        /// </summary>
        [SerializeField]
        private GameObject _cheese;
        /// <summary>
        /// The _meat
        /// </summary>
        [SerializeField]
        private GameObject _meat;

        /// <summary>
        /// The _v1 container
        /// </summary>
        [SerializeField]
        private Transform _v1Container;
        /// <summary>
        /// The _v2 container
        /// </summary>
        [SerializeField]
        private Transform _v2Container;
        /// <summary>
        /// The _v3 container
        /// </summary>
        [SerializeField]
        private Transform _v3Container;

        /// <summary>
        /// The _call on ok
        /// </summary>
        private Action _callOnOk;

        /// <summary>
        /// The _v1 value
        /// </summary>
        private int _v1Value = 0;
        /// <summary>
        /// The _v2 value
        /// </summary>
        private int _v2Value = 0;
        /// <summary>
        /// The _v3 value
        /// </summary>
        private int _v3Value = 0;

        /// <summary>
        /// Called when [event handler].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ERespond"/> instance containing the event data.</param>
        protected override void OnEventHandler(object sender, ERespond e)
        {
            // Only "Clicked" is handled.
            switch ((e as ERespond).Type)
            {
                case "Clicked":
                    // Detached before the sender test, so later clicks do nothing until the next
                    // Launch.
                    _btnOk.RemoveEventListener(OnEventHandler);
                    if ((ThreeStates_Button)sender == _btnOk)
                    {
                        DispatchEvent(new ERespond("OnOk"));
                    }
                    break;
            }
        }

        /// <summary>
        /// Initializes the specified data pack.
        /// </summary>
        /// <param name="dataPack">The data pack.</param>
        /// <param name="callOnOk">The call on ok.</param>
        public override void Initialize(Pack dataPack, Action callOnOk)
        {
            SetTextMeshDepth(_description);
            SetTextMeshDepth(_v1);
            SetTextMeshDepth(_v2);
            SetTextMeshDepth(_v3);

            // The localized description is wrapped at 40.
            _description.text = LocalizatorManager.Instance.GetString(18).WordWrap(40);

            // C# evaluates the nested calls innermost first, so slot 1 scans from index 0, slot 2
            // from the index after slot 1's match, and slot 3 after slot 2's. For example, with
            // entries {-1, 7, -1, 3, 12, -1}, slot 1 gets corn 7 and returns 2, slot 2 gets egg 3
            // and returns 4, and slot 3 gets cheese 12.
            FillContainer(_v3Container, dataPack, FillContainer(_v2Container, dataPack, FillContainer(_v1Container, dataPack, 0, ref _v1Value), ref _v2Value), ref _v3Value);

            // Counters read "0" while hidden and during the grow, until Launch sets or animates
            // them.
            _v1.text = "0";
            _v2.text = "0";
            _v3.text = "0";

            _callOnOk = callOnOk;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Launches this instance.
        /// </summary>
        public override void Launch()
        {
            Main.SoundManager.PlaySound(SystemSoundsCollection.PopupWindowMgEnd, false, false, false);

            gameObject.SetActive(true);
            transform.localScale = Vector3.zero;
            // The counters start only in this completion callback, after the 0.5 s grow.
            iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack, "oncomplete", (Action<object>)(xxx => {
                _btnOk.AddEventListener(OnEventHandler);

                // Amounts above 1 count up over a random 0.5 to 0.75 s, since 0.25 is added to a
                // range of 0.25 to 0.5, and amounts of 0 or 1 are written directly.
                if (_v1Value > 1)
                {
                    iTween.ValueTo(_v1.gameObject,
                        iTween.Hash("from", 0,
                            "to", _v1Value,
                            "time", 0.25f + UnityEngine.Random.Range(0.25f, 0.5f),
                            "onupdate", (Action<object>)(x1 => {
                                // The tween passes floats, so flooring keeps the displayed text a
                                // whole number.
                                _v1.text = Mathf.Floor((float)x1).ToString(CultureInfo.InvariantCulture);
                            })
                        ));
                }
                else
                {
                    _v1.text = _v1Value.ToString(CultureInfo.InvariantCulture);
                }

                if (_v2Value > 1)
                {
                    iTween.ValueTo(_v2.gameObject,
                        iTween.Hash("from", 0,
                            "to", _v2Value,
                            "time", 0.25f + UnityEngine.Random.Range(0.25f, 0.5f),
                            "onupdate", (Action<object>)(x2 => {
                                _v2.text = Mathf.Floor((float)x2).ToString(CultureInfo.InvariantCulture);
                            })
                        ));
                }
                else
                {
                    _v2.text = _v2Value.ToString(CultureInfo.InvariantCulture);
                }

                if (_v3Value > 1)
                {
                    iTween.ValueTo(_v3.gameObject,
                        iTween.Hash("from", 0,
                            "to", _v3Value,
                            "time", 0.25f + UnityEngine.Random.Range(0.25f, 0.5f),
                            "onupdate", (Action<object>)(x3 => {
                                _v3.text = Mathf.Floor((float)x3).ToString(CultureInfo.InvariantCulture);
                            })
                        ));
                }
                else
                {
                    _v3.text = _v3Value.ToString(CultureInfo.InvariantCulture);
                }
            })));
        }

        /// <summary>
        /// Gets the on close action.
        /// </summary>
        /// <value>The on close action.</value>
        public override Action OnCloseAction { get { return _callOnOk; } }

        private void SetTextMeshDepth(TextMesh textMesh)
        {
            textMesh.GetComponent<Renderer>().sortingLayerName = "Notification";
            // These texts and the cloned icons all use order 3 on the "Notification" layer.
            textMesh.GetComponent<Renderer>().sortingOrder = 3;
        }

        /// <summary>
        /// Returns one past the matched index so the next call can continue the scan from there, or
        /// 0 when no entry from startFromPos to 5 is non-negative, in which case vValue is left
        /// unchanged.
        /// </summary>
        private int FillContainer(Transform container, Pack dataVegetables, int startFromPos, ref int vValue)
        {
            for (var i = startFromPos; i <= 5; i++)
            {
                // Each Parameters element read must be a boxed int, and the first non-negative one
                // wins.
                if ((int)((object[])dataVegetables.Parameters)[i] >= 0)
                {
                    vValue = (int)((object[])dataVegetables.Parameters)[i];

                    GameObject g1 = null;
                    // The index picks the icon kind in the fixed tomato, corn, carrots, egg,
                    // cheese, meat order.
                    switch (i)
                    {
                        case 0:
                            g1 = Instantiate(_tomato);
                            break;
                        case 1:
                            g1 = Instantiate(_corn);
                            break;
                        case 2:
                            g1 = Instantiate(_carrots);
                            break;
                        case 3:
                            g1 = Instantiate(_egg);
                            break;
                        case 4:
                            g1 = Instantiate(_cheese);
                            break;
                        case 5:
                            g1 = Instantiate(_meat);
                            break;
                    }

                    // The icon is centred in its container and given the same sorting layer and
                    // order as the counters.
                    g1.transform.parent = container;
                    g1.transform.localPosition = Vector3.zero;
                    g1.GetComponent<Renderer>().sortingLayerName = "Notification";
                    g1.GetComponent<Renderer>().sortingOrder = 3;
                    g1.layer = LayerMask.NameToLayer("Notifications");

                    // Stops after the first match, so each call fills exactly one icon.
                    return i + 1;
                }
            }

            return 0;
        }
    }
}
