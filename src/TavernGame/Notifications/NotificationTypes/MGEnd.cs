/*
 * Shows an end-of-round popup with a localized description wrapped at 40 and a value from the data
 * pack, with one OK button. Initialize fills the texts and hides the popup, and Launch plays a
 * sound, then grows the popup from zero scale. The OK listener is attached only when the grow
 * ends. A click detaches it and dispatches "OnOk", and OnCloseAction returns the stored callback.
 */
using System;
using eSavca.Observer;
using Tavern;
using Tavern.Core;
using Tavern.Common.Unity.Utils;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using Tavern.Core.Profiler;
using Tavern.Core.Localizator;
using UnityEngine;
using Tavern.Collections;

namespace TavernGame.Notifications.NotificationTypes
{
    // ReSharper disable once InconsistentNaming
    class MGEnd : _ANotification
    {
        [SerializeField]
        private ThreeStates_Button _btnOk;
        [SerializeField]
        private TextMesh _description;
        [SerializeField]
        private TextMesh _levelPrice;

        private Action _callOnOk;

        protected override void OnEventHandler(object sender, ERespond e)
        {
            switch ((e as ERespond).Type)
            {
                case "Clicked":
                    // Removed before the sender check, so only the first click is acted on.
                    _btnOk.RemoveEventListener(OnEventHandler);
                    if ((ThreeStates_Button)sender == _btnOk)
                    {
                        DispatchEvent(new ERespond("OnOk"));
                    }
                    break;
            }
        }

        public override void Initialize(Pack dataPack, Action callOnOk)
        {
            SetTextMeshDepth(_description);
            SetTextMeshDepth(_levelPrice);

            _description.text = LocalizatorManager.Instance.GetString(18).WordWrap(40);
            // Element 0 of the Parameters object array is shown through ToString, so any type is
            // accepted.
            _levelPrice.text = (((object[])dataPack.Parameters)[0]).ToString();

            _callOnOk = callOnOk;
            gameObject.SetActive(false);
        }

        public override void Launch()
        {
            Main.SoundManager.PlaySound(SystemSoundsCollection.PopupWindowMgEnd, false, false, false);

            gameObject.SetActive(true);
            transform.localScale = Vector3.zero;
            // Grows over 0.5 s, and the listener is added only in the completion callback.
            iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack, "oncomplete", (Action<object>)(xxx => {
                _btnOk.AddEventListener(OnEventHandler);
            })));
        }

        public override Action OnCloseAction { get { return _callOnOk; } }

        private void SetTextMeshDepth(TextMesh textMesh)
        {
            textMesh.GetComponent<Renderer>().sortingLayerName = "Notification";
            // Both texts use order 2 on the "Notification" layer.
            textMesh.GetComponent<Renderer>().sortingOrder = 2;
        }
    }
}
