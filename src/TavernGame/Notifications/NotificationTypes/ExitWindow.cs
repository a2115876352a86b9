/*
 * Shows a confirmation window with OK and Cancel buttons. Initialize sets the localized message
 * and hides the window, and Launch scales it in. Once that animation ends, game time is frozen and
 * both buttons are hooked up. Any click restores time, unhooks both buttons and dispatches "OnOk"
 * or "OnCancel", depending on which button sent it.
 */
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using Tavern.Core.Localizator;
using UnityEngine;

namespace TavernGame.Notifications.NotificationTypes
{
    public class ExitWindow : _ANotification
    {
        [SerializeField]
        private ThreeStates_Button _btnOk;
        [SerializeField]
        private ThreeStates_Button _btnCancel;
        [SerializeField]
        private TextMesh _descriptionMess;
        private System.Action _callOnOk;

        public override void Initialize(eSavca.Observer.Pack dataPack, System.Action callOnOk)
        {
            _callOnOk = callOnOk;
            _descriptionMess.GetComponent<Renderer>().sortingLayerName = "Notification";
            _descriptionMess.GetComponent<Renderer>().sortingOrder = 2;
            _descriptionMess.text = LocalizatorManager.Instance.GetString(37);
            gameObject.SetActive(false);
        }

        public override void Launch()
        {
            base.Launch();
            gameObject.SetActive(true);
            transform.localScale = Vector3.zero;
            iTween.ScaleTo(gameObject, iTween.Hash(
                "scale", Vector3.one,
                "time", 0.5f,
                "easetype", iTween.EaseType.easeOutBack,
                "oncomplete", new System.Action<object>(
                    xxx =>
                    {
                        // Time is stopped only after the scale-in completes, so the tween that
                        // runs on scaled time has already finished.
                        Time.timeScale = 0.0f;
                        _btnOk.AddEventListener(OnEventHandler);
                        _btnCancel.AddEventListener(OnEventHandler);
                    }
                )
            ));
        }

        public override System.Action OnCloseAction
        {
            // Returns the same stored callback whichever button was pressed; the two outcomes
            // differ only in the dispatched event type.
            get { return _callOnOk; }
        }

        protected override void OnEventHandler(object sender, eSavca.Observer.ERespond e)
        {
            switch (e.Type)
            {
                case "Clicked":
                    // Time is restored and both listeners are removed before dispatching, so a
                    // second click cannot raise another event.
                    Time.timeScale = 1.0f;
                    _btnOk.RemoveEventListener(OnEventHandler);
                    _btnCancel.RemoveEventListener(OnEventHandler);
                    if ((ThreeStates_Button)sender == _btnOk)
                    {
                        DispatchEvent(new eSavca.Observer.ERespond("OnOk", null));
                    }

                    if ((ThreeStates_Button)sender == _btnCancel)
                    {
                        DispatchEvent(new eSavca.Observer.ERespond("OnCancel", null));
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
