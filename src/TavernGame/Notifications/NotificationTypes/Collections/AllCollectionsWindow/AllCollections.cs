/*
 * Shows a browsable window of collections, one at a time, numbered 1 to 11. Initialize renders
 * collection 1 and hides the window. Launch reveals it with a scale-and-move tween and attaches
 * the button listeners only once the scale finishes. Left and right clicks step _collectionNr and
 * re-render through ShowCollection, which shows either the full composed picture or a partial
 * view, depending on how many pieces the profile owns. OK detaches every listener and dispatches
 * "OnOk".
 */
using System;
using eSavca.Observer;
using Tavern.Core.Profiler;
using System.Linq;
using System.Collections.Generic;
using Tavern.Common.Unity.Utils;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using ThreeStatesButton = Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using Tavern.Core.Localizator;
using UnityEngine;

namespace TavernGame.Notifications.NotificationTypes.Collections.AllCollectionsWindow
{
    public class AllCollections : _ANotification
    {
        [SerializeField] private ThreeStatesButton.ThreeStates_Button _btnOk;
        [SerializeField] private ThreeStatesButton.ThreeStates_Button _btnLeft;
        [SerializeField] private ThreeStatesButton.ThreeStates_Button _btnRight;
        [SerializeField] private TextMesh _descriptionMess;
        /// <summary>
        /// Indexed by collection number minus one, so entry 0 holds collection 1; it needs at least
        /// 11 entries to cover the right button's range.
        /// </summary>
        [SerializeField] List<CollectionBuild> _collections;
        [SerializeField] private PartialCollected _itemsContainer;
        [SerializeField] private Transform _mainContainer;

        [Serializable]
        struct CollectionBuild
        {
            public GameObject Composed;
            public GameObject Item1;
            public GameObject Item2;
            public GameObject Item3;
            public GameObject Item4;
        }

        /// <summary>
        /// Current collection number, kept between 1 and 11 because ShowCollection blocks the left
        /// button at 1 and the right button at 11.
        /// </summary>
        private int _collectionNr=1;
        private Action _callOnEnd;

        public override void Initialize(Pack dataPack, Action callOnOk)
        {
            // Puts the description text on the "Notification" sorting layer at order 2, so it
            // draws above anything on that layer with a lower order.
            _descriptionMess.GetComponent<Renderer>().sortingLayerName = "Notification";
            _descriptionMess.GetComponent<Renderer>().sortingOrder = 2;
            // Builds the first collection's view before the window is hidden, so it is ready when
            // Launch shows it.
            ShowCollection();
            _callOnEnd = callOnOk;
            gameObject.SetActive(false);

        }
        public override void Launch()
        {
            gameObject.SetActive(true);
            // From zero scale the window grows to full size in 0.5 s while it moves from the
            // cursor to its parent's origin in 0.4 s, both on scaled time.
            transform.localScale = Vector3.zero;

            iTween.ScaleTo(gameObject,
                iTween.Hash("scale",
                    Vector3.one
                    , "time"
                    , (float)0.5
                    , "easetype"
                    , iTween.EaseType.linear
                    , "ignoretimescale", false
                    , "oncomplete"
                    , (Action<object>)(xxx =>
                    {
                        // Listeners are attached only after the grow animation, so clicks during
                        // it are not handled.
                        _btnOk.AddEventListener(OnEventHandler); 
                        _btnLeft.AddEventListener(OnEventHandler); 
                        _btnRight.AddEventListener(OnEventHandler);
                    })));

            // The cursor is converted to world space with z flattened to 0, so the window appears
            // to spring out of the click point.
            var targetPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            targetPos.z = 0;
            transform.position = targetPos;
            iTween.MoveTo(gameObject, iTween.Hash("position", Vector3.zero, "time", 0.4f, "easetype", iTween.EaseType.easeOutSine, "islocal", true, "ignoretimescale", false));

        }

        public override Action OnCloseAction
        {
            get { return _callOnEnd; }
        }

        protected override void OnEventHandler(object sender, ERespond e)
        {

            switch (e.Type)
            {
                case "Clicked":
                    if (sender == _btnOk)
                    {
                        // Listeners are removed before "OnOk" is dispatched, so further clicks on
                        // the closing window do nothing.
                        _btnOk.RemoveEventListener(OnEventHandler);
                        _btnLeft.RemoveEventListener(OnEventHandler);
                        _btnRight.RemoveEventListener(OnEventHandler);
                        DispatchEvent(new ERespond("OnOk", null));
                    }
                    if (sender == _btnLeft)
                    {
                        _collectionNr--;
                        ShowCollection();
                    }
                    if (sender == _btnRight)
                    {
                        _collectionNr++;
                        ShowCollection();
                    }
                    break;
            }
        }

        private void ShowCollection()
        {
            _mainContainer.ClearContainer();
            // Counts the profile collection entries whose CollectionType equals the shown number,
            // which serves as the number of pieces owned.
            var allCollections = ProfileManager.Instance.CurrentProfile.Collections.Count(item => item.Value.CollectionType == _collectionNr);
         
            // With exactly four pieces the composed prefab is shown alone; any other count goes to
            // PartialCollected, which shows the pieces plus placeholders for the rest.
            if (allCollections == 4)
            {
                _itemsContainer.gameObject.SetActive(false);
                // The spawned prefab is parented after creation, then reset to local origin and
                // unit scale so it takes the container's pose.
                GameObject item = Instantiate(_collections[_collectionNr - 1].Composed);
                item.transform.parent = _mainContainer;
                item.transform.localPosition = Vector3.zero;
                item.transform.localScale = Vector3.one;
            }
            else
            {
                _itemsContainer.gameObject.SetActive(true);
                _itemsContainer.AddItems(_collections[_collectionNr - 1].Item1,
                    _collections[_collectionNr - 1].Item2,
                    _collections[_collectionNr - 1].Item3,
                    _collections[_collectionNr - 1].Item4,
                    allCollections,
                    _collections[_collectionNr - 1].Composed);
            }
            

            _btnLeft.BlockBtn(_collectionNr==1);
            _btnRight.BlockBtn(_collectionNr==11);
            
            RefreshDescription();
        }

        private void RefreshDescription()
        {
            // The localization id is 82 plus the number, so collection 3 reads string 85 and
            // prefixes it with "3: ", wrapped at 30 characters.
            _descriptionMess.text = StringUtil.WordWrap(_collectionNr + ": " + LocalizatorManager.Instance.GetString(82 + _collectionNr), 30);
        }
    }
}
