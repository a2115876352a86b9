/*
 * Intro prompt that asks whether to play the tutorial. Initialize sets the localized, wrapped text
 * and hides the window. Launch plays a popup sound and scales the window in, attaching the button
 * listeners when the animation completes. The answer is written to the current profile's
 * TutorialCurrentIndex, saved, and reported as OnOk or OnCancel.
 */
namespace TavernGame.Notifications.NotificationTypes.Tutorial
{
    using System;
    using Tavern.Collections;
    using Tavern.Common.Unity.Utils;
    using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
    using Tavern.Core.Localizator;
    using Tavern.Core.Profiler;
    using UnityEngine;
    using eSavca.Observer;

    public class IntroTutorialWindow : _ANotification
    {
        [SerializeField]
        private ThreeStates_Button _btnOk;

        [SerializeField]
        private ThreeStates_Button _btnCancel;

        [SerializeField]
        private TextMesh _descriptionMess;

        private Action _callOnOk;

        protected override void OnEventHandler(object sender, ERespond e)
        {
            switch (e.Type)
            {
                case "Clicked":
                    // Any click removes both listeners before the sender is checked, so only the
                    // first button click is acted on.
                    this._btnOk.RemoveEventListener(OnEventHandler);
                    this._btnCancel.RemoveEventListener(OnEventHandler);
                    if (sender == this._btnOk)
                    {
                        // Accepting sets the tutorial index to 1 and declining sets it to -1; both
                        // save the profile before the result event is dispatched.
                        ProfileManager.Instance.CurrentProfile.TutorialCurrentIndex = 1;
                        ProfileManager.Instance.SaveProfile();
                        DispatchEvent(new ERespond("OnOk"));
                        return;
                    }
                    if (sender == this._btnCancel)
                    {
                        ProfileManager.Instance.CurrentProfile.TutorialCurrentIndex = -1;
                        ProfileManager.Instance.SaveProfile();
                        DispatchEvent(new ERespond("OnCancel"));
                        return;
                    }
                    break;
            }
        }

        public override void Initialize(Pack dataPack, Action callOnOk)
        {
            this._callOnOk = callOnOk;
            // text
            this._descriptionMess.GetComponent<Renderer>().sortingLayerName = "Notification";
            // Text renders on the Notification sorting layer at order 2; its content is localized
            // string 132 wrapped with a width of 25.
            this._descriptionMess.GetComponent<Renderer>().sortingOrder = 2;
            this._descriptionMess.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(132), 25);
            this.gameObject.SetActive(false);
        }

        public override void Launch()
        {
            Main.SoundManager.PlaySound(SystemSoundsCollection.PopupWindowInfo);
            // GO Active
            this.gameObject.SetActive(true);
            // ani
            this.transform.localScale = Vector3.zero;
            // Unlike the profile windows, this one does not move from the cursor; it only scales
            // from zero to full size over 0.5 s.
            iTween.ScaleTo(
                this.gameObject,
                iTween.Hash(
                    "scale",
                    Vector3.one,
                    "time",
                    0.5f,
                    "easetype",
                    iTween.EaseType.easeOutBack,
                    "oncomplete",
                    new Action<object>(
                        xxx =>
                            {
                                this._btnOk.AddEventListener(OnEventHandler);
                                this._btnCancel.AddEventListener(OnEventHandler);
                            })));
        }

        public override Action OnCloseAction
        {
            get { return this._callOnOk; }
        }
    }
}
