/*
 * Shows the profile selection notification. Initialize fills the scroller with the configured
 * player names, selects the current player, sets the button labels and blocked states, and leaves
 * the object hidden until Launch. Launch pops the window in from the mouse position and subscribes
 * to the three buttons only once the scale animation finishes, so clicks during the pop-in are not
 * handled. Done switches to the selected profile. Create and Delete open another notification and
 * close this one, and that notification's close callback shows the profile manager notification
 * again.
 */
namespace TavernGame.Notifications.NotificationTypes.Profiler
{
    using System;
    using Assets.Scripts.Common.Unity.Utils;
    using Tavern.Common.EventSystem.Streams;
    using Tavern.Common.Notifications;
    using Tavern.Common.Unity.Utils;
    using Tavern.Components.Scroller;
    using Tavern.Components.Scroller.Controller;
    using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
    using Tavern.Core.Localizator;
    using Tavern.Core.Profiler;
    using UnityEngine;
    using eSavca.Observer;

    internal class ProfilerWindow : _ANotification
    {
        [SerializeField]
        private ThreeStates_Button _btnCreate;

        [SerializeField]
        private ThreeStates_Button _btnDelete;

        [SerializeField]
        private ThreeStates_Button _btnDone;
        
        [SerializeField]
        private TextMesh _titleWindow;

        [SerializeField]
        private Scroller _scrollerObject;

        /// <summary>
        /// Close callback handed in by Initialize and returned unchanged through OnCloseAction;
        /// this class never invokes it itself.
        /// </summary>
        private Action _callOnOk;

        public override void Initialize(Pack dataPack, Action callOnOk)
        {
            this._callOnOk = callOnOk;
            // text
            this._titleWindow.GetComponent<Renderer>().sortingLayerName = "Notification";
            this._titleWindow.GetComponent<Renderer>().sortingOrder = 2;
            // Localized string 2 is wrapped with a width of 10, then TextBounds is recalculated so
            // it measures the new text.
            this._titleWindow.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(2), 10);
            this._titleWindow.GetComponent<TextBounds>().ResetAndRecalculate();
            this._btnCreate.Title = LocalizatorManager.Instance.GetString(19);
            this._btnDelete.Title = LocalizatorManager.Instance.GetString(20);
            this._btnDone.Title = LocalizatorManager.Instance.GetString(21);
            
            // Copies the player names into a new object array in config order; that array, not the
            // config list, is what the scroller receives.
            Pack parPack = new Pack {Parameters = new object[ProfileManager.Instance.GameConfig.PlayersName.Count]};
            for (int i = 0; i < ProfileManager.Instance.GameConfig.PlayersName.Count; i++)
            {
                ((object[])parPack.Parameters)[i] = ProfileManager.Instance.GameConfig.PlayersName[i];
            }

            this._scrollerObject.Initialize(parPack);
            _scrollerObject.SetSelectetItem(ProfileManager.Instance.GameConfig.CurrentPlayerName);
            // With 4 or more profiles Create is blocked, and with exactly one profile Delete is
            // blocked; for 3 names both stay enabled.
            this._btnCreate.BlockBtn(((object[])parPack.Parameters).Length >= 4);
            this._btnDelete.BlockBtn(((object[])parPack.Parameters).Length == 1);
            // Stays hidden until Launch activates it.
            this.gameObject.SetActive(false);
        }

        public override void Launch()
        {
            base.Launch();
            // GO Active
            this.gameObject.SetActive(true);
            // ani
            this.transform.localScale = Vector3.zero;
            // Scales from zero to full size over 0.5 s with an overshooting ease; the oncomplete
            // callback is where the button listeners are attached.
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
                            this._btnCreate.AddEventListener(OnEventHandler);
                            this._btnDelete.AddEventListener(OnEventHandler);
                            this._btnDone.AddEventListener(OnEventHandler);
                        })));
            // move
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

        public override Action OnCloseAction
        {
            get { return this._callOnOk; }
        }

        protected override void OnEventHandler(object sender, ERespond e)
        {
            switch (e.Type)
            {
                case "Clicked":
                    // Done removes all three listeners first, so a further click is not handled.
                    // It then switches ProfileManager to the name selected in the scroller,
                    // announces Notification_CreateProfileDone on GameStream and dispatches
                    // OnCancel to close the window.
                    if (sender == this._btnDone)
                    {
                        this._btnCreate.RemoveEventListener(OnEventHandler);
                        this._btnDelete.RemoveEventListener(OnEventHandler);
                        this._btnDone.RemoveEventListener(OnEventHandler);
                        ProfileManager.Instance.SwitchToProfile(this._scrollerObject.CurrentSelectedName);
                        GameStream.DispatchEvent(GameStreamEvent.Notification_CreateProfileDone);
                        DispatchEvent(new ERespond("OnCancel"));
                        return;
                    }
                    if (sender == this._btnDelete)
                    {
                        // Delete and Create close this window through the OnCancel dispatched
                        // inside the called method.
                        this.CallDeleteProfileWindow();
                        return;
                    }
                    if (sender == this._btnCreate)
                    {
                        this.CallCreateProfileWindow();
                        return;
                    }
                    break;
            }
        }

        /// <summary>
        /// Opens the destroyer notification with the selected profile name as its only parameter.
        /// When it closes, its callback reopens the profile manager notification with an empty pack
        /// and a no-op close callback, then raises Notification_CreateProfileDone. OnCancel is
        /// dispatched right after the Show call, not from inside the callback.
        /// </summary>
        private void CallDeleteProfileWindow()
        {
            Main.Notifications.Show(NotificationType.ProfileDestroyer_Window,new Pack{Parameters =
                new object[]{this._scrollerObject.CurrentSelectedName}}, ()=>
                    {
                        // callback window Profiler_Window
                        Main.Notifications.Show(NotificationType.ProfileManager_Window,
                            new Pack { Parameters = new object[]{}},
                        () =>
                        {
                            return;
                        }, false);
                        GameStream.DispatchEvent(GameStreamEvent.Notification_CreateProfileDone);
                    }, false);
            // here cancel | close Profiler_Window
            DispatchEvent(new ERespond("OnCancel"));
        }

        /// <summary>
        /// Same flow as deletion, but opens the creator notification with a single true parameter.
        /// </summary>
        private void CallCreateProfileWindow()
        {
            Main.Notifications.Show(NotificationType.ProfileCreator_Window, new Pack {Parameters = new object[] {true}},
                () =>
                {
                    // callback window Profiler_Window
                    Main.Notifications.Show(NotificationType.ProfileManager_Window,
                        new Pack { Parameters = new object[]{}},
                        () =>
                        {
                            return;
                        }, false);
                    GameStream.DispatchEvent(GameStreamEvent.Notification_CreateProfileDone);
                }, false);
            // here cancel | close Profiler_Window
            DispatchEvent(new ERespond("OnCancel"));
        }
    }
}
