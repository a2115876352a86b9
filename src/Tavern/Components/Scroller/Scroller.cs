/*
 * Component that fills its items container from a list of names and passes selection requests and
 * the current selection through to it.
 */
using Tavern.Components.Scroller.Controller;
using Tavern.Components.Scroller.ItemsContainer;
using eSavca.Observer;
using UnityEngine;

namespace Tavern.Components.Scroller
{
    public class Scroller : _AComponent
    {
        [SerializeField]
        private _AScrollerController _controller;
        [SerializeField]
        private ItemsContainer.ItemsContainer _itemsContainer;

        public override void Initialize(Pack pack)
        {
            // Parameters must be an object array whose elements are strings. Any other element
            // type throws an InvalidCastException at this cast.
            foreach (string item in (object[])pack.Parameters)
            {
                _itemsContainer.AddItem(item);
            }
        }

        public override void SetSelectetItem(string nameTile)
        {
            _itemsContainer.SetSelected(nameTile);
        }

        public string CurrentSelectedName
        {
            get
            {
                return _itemsContainer.CurrentSelectedName;
            }
        }
    }
}
