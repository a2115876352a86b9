using System;
using Assets.Scripts.Common.Unity.Utils;
using eSavca.Observer;
using Tavern;
using Tavern.Core;
using Tavern.Common.Unity.Utils;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using Tavern.Core.Profiler;
using Tavern.Core.Localizator;
using UnityEngine;

namespace TavernGame.Notifications.NotificationTypes
{
    /// <summary>
    /// Class MGCost.
    /// </summary>
    // ReSharper disable once InconsistentNaming
    class MGCost : _ANotification
    {

        /// <summary>
        /// The _btn ok
        /// </summary>
        [SerializeField]
        private ThreeStates_Button _btnOk;
        /// <summary>
        /// The _btn cancel
        /// </summary>
        [SerializeField]
        private ThreeStates_Button _btnCancel;

        /// <summary>
        /// The _description
        /// </summary>
        [SerializeField] 
        private TextMesh _description;
        /// <summary>
        /// The _level price
        /// </summary>
        [SerializeField] 
        private TextMesh _levelPrice;

        /// <summary>
        /// The _call on ok
        /// </summary>
        private Action _callOnOk;

        /// <summary>
        /// Called when [event handler].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ERespond"/> instance containing the event data.</param>
        protected override void OnEventHandler(object sender, ERespond e)
        {
            switch ((e as ERespond).Type)
            {
                case "Clicked":
                    // Both listeners come off on the first click, so OK and Cancel cannot both
                    // fire.
                    _btnOk.RemoveEventListener(OnEventHandler);
                    _btnCancel.RemoveEventListener(OnEventHandler);
                    if ((ThreeStates_Button)sender == _btnOk)
                    {
                        DispatchEvent(new ERespond("OnOk"));
                    }
                    else
                    if ((ThreeStates_Button)sender == _btnCancel)
                    {
                        // Cancel moves the map from the mini-game back to the level before the
                        // cancel event goes out.
                        TavernGame.Scenes.GameMap.Map.Instance().moveFromMgToLevel();
                        DispatchEvent(new ERespond("OnCancel"));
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
            SetTextMeshDepth(_levelPrice);

            // Parameters must be an object array holding the price as a boxed int at index 0 and
            // the description at index 1.
            _description.text = ((object)((object[])dataPack.Parameters)[1]).ToString();
            // The price number is passed to WordWrap together with the localized text.
            _levelPrice.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(17), new int[] { (int)((object[])dataPack.Parameters)[0] });

            // The bounds are recalculated after the price text changes so they match the new text.
            _levelPrice.GetComponent<TextBounds>().Recalculate();

            // OK is blocked when the price is above the profile's gold; a price equal to the gold
            // still allows play.
            if ((int)((object[])dataPack.Parameters)[0] > ProfileManager.Instance.CurrentProfile.Gold)
            {
                _btnOk.BlockBtn(true);
            }

            _callOnOk = callOnOk;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Launches this instance.
        /// </summary>
        public override void Launch()
        {
            base.Launch();

            gameObject.SetActive(true);
            transform.localScale = Vector3.zero;
            iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack, "oncomplete", (Action<object>)(xxx => {
                // Both buttons start listening only after the grow-in ends, so nothing can be
                // clicked while the notice animates.
                _btnOk.AddEventListener(OnEventHandler);
                _btnCancel.AddEventListener(OnEventHandler);
            })));

            var point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            point.z = 0;
            transform.position = point;
            iTween.MoveTo(gameObject, iTween.Hash("position", Vector3.zero, "time", 0.4f, "easetype", iTween.EaseType.easeOutSine, "islocal", true, "ignoretimescale", false));
        }

        /// <summary>
        /// Gets the on close action.
        /// </summary>
        /// <value>The on close action.</value>
        public override Action OnCloseAction { get { return _callOnOk; } }

        private void SetTextMeshDepth(TextMesh textMesh)
        {
            textMesh.GetComponent<Renderer>().sortingLayerName = "Notification";
            // Text uses order 2 on the Notification layer.
            textMesh.GetComponent<Renderer>().sortingOrder = 2;
        }
    }
}
