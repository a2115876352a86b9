/*
 * Builds a column of scroll items from names and keeps track of which one is selected. Awake
 * creates a child object that all items are parented to, and AddItem places each new item one
 * spacing step from the last one. A press event forwarded by any item moves the selection to that
 * item's name.
 */
using System.Collections.Generic;
using System.Linq;
using eSavca.Observer;
using eSavca.Observer.Unity;
using UnityEngine;

namespace Tavern.Components.Scroller.ItemsContainer
{
    class ItemsContainer : EMonoObject
    {
        [SerializeField]
        private Vector2 _itemsDistance = Vector2.one;
        [SerializeField]
        private _AScrollItem _itemPrefab;
        [SerializeField]
        private int _maxItemsView;

        private readonly List<_AScrollItem> _items = new List<_AScrollItem>();
        private string _currentSelectedName = string.Empty;
        private GameObject _container;

        public string CurrentSelectedName
        {
            get
            {
                return _currentSelectedName;
            }
        }

        private void Awake()
        {
            // Items are parented to this child rather than to the component itself, and the child
            // sits at the component's local origin.
            _container = new GameObject("moveContainer");
            _container.transform.parent = transform;
            _container.transform.localPosition = Vector3.zero;
        }

        internal void AddItem(string name)
        {
            var obj = Instantiate(_itemPrefab.gameObject);
            obj.transform.parent = _container.transform;

            var pos = Vector3.zero;
            if (_items.Count > 0)
            {
                // Each item is offset from the previous one by the negative spacing, so a spacing
                // of (0, 1.5) puts items at y 0, -1.5, -3.
                pos = _items[_items.Count - 1].transform.localPosition - new Vector3(_itemsDistance.x, _itemsDistance.y, 0);
            }

            obj.transform.localPosition = pos;

            var item = obj.GetComponent<_AScrollItem>();
            item.Initialize(new Pack { Parameters = new object[] {name }});
            // The container listens to every item, so presses that an item re-dispatches reach
            // OnEventHandler.
            item.AddEventListener(OnEventHandler);

            _items.Add(item);
        }

        protected override void OnEventHandler(object sender, ERespond e)
        {
            switch (e.Type)
            {
                case "ThreeStates:MDown":
                    // The old selection is cleared first, found by the name still stored from the
                    // previous selection.
                    Unselect();
                    SetSelected(((_AScrollItem)sender).Name);
                    break;
            }
        }

        internal void SetSelected(string nameTile)
        {
            // Only the first item with the given name is selected. The stored name changes only
            // when such an item exists, so an unknown name leaves the previous name in place.
            var elements = _items.Where(item => item.Name == nameTile);
            foreach (var scrollItem in elements)
            {
                _currentSelectedName = nameTile;
                scrollItem.SetItemSelected();
                break;
            }
        }

        private void Unselect()
        {
            var elements = _items.Where(item => item.Name == _currentSelectedName);
            foreach (var scrollItem in elements)
            {
                scrollItem.UnSelect();
                break;
            }
        }
    }
}
