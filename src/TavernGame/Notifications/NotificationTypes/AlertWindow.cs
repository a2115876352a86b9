/*
 * Popup with a single OK button and a message taken from the first element of the data pack's
 * parameter array. Initialize stores the close callback, styles and wraps the text, and hides the
 * object. Launch plays a sound, scales the window up from zero while sliding it from the cursor to
 * local zero, and only then wires the OK button. Clicking OK dispatches OnOk, which
 * NotificationManager answers by calling OnCloseAction and destroying the window.
 */
using System;
using Assets.Scripts.Common.Unity.Utils;
using eSavca.Observer;

using Tavern.Common.Unity.Utils;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using Tavern.Core.Localizator;
using UnityEngine;
using TavernGame.Notifications;
using TavernGame.Notifications.NotificationTypes;
using Tavern.Collections;

namespace TavernGame.Notifications.NotificationTypes
{
    public class AlertWindow : _ANotification
    {
        [SerializeField]
        private ThreeStates_Button _btnOk;
        [SerializeField]
        private TextMesh _descriptionMess;

        public override System.Action OnCloseAction
        {
            get { return _callOnOk; }
        }

        private Action _callOnOk;


        /// <summary>
        /// dataPack.Parameters must be an object[] whose element 0 is a string; otherwise the casts
        /// throw.
        /// </summary>
        public override void Initialize(Pack dataPack, Action callOnOk)
        {
            _callOnOk = callOnOk;

            // This puts the text on the Notification sorting layer at order 2 so it renders with
            // the window.
            _descriptionMess.GetComponent<Renderer>().sortingLayerName = "Notification";
            _descriptionMess.GetComponent<Renderer>().sortingOrder = 2;
            
            _descriptionMess.text = StringUtil.WordWrap((string) ((object[]) dataPack.Parameters)[0], 33);
            gameObject.SetActive(false);
        }

        public override void Launch()
        {
            Main.SoundManager.PlaySound(SystemSoundsCollection.BadCastleEndLevel);

            gameObject.SetActive(true);
            transform.localScale = Vector3.zero;
            iTween.ScaleTo (gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack, "oncomplete", new Action<object>((xxx) => 
                {
                    // The button gets its listener only after the scale-in completes, so clicks
                    // during the animation are not handled.
                    _btnOk.AddEventListener(OnEventHandler);
                })));

            // The window starts at the cursor's world point with z forced to 0, then MoveTo slides
            // it to local zero over 0.4 seconds.
            var mousePosWorld = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            mousePosWorld.z = 0;
            transform.position = mousePosWorld;
            iTween.MoveTo(gameObject, iTween.Hash("position", Vector3.zero, "time", 0.4f, "easetype", iTween.EaseType.easeOutSine, "islocal", true, "ignoretimescale", false));
        }

        protected override void OnEventHandler(object sender, ERespond e)
        {
            switch (e.Type)
            {
                case "Clicked":
                    if ((ThreeStates_Button) sender == _btnOk)
                    {
                        DispatchEvent(new ERespond("OnOk", null));
                    }
                    break;
            }
        }
    }
}
