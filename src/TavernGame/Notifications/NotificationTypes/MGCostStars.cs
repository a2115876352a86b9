using System;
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
    /// Class MGCostStars.
    /// </summary>
    // ReSharper disable once InconsistentNaming
    class MGCostStars : _ANotification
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
                    // Both listeners come off on the first click, so only one result is ever
                    // dispatched.
                    _btnOk.RemoveEventListener(OnEventHandler);
                    _btnCancel.RemoveEventListener(OnEventHandler);
                    if ((ThreeStates_Button)sender == _btnOk)
                    {
                        DispatchEvent(new ERespond("OnOk"));
                    }
                    else
                    if ((ThreeStates_Button)sender == _btnCancel)
                    {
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

            _description.text = ((object)((object[])dataPack.Parameters)[1]).ToString();
            // The same parameter layout as the gold version is used, but the price is checked
            // against stars.
            _levelPrice.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(298), new int[] { (int)((object[])dataPack.Parameters)[0] });

            // OK is blocked when the price is above the profile's stars; an equal amount still
            // allows play.
            if ((int)((object[])dataPack.Parameters)[0] > ProfileManager.Instance.CurrentProfile.Star)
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
                // The buttons listen only once scaling ends, which blocks clicks during the
                // animation.
                _btnOk.AddEventListener(OnEventHandler);
                _btnCancel.AddEventListener(OnEventHandler);
            })));

            // The notice appears at the pointer and moves to the local origin.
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
            textMesh.GetComponent<Renderer>().sortingOrder = 2;
        }
    }
}
