/*
 * Tutorial window that can point at scene objects. Besides its text, it takes TutorialPointer
 * objects to listen to, plus positions and Z angles for simple arrows it spawns on Launch. It
 * closes when a listened pointer raises TutorialPointer:TaskDone. If click-to-close was requested,
 * it also closes on a mouse release, at least one second after launch, that is not a checkbox
 * click. Closing unsubscribes from the pointers, destroys the spawned arrows and dispatches OnOk.
 */
namespace TavernGame.Notifications.NotificationTypes.Tutorial
{
    using System;
    using System.Collections.Generic;
    using Tavern.Collections;
    using Tavern.Common.Unity.Utils;
    using Tavern.Common.Unity.Utils.Tutorial;
    using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
    using Tavern.Core.Localizator;
    using UnityEngine;
    using eSavca.Observer;

    public class TutorialNonStandardWindow : _ANotification
    {
        [SerializeField]
        private TextMesh _descriptionMess;

        [SerializeField]
        private TextMesh _closingTipMess;

        private Action _callOnOk;

        [SerializeField]
        private SkipTutorCheckBox _checkBox;

        private Vector3 _windowPos = Vector3.zero;

        private List<TutorialPointer> _arrowPointers = new List<TutorialPointer>();
        /// <summary>
        /// Spawn positions and Z rotations for simple arrows are paired by index; the spawned arrow
        /// objects are kept so they can be destroyed on close.
        /// </summary>
        private List<Vector3> _arrowPointersSimplePos = new List<Vector3>();
        private List<GameObject> _arrowPointersSimple = new List<GameObject>();
        private List<float> _arrowPointersSimpleZRot = new List<float>();

        /// <summary>
        /// _clickToClose arms Update, and _checkBoxClick marks a release that belongs to the
        /// checkbox. _clickToClosePreOn is the pack flag that decides whether click-to-close is
        /// armed at all.
        /// </summary>
        private bool _clickToClose;
        private bool _checkBoxClick;
        private bool _clickToClosePreOn;
         
        protected override void OnEventHandler(object sender, ERespond e)
        {
            switch (e.Type)
            {
                case "TutorialPointer:TaskDone":
                    foreach (TutorialPointer arr in this._arrowPointers)
                    {
                        arr.RemoveEventListener(OnEventHandler);
                    }
                    foreach (GameObject aso in this._arrowPointersSimple)
                    {
                        Destroy(aso);
                    }
                    DispatchEvent(new ERespond("OnOk"));
                    break;
                case "CheckBox:Click":
                    this._checkBoxClick = true;
                    break;
            }
        }

        /// <summary>
        /// Pack layout: [0] description string id, [1] closing tip string id, [2] window position,
        /// [3] optional List&lt;TutorialPointer&gt;, [4] optional List&lt;Vector3&gt; arrow
        /// positions, [5] click-to-close flag, [6] optional List&lt;float&gt; arrow Z angles. Null
        /// lists are skipped.
        /// </summary>
        public override void Initialize(Pack dataPack, Action callOnOk)
        {
            this._callOnOk = callOnOk;
            // text
            this._descriptionMess.GetComponent<Renderer>().sortingLayerName = "Notification";
            this._descriptionMess.GetComponent<Renderer>().sortingOrder = 2;
            this._descriptionMess.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString((int)((object[])dataPack.Parameters)[0]), 37);
            // text
            this._closingTipMess.GetComponent<Renderer>().sortingLayerName = "Notification";
            this._closingTipMess.GetComponent<Renderer>().sortingOrder = 2;
            this._closingTipMess.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString((int)((object[])dataPack.Parameters)[1]), 37);
            this._windowPos = (Vector3)((object[])dataPack.Parameters)[2];
            object arrTemp = ((object[])dataPack.Parameters)[3];
            if (arrTemp != null)
            {
                // standart pointer
                foreach (TutorialPointer itemArrow in (List<TutorialPointer>)arrTemp)
                {
                    this._arrowPointers.Add(itemArrow);
                    itemArrow.AddEventListener(OnEventHandler);
                }
            }
            arrTemp = ((object[])dataPack.Parameters)[4];
            if (arrTemp != null)
            {
                // simple pointer object
                foreach (Vector3 itemArrowSimple in (List<Vector3>)arrTemp)
                {
                    this._arrowPointersSimplePos.Add(itemArrowSimple);
                }
            }

            arrTemp = ((object[])dataPack.Parameters)[6];
            if (arrTemp != null)
            {
                foreach (float itemArrowSimple in (List<float>)arrTemp)
                {
                    this._arrowPointersSimpleZRot.Add(itemArrowSimple);
                }
            }
            this._clickToClosePreOn = (bool)((object[])dataPack.Parameters)[5];
            this.gameObject.SetActive(false);
        }

        public override void Launch()
        {
            Main.SoundManager.PlaySound(SystemSoundsCollection.PopupWindowInfo);
            // Tells the tutorial manager that a tutorial window is showing, and dispatches
            // Tutorial:SpecialArrowMode to this window's listeners before the arrows appear.
            SystemManagers.Tutorial.TutorialManager.Instance.TutorialWindowOn = true;
            // GO Active
            this.gameObject.SetActive(true);
            DispatchEvent(new ERespond("Tutorial:SpecialArrowMode"));
            int i = 0;
            foreach (Vector3 arrPos in this._arrowPointersSimplePos)
            {
                // Each arrow is a new instance of the Tutorial/TutorialArrow resource, moved to
                // the Notifications layer. The angle list needs at least as many entries as
                // positions; for example, two positions use angles [0] and [1].
                GameObject go = (GameObject)Instantiate(Resources.Load("Tutorial/TutorialArrow"));
                go.SetLayerRecursively(LayerMask.NameToLayer("Notifications"));
                go.transform.position = arrPos;
                go.transform.eulerAngles = new Vector3(0, 0, this._arrowPointersSimpleZRot[i++]);
                this._arrowPointersSimple.Add(go);
            }
            // ani
            this.transform.localPosition = new Vector3(this._windowPos.x, -20, this._windowPos.z);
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
                    new Action<object>(xxx => { return; })));
            // Without the pack flag the checkbox is never subscribed and Update stays disarmed, so
            // only a pointer's TaskDone closes the window.
            if (this._clickToClosePreOn)
            {
                StartCoroutine(Utils.SecondsMethod(1f,
                    () =>
                    {
                        this._checkBox.AddEventListener(OnEventHandler);
                        this._clickToClose = true;
                        return;
                    }));
            }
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
                // The check is deferred through Utils.FramedMethod so a checkbox Clicked from the
                // same release can set _checkBoxClick first; such a release only clears the flag
                // and the window stays open.
                StartCoroutine(Utils.FramedMethod(() =>
                {
                    if (this._checkBoxClick)
                    {
                        this._checkBoxClick = false;
                        return;
                    }
                    this._clickToClose = false;
                    this._checkBox.RemoveEventListener(OnEventHandler);
                    OnEventHandler(null, new ERespond("TutorialPointer:TaskDone"));
                }));
            }
        }
    }
}
