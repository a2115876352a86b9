/*
 * Confirmation popup that shows a caller-supplied message with OK and Cancel buttons and launches
 * itself as soon as it is initialized. Launch plays a sound, pops the window in from the cursor
 * and attaches the button listeners only after the scale animation ends. OK runs the callback from
 * Initialize and destroys the popup; Cancel just destroys it.
 */
namespace TavernGame.Notifications.NotificationTypes
{
    using System;
    using Tavern.Collections;
    using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
    using UnityEngine;
    using eSavca.Observer;
    using eSavca.Observer.Unity;

    public class SaveSong : EMonoObject
    {
        [SerializeField]
        private ThreeStates_Button _btnOk;

        [SerializeField]
        private ThreeStates_Button _btnCancel;

        [SerializeField]
        private TextMesh _descriptionMess;

        private Action _callOnOk;

        public void Initialize(Pack dataPack, Action callOnOk)
        {
            this._callOnOk = callOnOk;
            // The first pack parameter must be the message string; it is shown unwrapped.
            this._descriptionMess.text = (string)((object[])dataPack.Parameters)[0];
            this.gameObject.SetActive(false);
            this.Launch();
        }

        public void Launch()
        {
            Main.SoundManager.PlaySound(SystemSoundsCollection.BadCastleEndLevel);
            this.gameObject.SetActive(true);
            // Scale starts at 0 on x and y with z at -1 and animates to Vector3.one over 0.5 s.
            this.transform.localScale = new Vector3(0, 0, -1);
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
            // The popup starts at the cursor's world position with z cleared and moves to its
            // local origin over 0.4 s.
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            mousePos.z = 0;
            this.transform.position = mousePos;
            iTween.MoveTo(
                this.gameObject,
                iTween.Hash(
                    "position",
                    Vector3.zero,
                    "time",
                    0.4f,
                    "easetype",
                    iTween.EaseType.easeOutSine,
                    "islocal",
                    true,
                    "ignoretimescale",
                    false));
        }

        public Action OnCloseAction
        {
            get { return this._callOnOk; }
        }

        protected override void OnEventHandler(object sender, ERespond e)
        {
            switch (e.Type)
            {
                case "Clicked":
                    if (sender == this._btnOk)
                    {
                        // OnCloseAction returns the stored callback, so OK invokes it before the
                        // object is destroyed.
                        this.OnCloseAction();
                        Destroy(this.gameObject);
                    }
                    if (sender == this._btnCancel)
                    {
                        Destroy(this.gameObject);
                    }
                    break;
            }
        }
    }
}
