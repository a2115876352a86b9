/*
 * Builds and refills a column of up to five farm items, stacked bottom-up from _yBottom in steps
 * of _yDelta. Initialize stores the prefabs and spawns the first five items through GenerateItem,
 * which also announces each new item. OnEventHandler drops an item from _items when that item
 * reports "Item:Die". FillEmptyFields then compacts the survivors, asks listeners for
 * replacements, drops new items in from above the column and reports "ItemsFallDone" once the 0.25
 * second fall ends.
 */
namespace MiniGames.Farm.Components
{
    using Tavern.Common.Unity.Utils;
    using eSavca.Observer;
    using eSavca.Observer.Unity;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    internal class ColumnManager : EMonoObject
    {
        
		#region private properties
        private int _id;
        private float _yBottom = 1.35F;
        private float _yDelta = 2.75F;
        private List<FarmItemsSortable> _items = new List<FarmItemsSortable>(7);
        private List<GameObject> _listPrefabs = new List<GameObject>(5);

        private static Dictionary<string, int> ls;
		#endregion private properties

		#region private methods
        /// <summary>
        /// Must run before FillEmptyFields; Parameters is cast to an object array of GameObjects,
        /// and item type k later maps to _listPrefabs[k - 1].
        /// </summary>
        internal void Initialize(Pack itemPrefabs, int id)
        {
            this._id = id;


            for (var i = 0; i < ((object[])itemPrefabs.Parameters).Length; i++)
            {
                this._listPrefabs.Add((GameObject)((object[])itemPrefabs.Parameters)[i]);
            }

            for (var i = 0; i < 5; i++)
            {
                this.GenerateItem(i);
            }
        }
        protected override void OnEventHandler(object sender, ERespond e)
        {
            var clickedItem = (ItemFieldButton)sender;
            switch (e.Type)
            {
                case "Item:Die" :
                    // Returning straight after Remove stops the foreach before it advances over
                    // the changed list.
                    foreach (var item in _items)
                        if (item.Item == clickedItem)
                        {
                            _items.Remove(item);
                            return;
                        }
                    break;
            }
        }

        internal void FillEmptyFields()
        {
            // A full column holds five items, so nothing happens until at least one has been
            // removed.
            if (this._items.Count < 5)
            {
                var refreshedDic = new Dictionary<int, int>();
                // The callback copies the listener's slot-to-type pairs into refreshedDic; only
                // pairs it adds before DispatchEvent returns are used by the loop below.
                this.DispatchEvent(new ERespond(new Action<object>(newDic =>
                {
                    foreach (var refreshedPair in (Dictionary<int, int>)newDic)
                        refreshedDic.Add(refreshedPair.Key, refreshedPair.Value);
                }), this._id, "ItemsFall"));
                // Sorting by Pos and renumbering closes the gaps: survivors at Pos 0, 2 and 4
                // become 0, 1 and 2.
                this._items.Sort();
                for (var i = 0; i < _items.Count; i++)
                    this._items[i].Item.Pos = i;
                var len = _items.Count;
                var j = 0;
                // Each empty slot from the survivor count up to 4 is filled only if the dictionary
                // has that slot as a key.
                for (var i = len; i < 5; i++)
                {
                    foreach (var refreshedPair in refreshedDic)
                    {
                        if (refreshedPair.Key != i) continue;
                        GenerateItem(refreshedPair.Key, refreshedPair.Value);
                        // New items start above the column, one step per added item: with three
                        // survivors the first two refills start at 1.35 + 2.75 * 5 = 15.1 and
                        // 17.85.
                        _items[_items.Count - 1].Item.transform.localPosition = new Vector3(0, _yBottom + _yDelta * (5 + j++), 0);
                    }
                }
                foreach (var item in _items)
                {
                    // Every item, old or new, slides to the height of its Pos, e.g. Pos 3 lands at
                    // 1.35 + 2.75 * 3 = 9.6.
                    iTween.MoveTo(item.Item.gameObject, iTween.Hash(
                        "y", _yBottom + _yDelta * item.Item.Pos,
                        "time", 0.25F,
                        "islocal", true,
                        "easetype", iTween.EaseType.easeInOutSine));
                }
                // The delay equals the tween time, so "ItemsFallDone" goes out after the items
                // have settled.
                this.StartCoroutine(Utils.SecondsMethod(0.25F,
                    () => this.DispatchEvent(new ERespond("ItemsFallDone", this._items)))
                    ); 
            }
        }

        /// <summary>
        /// A type of 0 takes the preset type for slot i from this column's list; any other value is
        /// used as the type directly, and the type is a 1-based prefab index.
        /// </summary>
        private void GenerateItem(int i, int type = 0)
        {
            var ls = new List<int>();

            if (_id == 1)
            {
                ls = new List<int>() { 3, 5, 1, 4, 1 };
            }
            if (_id == 2)
            {
                ls = new List<int>() { 5, 5, 5, 4, 1 };
            }
            if (_id == 3)
            {
                ls = new List<int>() { 1, 2, 2, 4, 3 };
            }
            if (_id == 4)
            {
                ls = new List<int>() { 5, 5, 2, 3, 2 };
            }
            if (_id == 5)
            {
                ls = new List<int>() { 5, 4, 1, 2, 3 };
            }

            var id = type == 0 ? ls[i] : type;

            var c = Instantiate(this._listPrefabs[id - 1]);
            c.transform.parent = transform;
            c.transform.localPosition = new Vector3(0, this._yBottom + this._yDelta * i, 0);
            var zArray = c.GetComponent<ItemFieldButton>();
            zArray.Id = id;
            zArray.Pos = i;
            zArray.ColumnId = this._id;
            zArray.Init_AButton3D();
            zArray.AddEventListener(OnEventHandler);
            this._items.Add(new FarmItemsSortable(zArray));
            // Sent for every item made, including the five from Initialize.
            this.DispatchEvent(new ERespond("NewColumnItem", (object)zArray)); 
        }

		#endregion private methods
        private class FarmItemsSortable : IComparable<FarmItemsSortable>
        {
            public ItemFieldButton Item { get; private set; }
            public FarmItemsSortable(ItemFieldButton item)
            {
                Item = item;
            }
            /// <summary>
            /// Orders items by Pos only, which Sort in FillEmptyFields relies on.
            /// </summary>
            public int CompareTo(FarmItemsSortable other)
            {
                if (Item.Pos > other.Item.Pos) return 1;
                if (Item.Pos < other.Item.Pos) return -1;
                return 0;
            }
        }
    }
}
