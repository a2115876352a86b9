/*
 * Shows a single-button message window that flies in from the pointer. Launch places it at the
 * mouse's world position, then moves it to local zero while scaling it up from nothing. The OK
 * button is hooked up only after the scale-in, and its click dispatches "OnOk".
 */
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using Tavern.Core.Localizator;
using UnityEngine;

namespace TavernGame.Notifications.NotificationTypes
{
    public class InDeveloping : _ANotification
    {
        [SerializeField]
        private ThreeStates_Button _btnOk;
        [SerializeField]
        private TextMesh _descriptionMess;
        private System.Action _callOnOk;

        public override void Initialize(eSavca.Observer.Pack dataPack, System.Action callOnOk)
        {
            _callOnOk = callOnOk;
            _descriptionMess.GetComponent<Renderer>().sortingLayerName = "Notification";
            _descriptionMess.GetComponent<Renderer>().sortingOrder = 2;
            _descriptionMess.text = LocalizatorManager.Instance.GetString(27);
            gameObject.SetActive(false);
        }

        public override void Launch()
        {
            // Activated before base.Launch runs, the reverse of the order in ExitWindow.
            gameObject.SetActive(true);
            base.Launch();
            transform.localScale = Vector3.zero;
            iTween.ScaleTo(gameObject, iTween.Hash(
                "scale", Vector3.one,
                "time", 0.5f,
                "easetype", iTween.EaseType.easeOutBack,
                "oncomplete", new System.Action<object>(
                    xxx =>
                    {
                        _btnOk.AddEventListener(OnEventHandler);
                    }
                )
            ));
            var mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // z is zeroed so the window stays in the 2D plane instead of taking the camera's depth
            // from ScreenToWorldPoint.
            mousePos.z = 0;
            transform.position = mousePos;
            // Glides to its local origin in 0.4 s while the 0.5 s scale tween runs;
            // ignoretimescale set to false keeps the move tied to Time.timeScale.
            iTween.MoveTo(gameObject, iTween.Hash("position", Vector3.zero, "time", 0.4f, "easetype", iTween.EaseType.easeOutSine, "islocal", true, "ignoretimescale", false));
        }

        public override System.Action OnCloseAction
        {
            // Hands back the Initialize callback unchanged.
            get { return _callOnOk; }
        }

        protected override void OnEventHandler(object sender, eSavca.Observer.ERespond e)
        {
            switch (e.Type)
            {
                case "Clicked":
                    if ((ThreeStates_Button)sender == _btnOk)
                    {
                        DispatchEvent(new eSavca.Observer.ERespond("OnOk", null));
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
