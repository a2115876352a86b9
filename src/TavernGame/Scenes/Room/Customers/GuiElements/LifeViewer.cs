/*
 * Drives a floating life indicator above a customer or a rogue. It starts at zero scale. Its
 * show/hide and red-background methods are passed to the WishViewer as callbacks, and it keeps a
 * fixed 30° world tilt. For a customer it also keeps a ring of red pieces, one per 1/24 of life
 * lost, and matches the ring to LifeTimeRemain every frame. The rogue path sets up only the wish
 * viewer and the tilt.
 */
using Tavern.Core.Bots.Peoples.Bosses.Rogue;
using UnityEngine;
using Object = System.Object;
using System;
using System.Collections.Generic;
using eSavca.Observer;

namespace TavernGame.Scenes.Room.Customers.GuiElements
{
    class LifeViewer : MonoBehaviour
    {
        [SerializeField] private GameObject _redPiece;
        [SerializeField] private Transform _piecesContainer;
        [SerializeField] private WishViewer _wishViewer;
        [SerializeField] private SpriteRenderer _bg;
        public MeshCollider Collider;

        private Tavern.Core.Bots.Peoples.Customers.CustomerBehaviour _monitoringBehaviour;
        private bool _initialized;
        private bool _rogueInit;
        /// <summary>
        /// Created only by the customer Initialize. The early return in Update on _initialized
        /// keeps it from being read otherwise.
        /// </summary>
        private List<GameObject> _listOfPieces;
        private Vector3 _scaling = new Vector3(0.75f,0.75f,0.75f);

        private void Awake()
        {
            transform.localScale = Vector3.zero;
        }

        public WishViewer GetWishViewer()
        {
            return _wishViewer;
        }

        public void Initialize(Tavern.Core.Bots.Peoples.Customers.CustomerBehaviour behaviour, CustomerController customer)
        {
            customer.AddEventListener(OnEventHandler);
            _monitoringBehaviour = behaviour;
            _listOfPieces = new List<GameObject>();
            _initialized = true;
            _wishViewer.Initialize(behaviour, customer, Show, ShowRedBg, Collider);
        }

        public void Initialize(RogueBehaviour behaviour)
        {
            _wishViewer.Initialize(behaviour, null, Show, ShowRedBg, Collider);
            transform.eulerAngles = new Vector3(30, 0, 0);
            _rogueInit = true;
        }
        /// <summary>
        /// Remembers the last requested visibility, so a repeated call with the same value does not
        /// restart the tween. It starts false, which matches the zero scale set in Awake.
        /// </summary>
        private bool _scaledOne;

        private void Show(bool val = true)
        {
            if (val == _scaledOne) return;
            _scaledOne = val;
            _scaling = new Vector3(0.75f,0.75f,0.75f);
            iTween.ScaleTo(gameObject,
                iTween.Hash("scale", val ? _scaling:Vector3.zero, "time", val ? 0.5f:0.25f, "easetype",
                    val ? iTween.EaseType.easeOutElastic : iTween.EaseType.easeInBack));
        }

        private void ShowRedBg(bool val = true)
        {
            var oldColor = _bg.color;
            // Tweens from the current colour to dark red when val is true, or to white at 35%
            // alpha when false, over 1 s.
            iTween.ValueTo(_bg.gameObject, iTween.Hash("from", oldColor, "to", val ? new Color(0.5f, 0f, 0f, 1f) : new Color(1f, 1f, 1f, 0.35f), "time", 1f, "onupdate", new Action<Object>(xxx =>
            {
                _bg.color = (Color)xxx;
            })));
        }

        private void OnEventHandler(Object sender, ERespond e)
        {
            switch (e.Type)
            {
                case "onChangeRotation":
                    transform.eulerAngles = new Vector3(30, 0, 0);
                    break;
            }
        }

        void Update()
        {
            // Setting world eulerAngles every frame keeps the 30° tilt no matter how the parent
            // rotates.
            if(_initialized || _rogueInit) transform.eulerAngles = new Vector3(30, 0, 0);

            if(_initialized == false) return;

            // LifeTimeRemain is treated as a percentage. For example, 60 gives floor(14.4) = 14,
            // so 24 - 14 = 10 pieces; 100 gives 0 pieces and 0 gives 24.
            int newCount = (24-(Mathf.FloorToInt(24f * _monitoringBehaviour.LifeTimeRemain / 100f)));
            if (newCount != _listOfPieces.Count)
            {
                var subs = newCount - _listOfPieces.Count;
                // Only one of the two loops runs: a positive difference adds pieces and a negative
                // one removes them.
                for (int i = 0; i < subs; i++)
                {
                    AddPiece();
                }
                for (int i = 0; i > subs; i--)
                {
                    RemovePiece();
                }
            }
        }
        private void AddPiece()
        {
            var go = Instantiate(_redPiece);
            go.transform.parent = _piecesContainer;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            // Each new piece is turned a further -15°, so 24 pieces go round a full 360°.
            go.transform.localEulerAngles = new Vector3(0,0, (-15)*_listOfPieces.Count);
            _listOfPieces.Add(go);
        }

        private void RemovePiece()
        {
            // The empty catches mean that calling this on an empty list does nothing instead of
            // throwing.
            try
            {
                Destroy(_listOfPieces[_listOfPieces.Count - 1]);
            }
            catch (Exception){}
            try {
                _listOfPieces.RemoveAt(_listOfPieces.Count - 1);
            }
            catch (Exception){}
        }
    }
}
