/*
 * Plain tutorial text window that closes on a mouse release. Initialize reads two localized string
 * ids and a target position from the pack. Launch slides the window up to that position,
 * subscribes to the skip checkbox when the slide ends and arms click-to-close one second after
 * launch. Update then turns the next release that is not a checkbox click into OnOk.
 */
namespace TavernGame.Notifications.NotificationTypes.Tutorial
{
    using System;
    using Tavern.Collections;
    using Tavern.Common.Unity.Utils;
    using Tavern.Core.Localizator;
    using UnityEngine;
    using eSavca.Observer;

    public class TutorialStandardWindow : _ANotification
    {
        [SerializeField]
        private TextMesh _descriptionMess;

        [SerializeField]
        private TextMesh _closingTipMess;

        [SerializeField]
        private SkipTutorCheckBox _checkBox;

        private Action _callOnOk;

        private bool _clickToClose;

        private bool _checkBoxClick;

        private Vector3 _windowPos = Vector3.zero;

        /// <summary>
        /// Only CheckBox:Click is handled; it marks the coming mouse release as belonging to the
        /// checkbox.
        /// </summary>
        protected override void OnEventHandler(object sender, ERespond e)
        {
            switch (e.Type)
            {
                case "CheckBox:Click":
                    this._checkBoxClick = true;
                    break;
            }
        }

        public override void Initialize(Pack dataPack, Action callOnOk)
        {
            this._callOnOk = callOnOk;
            // text
            this._descriptionMess.GetComponent<Renderer>().sortingLayerName = "Notification";
            this._descriptionMess.GetComponent<Renderer>().sortingOrder = 2;
            // Pack parameters: [0] description string id and [1] closing tip string id, both
            // wrapped with a width of 37, and [2] the window's target position.
            this._descriptionMess.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString((int)((object[])dataPack.Parameters)[0]), 37);
            // text
            this._closingTipMess.GetComponent<Renderer>().sortingLayerName = "Notification";
            this._closingTipMess.GetComponent<Renderer>().sortingOrder = 2;
            this._closingTipMess.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString((int)((object[])dataPack.Parameters)[1]), 37);
            this._windowPos = (Vector3)((object[])dataPack.Parameters)[2];
            this.gameObject.SetActive(false);
        }

        public override void Launch()
        {
            Main.SoundManager.PlaySound(SystemSoundsCollection.PopupWindowInfo);
            SystemManagers.Tutorial.TutorialManager.Instance.TutorialWindowOn = true;
            // GO Active
            this.gameObject.SetActive(true);
            // ani
            this.transform.localPosition = new Vector3(this._windowPos.x, -20, this._windowPos.z);
            // Starts at y = -20 with the target x and z and rises to the target y over 0.5 s in
            // real time, so a zero time scale does not stall it.
            iTween.MoveTo(
                this.gameObject,
                iTween.Hash(
                    "y",
                    this._windowPos.y,
                    "time",
                    0.5f,
                    "easetype",
                    iTween.EaseType.easeOutBack,
                    "ignoretimescale",
                    true,
                    "oncomplete",
                    new Action<object>(
                        xxx =>
                        {
                            this._checkBox.AddEventListener(OnEventHandler);
                        })));
            // The one-second delay runs alongside the slide, so clicks during the first second
            // never close the window.
            StartCoroutine(Utils.SecondsMethod(1f, () =>
            {
                this._clickToClose = true;
                return;
            }));
            return;
        }

        public override Action OnCloseAction
        {
            get { return this._callOnOk; }
        }

        private void Update()
        {
            if (!this._clickToClose)
            {
                return;
            }
            if (Input.GetMouseButtonUp(0))
            {
                // Closing is deferred through Utils.FramedMethod so a checkbox click on the same
                // release can set _checkBoxClick first, in which case only the flag is cleared.
                // Otherwise click-to-close is disarmed, the checkbox listener is removed and OnOk
                // is dispatched.
                StartCoroutine(Utils.FramedMethod(() =>
                {
                    if (this._checkBoxClick)
                    {
                        this._checkBoxClick = false;
                        return;
                    }
                    this._clickToClose = false;
                    this._checkBox.RemoveEventListener(OnEventHandler);
                    DispatchEvent(new ERespond("OnOk"));
                }));
            }
        }
    }
}
