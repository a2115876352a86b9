/*
 * A clickable dish whose cap hides one of several contents chosen by type. A click lifts the cap
 * and then raises Item:MClick with the dish as sender. The listener then either drops the cap with
 * MoveCapDown or sends the content along a path into the bowl with MoveToBowl. A static block
 * flag, shared by every Dish, makes clicks be ignored while any of these cap or content animations
 * runs.
 */
using eSavca.Observer;
using eSavca.Observer.Unity;
using System;
using Tavern.Collections;
using Tavern.Common.EventSystem.Streams;
using Tavern.Common.Links;
using Tavern.Common.Notifications;
using Tavern.Core.HighlightingSystem.View2D;
using Tavern.Core.HighlightingSystem.View3D;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MiniGames.Kitchen.src.Components
{
    class Dish : _AButton3D
    {
        //SerializeField
        [SerializeField]
        private GameObject _cap;
        [SerializeField]
        private int _type;
        [SerializeField]
        private GameObject[] _components;
        [SerializeField]
        private GameObject _effect;
        [SerializeField]
        private float _time = 1f;
        private float _capStartY;
        private Vector3[] _path;

        /// <summary>
        /// Static, so while one dish animates, clicks on every dish are ignored.
        /// </summary>
        private static bool _block = false;

        public int Type()
        {
            return _type;
        }

        /// <summary>
        /// Activates the content child at index type, so _components needs more entries than the
        /// largest type; also records the cap's rest height for MoveCapDown.
        /// </summary>
        internal void Initialize(int type, Transform tr)
        {
            _type = type;
            gameObject.transform.position = tr.position;
            _components[_type].SetActive(true);
            _capStartY = _cap.transform.position.y;
            Vector3 pos = tr.position;
            pos.y = pos.y + 1;
            pos.z = -3.5f;
            // Bowl path: from just above the dish, to the centre at y 1, then down to y -1.8 where
            // the bowl effect spawns, all at z -3.5.
            _path = new Vector3[] { pos, new Vector3(0, 1, -3.5f), new Vector3(0, -1.8f, -3.5f) };
        }

        protected override void OnEventHandler(object sender, ERespond e)
        {
        }

        public override void OnMouseButtonDown()
        {
            
        }

        public override void OnMouseButtonClick()
        {
            if (_block == true) return;
            Links.Instance.Main.PlaySound(MiniGamesSoundCollection.KitchenOpenDish);
            _block = true;
            // The collider stays off while the dish is open, so it cannot be clicked twice; only
            // MoveCapDown turns it back on.
            GetComponent<Collider>().enabled = false;
            iTween.MoveTo(_cap, iTween.Hash("y", 9.12f, "time", _time, "easetype", iTween.EaseType.linear, "oncomplete",
                 (Action<object>)((xxx) => {
                     _block = false;
                     DispatchEvent(new ERespond("Item:MClick", null));
                 })));
        }

        public override void OnMouseOverObject()
        {
            DispatchEvent(new ERespond("Item:MOver", null));
        }

        public override void OnMouseEnterObject()
        {
            Links.Instance.Main.PlaySound(MiniGamesSoundCollection.KitchenOverDish);
        }

        public override void OnMouseExitObject()
        {
            
        }

        public override void Init_AButton3D()
        {
            _cap.GetComponent<Renderer>().sortingLayerName = "Default";
            _cap.GetComponent<Renderer>().sortingOrder = 5;
        }

        public void MoveCapDown()
        {
            Links.Instance.Main.PlaySound(MiniGamesSoundCollection.KitchenCloseDish);
            _block = true;
            iTween.MoveTo(_cap, iTween.Hash("y", _capStartY, "time", _time, "easetype", iTween.EaseType.linear, "oncomplete",
                 (Action<object>)((xxx) => {
                     GetComponent<Collider>().enabled = true;
                     _block = false;
                 })));
        }

        public void MoveToBowl()
        {
            _block = true;
            // Sorting order 7 draws the content above the caps, which use order 5.
            _components[_type].GetComponent<Renderer>().sortingOrder = 7;
            Vector3 start = _components[_type].transform.position;
            start.z = -3.5f;
            _components[_type].transform.position = start;
            iTween.MoveTo(_components[_type], iTween.Hash("path", _path, "time", _time, "easetype", iTween.EaseType.linear, "oncomplete",
                 (Action<object>)((xxx) => {
                     Links.Instance.Main.PlaySound(MiniGamesSoundCollection.KitchenItemsInBoiler);
                     Instantiate(_effect, new Vector3(0, -1.8f, -3.5f), _components[_type].transform.rotation);
                     // The content is destroyed and the collider stays off, so a matched dish
                     // accepts no further clicks.
                     Destroy(_components[_type]);
                     _block = false;
                 })));
        }
    }
}
