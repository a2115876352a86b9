/*
 * Handles a map chest that holds one wardrobe collection item. Init picks the item sprite, sets
 * visibility, and makes an available chest clickable and open with an effect. SetEmpty strips an
 * available chest back to a plain look. A click opens the chest once: it enables the blocker
 * object's collider and shows the open-state sprites, then after a delay lifts the item. When the
 * lift ends, it dispatches WardrobeChange with the collection type through ProfileManager, hides
 * the sprites and disables the blocker again.
 */
using Tavern.Collections;
using UnityEngine;
using Tavern.Common.Unity.Utils;
using eSavca.Observer;
using Tavern.Core.Localizator;
using TavernGame.Notifications;
using TavernGame.Scenes;
using Tavern.Core.Profiler;
using Tavern.Common.EventSystem.Streams;
using Tavern.Common.EventSystem;

namespace TavernGame.src.Scenes.GameMap
{
    class Chest : Tavern.Core.HighlightingSystem.View3D._AButton3D
    {
        #region Properties

        [SerializeField]
        private Tavern.Collections.MapSoundsCollection _onMouseDownSound = Tavern.Collections.MapSoundsCollection.ChestOpen;
        /// <summary>
        /// 1-based: Init reads _itemTextures[_collectionType - 1], so type 1 uses the first sprite
        /// and 0 is out of range.
        /// </summary>
        [SerializeField]
        private int _collectionType;
        [SerializeField]
        private GameObject _prefabFX;
        [SerializeField]
        private GameObject _prefabItemFX;
        [SerializeField]
        private Transform _containerFX;

        [SerializeField]
        private Sprite[] _itemTextures;

        [SerializeField]
        private SpriteRenderer _openState;
        [SerializeField]
        private SpriteRenderer _idleState;
        [SerializeField]
        private SpriteRenderer _selectState;
        [SerializeField]
        private SpriteRenderer _item;
        /// <summary>
        /// Effect instance made by Init for an available chest; destroyed by SetEmpty or at the end
        /// of the open animation.
        /// </summary>
        private GameObject _fxObject;

        /// <summary>
        /// Set on the first click and never cleared, which makes the open sequence one-shot.
        /// </summary>
        private bool _blocked;
        private GameObject _blockerObject;
        /// <summary>
        /// Renderers under _openState, including its own. Filled only when Init runs with
        /// isAvaliable true; SetEmpty and the click both read it.
        /// </summary>
        private SpriteRenderer[] _sprites;

        #endregion

        #region Methods

        void Start()
        {

        }

        public void Init(int collectionType, bool isAvaliable, bool isShown)
        {
            // Looked up by tag on each Init. It is null when no object has the tag, and the click
            // checks for that.
            _blockerObject = GameObject.FindWithTag("blocker");
            _collectionType = collectionType;
            // An unavailable chest gets no collider, so it takes no clicks, and this call does not
            // fill _sprites.
            GetComponent<Collider>().enabled = isAvaliable;
            if (isAvaliable)
            {
                _idleState.enabled = false;
                _openState.enabled = true;
                _fxObject = Instantiate(_prefabItemFX);
                _fxObject.transform.parent = _containerFX;
                _fxObject.transform.localPosition = Vector3.zero;
                _fxObject.transform.localScale = Vector3.one;
                _sprites = _openState.GetComponentsInChildren<SpriteRenderer>();
                for (int i = 0; i < _sprites.Length; i++)
                {
                    _sprites[i].enabled = true;
                }
            }
            _item.sprite = _itemTextures[_collectionType - 1];
            _selectState.enabled = false;
            // Visibility is applied last, after the sprites are set up.
            gameObject.SetActive(isShown);
        }

        public void SetEmpty()
        {
            GetComponent<Collider>().enabled = false;
            _idleState.enabled = false;
            _selectState.enabled = false;
            if (_fxObject != null)
            {
                Destroy(_fxObject);
            }
            // Starts at 1, so the first renderer in _sprites stays enabled.
            for (int i = 1; i < _sprites.Length; i++)
            {
                _sprites[i].enabled = false;
            }
        }

        /// <summary>
        /// Инициализация 
        /// </summary>
        public override void Init_AButton3D()
        {
        }

        /// <summary>
        /// Обработка событий
        /// </summary>
        protected override void OnEventHandler(object sender, ERespond e)
        {
        }

        /// <summary>
        /// Нажание на кнопку
        /// </summary>
        public override void OnMouseButtonDown()
        {
        }

        /// <summary>
        /// ховер
        /// </summary>
        public override void OnMouseOverObject()
        {
        }

        /// <summary>
        /// реакция на входа в область кнопки
        /// </summary>
        public override void OnMouseEnterObject()
        {
        }

        /// <summary>
        /// реакция на выход из области кнопки
        /// </summary>
        public override void OnMouseExitObject()
        {
        }

        /// <summary>
        /// клик
        /// </summary>
        public override void OnMouseButtonClick()
        {
            // The blocker collider stays on for the whole animation and is turned off in the
            // completion callback.
            if (!_blocked)
            {
                if (_blockerObject != null)
                {
                    _blockerObject.GetComponent<Collider>().enabled = true;
                }
                _selectState.enabled = false;
                _idleState.enabled = false;
                _blocked = true;
                GetComponent<Collider>().enabled = false;
                Main.SoundManager.PlaySound(_onMouseDownSound, false, false, false);
                for (int i = 0; i < _sprites.Length; i++)
                {
                    _sprites[i].enabled = true;
                }
                // Waits 0.5 s, then raises the item to local y 0.5 over 2 s; the remaining steps
                // run on completion.
                iTween.MoveTo(_item.gameObject, iTween.Hash("y", 0.5f, "time", 2f, "delay", 0.5f, "easetype", iTween.EaseType.easeOutSine, "islocal", true, "oncomplete", new System.Action<System.Object>((xxx) =>
                {
                    // Listeners receive the collection type with the event.
                    ProfileManager.Instance.DispatchEvent(new ERespond("WardrobeChange", _collectionType));
                    for (int i = 0; i < _sprites.Length; i++)
                    {
                        _sprites[i].enabled = false;
                    }
                    _openState.enabled = true;
                    GetComponent<Collider>().enabled = false;
                    if (_fxObject != null)
                    {
                        Destroy(_fxObject);
                    }
                    if (_blockerObject != null)
                    {
                        _blockerObject.GetComponent<Collider>().enabled = false;
                    }
                })));
            }
        }

        #endregion
    }
}
