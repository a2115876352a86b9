/*
 * Plays the animation for receiving a new collection piece. Initialize counts the profile's pieces
 * of the collection type passed in dataPack, places the composed picture at zero scale, and lays
 * out the pieces with the newest one still hidden. Launch freezes game time and grows the window;
 * when that finishes, listeners are attached and, after a short wait, ItemsContainer fades the
 * newest piece in. If that piece is the fourth, the pieces collapse and the composed picture pops
 * up. OK restores the time scale and dispatches "OnOk".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tavern.Common.Unity.Utils;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using ThreeStatesButton = Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using Tavern.Core.Localizator;
using Tavern.Core.Profiler;
using static Tavern.Core.Profiler.Data.User;
using UnityEngine;
using eSavca.Observer;
using Component = UnityEngine.Component;

namespace TavernGame.Notifications.NotificationTypes.Collections
{
    class GettingCollectionItem : _ANotification
    {
        [SerializeField] private ThreeStatesButton.ThreeStates_Button _btnOk;
        [SerializeField]
        private TextMesh _descriptionMess;

        [SerializeField] private List<CollectionBuild> _collections;
        [SerializeField] private ItemsContainer _itemsContainer;
        [SerializeField] private MainItemContainer _mainItemContainer;

        

        [Serializable]
        struct CollectionBuild
        {
            public GameObject Composed;
            public GameObject Item1;
            public GameObject Item2;
            public GameObject Item3;
            public GameObject Item4;
        }

        private Action _callOnEnd;
        /// <summary>
        /// Number of pieces the profile holds for this collection type, counted in Initialize; the
        /// newest piece is taken to be index _pieceNr - 1.
        /// </summary>
        private int _pieceNr;

        public override void Initialize(Pack dataPack, Action callOnOk)
        {
            _descriptionMess.GetComponent<Renderer>().sortingLayerName = "Notification";
            _descriptionMess.GetComponent<Renderer>().sortingOrder = 2;

            _descriptionMess.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(78), 30);

            
            _callOnEnd = callOnOk;
            // dataPack.Parameters must be an object array whose first element is a
            // CollectionByLevel; any other shape throws a cast exception here.
            var collByLevel = (CollectionByLevel) ((object[]) dataPack.Parameters)[0];
            

            // Adds one for each matching profile entry, so _pieceNr ends up equal to that entry
            // count.
            foreach (var item in ProfileManager.Instance.CurrentProfile.Collections.Where(item => item.Value.CollectionType == collByLevel.CollectionType))
            {
                _pieceNr++;
            }
            
            _mainItemContainer.PlaceItem(_collections[collByLevel.CollectionType-1].Composed);
            // The main picture starts at zero scale and stays hidden until
            // "ItemsContainer:CastDone" scales it up.
            _mainItemContainer.transform.localScale = Vector3.zero;

            // Passing _pieceNr - 1 shows the newest piece as not yet owned; with 3 pieces, index 2
            // gets a placeholder that shrinks away and index 3 keeps its placeholder.
            _itemsContainer.PlaceItems(_collections[collByLevel.CollectionType - 1].Item1, _collections[collByLevel.CollectionType - 1].Item2, _collections[collByLevel.CollectionType - 1].Item3, _collections[collByLevel.CollectionType - 1].Item4, _pieceNr-1);

            gameObject.SetActive(false);
        }

        public override void Launch()
        {
            base.Launch();
            gameObject.SetActive(true);
            transform.localScale = Vector3.zero;
            // Game time stops while this window is open. Every tween here and in ItemsContainer
            // sets ignoretimescale, so they still run, and the OK click sets timeScale back to 1.
            Time.timeScale = 0;
            iTween.ScaleTo(gameObject,
                iTween.Hash("scale",
                    Vector3.one
                    , "time"
                    , (float)0.5
                    , "easetype"
                    , iTween.EaseType.easeOutBack
                    , "ignoretimescale", true
                    , "oncomplete"
                    , (Action<object>) (xxx =>
                    {
                        _btnOk.AddEventListener(OnEventHandler);
                        // Subscribes to the container, whose "ActivateDone" and "CastDone" events
                        // drive the next steps.
                        _itemsContainer.AddEventListener(OnEventHandler);
                        ShowActivatingPiece();
                    })
                ));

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
                        Time.timeScale = 1;
                        _btnOk.RemoveEventListener(OnEventHandler);
                        _itemsContainer.RemoveEventListener(OnEventHandler);
                        DispatchEvent(new ERespond("OnOk", null));
                    }
                    break;
                case "ItemsContainer:ActivateDone":
                    // Only the fourth piece completes the set and triggers the collapse into one.
                    if (_pieceNr == 4)
                    {
                        _itemsContainer.CastIntoOne();
                    }
                    break;
                case "ItemsContainer:CastDone":                                        
                        iTween.ScaleTo(_mainItemContainer.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.25f, "easetype", iTween.EaseType.easeOutBack, "ignoretimescale", true));                    
                    break;
            }
        }

        private void ShowActivatingPiece()
        {
            // A tween from 1 to 1 changes nothing; it serves as a 0.25 s unscaled delay before the
            // newest piece is activated.
            iTween.ValueTo(this.gameObject, iTween.Hash("from", 1, "to", 1, "time", 0.25f, "ignoretimescale",true, "onupdate",
                (Action<object>) (xxx =>
                {
                    
                }), "oncomplete",(Action<object>) (xxx =>
                {
                    _itemsContainer.ActivatePiece(_pieceNr - 1);
                })));
        }
    }
}
