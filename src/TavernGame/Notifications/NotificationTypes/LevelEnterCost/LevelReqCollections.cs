/*
 * Shows a popup listing required items as cloned images, each drawn fully opaque when its flag is
 * true and half-transparent otherwise, under a localized title with a single OK button. Initialize
 * clones the images from the data pack, lays them out for counts of one to three, stores the
 * callback and hides the popup. Launch then shows it, growing it from zero scale and sliding it
 * from the mouse pointer to its local origin. The OK listener is attached only once the grow tween
 * ends, and a click detaches it and dispatches "OnOk". OnCloseAction returns the stored callback.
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

namespace TavernGame.Notifications.NotificationTypes.LevelEnterCost
{
    /// <summary>
    /// Class LevelReqCollections.
    /// </summary>
    // ReSharper disable once InconsistentNaming
    class LevelReqCollections : _ANotification
    {
        /// <summary>
        /// The _btn ok
        /// </summary>
        [SerializeField]
        private ThreeStates_Button _btnOk;

        /// <summary>
        /// The _title mess
        /// </summary>
        [SerializeField]
        private TextMesh _titleMess;

        /// <summary>
        /// The _call on ok
        /// </summary>
        private Action _callOnOk;

        /// <summary>
        /// Initializes the specified data pack.
        /// </summary>
        /// <param name="dataPack">The data pack.</param>
        /// <param name="callOnOk">The call on ok.</param>
        public override void Initialize(Pack dataPack, Action callOnOk)
        {
            // Kept only so OnCloseAction can return it later.
            _callOnOk = callOnOk;
            // Puts the title on the "Notification" sorting layer at order 3 so it sorts above
            // lower orders on that layer.
            _titleMess.GetComponent<Renderer>().sortingLayerName = "Notification";
            _titleMess.GetComponent<Renderer>().sortingOrder = 3;

            _titleMess.text = LocalizatorManager.Instance.GetString(81);

            // Parameters must be an object array whose element 0 is a GameObject array and whose
            // element 1 is a bool array at least as long, read in parallel by index.
            GameObject[] images = (GameObject[])((object[])dataPack.Parameters)[0];
            bool[] aobtaned = (bool[])((object[])dataPack.Parameters)[1];
            GameObject[] imgs = new GameObject[images.Length];

            for (int i = 0; i < images.Length; i++)
            {
                imgs[i] = Instantiate(images[i]);
                // Parenting makes each clone move and scale with the popup's tweens.
                imgs[i].transform.parent = transform;
                // Only alpha changes, 1 for true and 0.5 for false, and the white RGB leaves the
                // sprite colours as they are.
                imgs[i].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, aobtaned[i]? 1 : 0.5f);
            }

            // Only counts of 1, 2 and 3 get a layout here, and any other count keeps the positions
            // the clones already have.
            if (imgs.Length == 1)
            {
                imgs[0].transform.localPosition = new Vector3(0, 0.25f, 0);
            }

            if (imgs.Length == 3)
            {
                for (int i = 0; i < imgs.Length; i++)
                {
                    // Spaces three items 3 units apart, giving x = -3, 0 and 3 for i = 0, 1 and 2,
                    // all at y 0.25.
                    imgs[i].transform.localPosition = new Vector3(-3f + 3 * i, 0.25f, 0);
                }
            }

            if (imgs.Length == 2)
            {
                // Two items sit symmetrically at x = -1.75 and 1.75.
                imgs[0].transform.localPosition = new Vector3(-1.75f, 0.25f, 0);
                imgs[1].transform.localPosition = new Vector3(1.75f, 0.25f, 0);
            }

            // Stays hidden until Launch activates it.
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Launches this instance.
        /// </summary>
        public override void Launch()
        {
            base.Launch();

            gameObject.SetActive(true);
            // Starts at zero scale so the scale tween grows it to full size over 0.5 s with an
            // overshooting ease.
            transform.localScale = Vector3.zero;
            iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack, "oncomplete", (Action<object>)(xxx => {
                // Attached only after the grow finishes, so clicks during the animation are not
                // handled.
                _btnOk.AddEventListener(OnEventHandler);
            })));

            // Places the popup at the world point under the cursor, with z flattened to 0, before
            // the move tween.
            var point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            point.z = 0;
            transform.position = point;
            // Slides it to local origin over 0.4 s at the same time as the scale tween.
            iTween.MoveTo(gameObject, iTween.Hash("position", Vector3.zero, "time", 0.4f, "easetype", iTween.EaseType.easeOutSine, "islocal", true, "ignoretimescale", false));
        }

        /// <summary>
        /// Gets the on close action.
        /// </summary>
        /// <value>The on close action.</value>
        public override Action OnCloseAction { get { return _callOnOk; } }

        /// <summary>
        /// Called when [event handler].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ERespond"/> instance containing the event data.</param>
        protected override void OnEventHandler(object sender, ERespond e)
        {
            // Only "Clicked" is handled, and other event types are ignored.
            switch (e.Type)
            {
                case "Clicked":
                    // Detached before the sender is checked, so the first click ends handling and
                    // a new Launch is needed to listen again.
                    _btnOk.RemoveEventListener(OnEventHandler);

                    if ((ThreeStates_Button)sender == _btnOk)
                    {
                        DispatchEvent(new ERespond("OnOk"));
                    }
                    break;
            }
        }
    }
}
