/*
 * Tracks a drag across a grid of item buttons supplied by column managers, building a path of
 * same-id, orthogonally adjacent items and collecting it on release when it is at least three
 * long. Column and item events feed one handler that keeps a (column, position) to id map, counts
 * falling columns and grows the path, while a mouse-button release ends tracing through AbortPath.
 * On collection the path cells are removed from the map, and each of columns 1 to 5 is compacted
 * and topped up to five random ids, repeating until the predicted grid holds a run of three
 * matching items. The predicted map then replaces the stored one and is handed to each column when
 * it reports ItemsFall. The collected items, an OnCollect event and a LineDone event finish the
 * move.
 */
using System.Collections.Generic;
using System.Linq;
using eSavca.Observer;
using eSavca.Observer.Unity;
using Tavern.Collections;
using Tavern.Common.Unity.Utils;
using Tavern.Common.Links;
using UnityEngine;

namespace MiniGames.Farm.Components
{
    class Tracert : EMonoObject
    {
        /// <summary>
        /// Prefab cloned once per link in the path; clones go under _connectorsContainer, so
        /// clearing that container removes the whole drawn line.
        /// </summary>
        [SerializeField]
        private GameObject _connector;
        private GameObject _connectorsContainer;

        /// <summary>
        /// Set by a mouse-down that starts a path and cleared by AbortPath; path growth and the
        /// mouse-up check only act while it is set.
        /// </summary>
        private bool _work;
        /// <summary>
        /// Each ItemsFall increments and each ItemsFallDone decrements, so it stays above zero
        /// while any column is mid-fall.
        /// </summary>
        private int _columnFallCount;
        private List<ItemFieldButton> _tracePath;
        /// <summary>
        /// Maps (column id, position) to item id. The Vector2 keys only ever hold whole numbers, so
        /// exact float equality in lookups works.
        /// </summary>
        private Dictionary<Vector2, int> _dicItemsIds = new Dictionary<Vector2, int>();

        /// <summary>
        /// Must run before any item event arrives, since it creates the path list and the connector
        /// container that the handlers and AbortPath use.
        /// </summary>
        internal void Initialize(Pack columnsPack)
        {
            // Parameters is cast to an object array of ColumnManager instances; any other element
            // type throws on the cast.
            foreach (var column in (object[]) columnsPack.Parameters)
            {
                ((ColumnManager) column).AddEventListener(OnEventHandler);
            }
            _tracePath = new List<ItemFieldButton>();
            _connectorsContainer = new GameObject("ConnectorsContainer");
            _connectorsContainer.transform.parent = transform;
            _connectorsContainer.transform.localPosition = Vector3.zero;
        }

        void Update()
        {
            if (_work)
            {
                // Releasing the button both commits and cancels: AbortPath collects paths of three
                // or more items and discards shorter ones.
                if (Input.GetMouseButtonUp(0))
                {
                    AbortPath();
                }
            }
        }

        protected override void OnEventHandler(object sender, ERespond e)
        {
            ItemFieldButton item = null;
            switch (e.Type)
            {
                case "NewColumnItem":
                    item = (ItemFieldButton)e.Data;
                    item.AddEventListener(OnEventHandler);
                    // If the cell is already known, the stored id is kept and the new item's id is
                    // ignored, so a map written by AbortPath is not overwritten by arriving items.
                    if (!_dicItemsIds.ContainsKey(new Vector2(item.ColumnId, item.Pos)))
                    {
                        _dicItemsIds.Add(new Vector2(item.ColumnId, item.Pos), item.Id);
                    }
                    break;
                case "ItemsFall":
                    _columnFallCount++;
                    int columnId = (int) e.Data;
                    // Answers the column with its slice of the map keyed by position alone; e.g.
                    // entries (2,0)->3 and (2,1)->5 become 0->3 and 1->5 for column 2.
                    var tempDictionary = _dicItemsIds.Where(i => (int) i.Key.x == columnId).ToDictionary(i => (int) i.Key.y, i => i.Value);                    
                    e.MethOut(tempDictionary);
                    break;
                case "ItemsFallDone":
                    _columnFallCount--;
                    break;
                case "Item:Die":
                    item = (ItemFieldButton)sender;
                    item.RemoveEventListener(OnEventHandler);
                    break;
                case "Item:MDown":
                    // Presses while any column is still falling are ignored, so the map and the
                    // items on screen agree when a path starts.
                    if (_columnFallCount == 0)
                    {
                        item = (ItemFieldButton)sender;
                        _work = true;
                        _tracePath.Clear();
                        _tracePath.Add(item);
                        item.Selected();
                    }
                    break;
                case "Item:MOver":
                    item = (ItemFieldButton)sender;
                    // Moving back over a path item other than the last one ends the path; hovering
                    // the last item again does nothing.
                    if (_tracePath.Contains(item))
                    {
                        if (_work)
                        {
                            var temp = _tracePath[_tracePath.Count - 1];
                            if (temp != item)
                            {
                                AbortPath();
                            }
                        }
                        return;
                    }
                    if (_work)
                    {
                        var tempItem = _tracePath[_tracePath.Count - 1];
                        // Only a same-id item orthogonally next to the last one extends the path:
                        // one step in Pos within the same column, or the same Pos with ColumnId
                        // differing by exactly one. Diagonal or distant moves, and any different
                        // id, end the path.
                        if (item.Id == tempItem.Id)
                        {
                            if (item.Pos < tempItem.Pos)
                            {
                                if (tempItem.Pos - item.Pos > 1 || tempItem.ColumnId != item.ColumnId)
                                {
                                    AbortPath();
                                    return;
                                }
                            }
                            if (item.Pos > tempItem.Pos)
                            {
                                if (- tempItem.Pos + item.Pos > 1 || tempItem.ColumnId != item.ColumnId)
                                {
                                    AbortPath();
                                    return;
                                }
                            }
                            if (item.Pos == tempItem.Pos)
                            {
                                if (Mathf.Abs(item.ColumnId - tempItem.ColumnId) != 1)
                                {
                                    AbortPath();
                                    return;
                                }
                            }
                        }
                        else
                        {
                            AbortPath();
                            return;
                        }

                        // The highlight moves so only the newest item is shown selected.
                        _tracePath[_tracePath.Count - 1].Unselected();
                        _tracePath.Add(item);
                        item.Selected();

                        var connector = (GameObject) Instantiate(_connector);
                        connector.transform.parent = _connectorsContainer.transform;
                        // The connector sits on the new item and is rotated toward the previous
                        // one.
                        connector.transform.position = _tracePath[_tracePath.Count - 1].transform.position;
                        var angle = GetAngleBetweenItems(_tracePath[_tracePath.Count - 1], _tracePath[_tracePath.Count - 2]);
                        connector.transform.localEulerAngles = new Vector3(0, 0, angle);

                        Links.Instance.Main.PlaySound(MiniGamesSoundCollection.FarmLineConnect, true);
                    }
                    break;
            }
        }

        private float GetAngleBetweenItems(ItemFieldButton startItem, ItemFieldButton endItem)
        {
            // Horizontal links give 0 when the end item has the higher column and 180 otherwise;
            // vertical links give 90 when the end item has the higher Pos and 270 otherwise. E.g.
            // start at column 2 and end at column 3 with equal Pos gives 0.
            if (endItem.Pos == startItem.Pos)
            {
                return endItem.ColumnId > startItem.ColumnId ? 0 : 180;
            }
            else
            {
                return endItem.Pos > startItem.Pos ? 90 : 270;
            }
        }

        private void AbortPath()
        {
            // Relies on _tracePath holding at least the start item, which is true whenever _work
            // was set.
            _work = false;
            _connectorsContainer.transform.ClearContainer();
            if (_tracePath.Count >= 3)
            {
                foreach (var item in _tracePath)
                {
                    // Every collected cell leaves the map before the columns are rebuilt.
                    _dicItemsIds.Remove(new Vector2(item.ColumnId, item.Pos));
                }

                // Each of columns 1 to 5 is pulled out as a position to id map and compacted, so
                // survivors keep their order but close the gaps left by the collected items.
                var tempDic = _dicItemsIds.Where(dicItem => (int) dicItem.Key.x == 1).ToDictionary(dicItem => (int) dicItem.Key.y, dicItem => dicItem.Value);
                Trumb(ref tempDic);
                var tempDic1 = _dicItemsIds.Where(dicItem => (int) dicItem.Key.x == 2).ToDictionary(dicItem => (int) dicItem.Key.y, dicItem => dicItem.Value);
                Trumb(ref tempDic1);
                var tempDic2 = _dicItemsIds.Where(dicItem => (int) dicItem.Key.x == 3).ToDictionary(dicItem => (int) dicItem.Key.y, dicItem => dicItem.Value);
                Trumb(ref tempDic2);
                var tempDic3 = _dicItemsIds.Where(dicItem => (int) dicItem.Key.x == 4).ToDictionary(dicItem => (int) dicItem.Key.y, dicItem => dicItem.Value);
                Trumb(ref tempDic3);
                var tempDic4 = _dicItemsIds.Where(dicItem => (int) dicItem.Key.x == 5).ToDictionary(dicItem => (int) dicItem.Key.y, dicItem => dicItem.Value);
                Trumb(ref tempDic4);
                bool rightCombination = false;
                // Only the top-up values are random; survivors stay fixed, and fresh random fills
                // are drawn on every pass until FindACombination accepts the layout.
                while (!rightCombination)
                {
                    Dictionary<Vector2, int> _customizetDic = new Dictionary<Vector2, int>();
                    RegenrateEmptyFields(tempDic, 1, ref _customizetDic);
                    RegenrateEmptyFields(tempDic1, 2, ref _customizetDic);
                    RegenrateEmptyFields(tempDic2, 3, ref _customizetDic);
                    RegenrateEmptyFields(tempDic3, 4, ref _customizetDic);
                    RegenrateEmptyFields(tempDic4, 5, ref _customizetDic);
                    rightCombination = FindACombination(_customizetDic);
                    if (rightCombination)
                    {
                        // The accepted layout replaces the map; it is what ItemsFall later hands
                        // to each column.
                        _dicItemsIds = new Dictionary<Vector2, int>();
                        foreach (var item in _customizetDic)
                        {
                            _dicItemsIds.Add(new Vector2(item.Key.x, item.Key.y), item.Value);
                        }
                    }
                }
                Vector3 destination = Vector3.zero;
                bool flyToIt = false;
                _tracePath[_tracePath.Count - 1].Unselected();
                // Reports the collected id and path length; the callback writes where items should
                // go and whether they fly there. If it has not run when the loop below reads them,
                // they stay Vector3.zero and false.
                DispatchEvent(new ERespond(pack =>
                {
                    var param = ((Pack) pack).Parameters;
                    destination = (Vector3) param[0];
                    flyToIt = (bool) param[1];
                }, new Pack { Parameters = new object[] { _tracePath[0].Id, _tracePath.Count } }, "OnCollect"));
                // Ids 4 and 5 each get their own collection sound; other ids play none here.
                if (_tracePath[0].Id == 4)
                {
                    Links.Instance.Main.PlaySound(MiniGamesSoundCollection.FarmCactusLineDestroy);
                }
                if (_tracePath[0].Id == 5)
                {
                    Links.Instance.Main.PlaySound(MiniGamesSoundCollection.FarmFlowerLineDestroy);
                }
                foreach (var item in _tracePath)
                {
                    item.Collected(destination, flyToIt);                    
                }
                // LineDone is dispatched through a coroutine from Utils.FramedMethod instead of
                // directly after the Collected calls.
                StartCoroutine(Utils.FramedMethod(() => DispatchEvent(new ERespond("LineDone"))));
            }
            else
            {
                // Paths shorter than three are only unhighlighted; the map and items stay as they
                // were.
                _tracePath[_tracePath.Count - 1].Unselected();                
            }
            _tracePath.Clear();
        }

        private void RegenrateEmptyFields(Dictionary<int, int> dic, int columnID, ref Dictionary<Vector2, int> storeInto)
        {
            // Works on a copy so the caller's compacted map stays unchanged across the retries in
            // AbortPath.
            Dictionary<int, int> _customDic = dic.ToDictionary(i => i.Key, i => i.Value);
            if (dic.Count < 5)
            {
                // Appending 0 lets Max work on an empty map; the next line then sets -1 so filling
                // starts at position 0. E.g. keys {0,1,2}: last is 2, and positions 3 and 4 get
                // new ids; an empty map gets positions 0 to 4.
                var _lastRange = (dic.Select(tt => tt.Key).Concat(new[] { 0 })).Max();
                _lastRange = dic.Count == 0 ? -1 : _lastRange;
                for (int i = 0; i < 5 - dic.Count; i++)
                {
                    // Random.Range with int arguments excludes the upper bound, so new ids are 1
                    // to 5.
                    _customDic.Add(_lastRange + i + 1, Random.Range(1, 6));
                }
            }
            foreach (var _customItem in _customDic)
            {
                // Add throws on a duplicate key; each call in AbortPath passes a different
                // columnID, so entries from separate columns never collide.
                storeInto.Add(new Vector2(columnID, _customItem.Key), _customItem.Value);
            }
        }

        /// <summary>
        /// Renumbers keys to close gaps while keeping their order: for each missing key i below the
        /// original count, every higher key moves down by the smallest gap above i. E.g. {0,2,4}:
        /// at i=1 keys shift by 1 to {0,1,3}, at i=2 to {0,1,2}.
        /// </summary>
        private void Trumb(ref Dictionary<int, int> dic)
        {
            int count = dic.Count;
            for (int i = 0; i < count; i++)
            {
                if (!dic.Any(i1 => i1.Key == i))
                {
                    var higherIndexes = dic.Where(i1 => i1.Key > i).Select(i1 => i1.Key).ToList();
                    // The seed 100 caps delta; with no higher key the loops below do nothing.
                    int delta = higherIndexes.Aggregate(100, (current, key) => key - i < current ? key - i : current);
                    var tempDic = new Dictionary<int, int>();
                    // Moved entries are all removed first and re-added afterwards, so a shifted
                    // key cannot clash with an old key that has not moved yet.
                    foreach (var index in higherIndexes)
                    {
                        tempDic.Add(index - delta, dic[index]);
                        dic.Remove(index);
                    }
                    foreach (var item in tempDic)
                    {
                        dic.Add(item.Key, item.Value);
                    }
                }
            }
        }

        private bool FindACombination(Dictionary<Vector2, int> _customizetDic)
        {
            // Fewer than 24 cells is accepted at once without a search; a full five-by-five grid
            // has 25.
            if (_customizetDic.Count < 24) { return true; }
            // Looks for three same-id cells connected orthogonally, in a line or an L: a cell, a
            // matching neighbour, and another match next to that neighbour other than the first
            // cell. Such a trio is a path the player can still draw.
            foreach (var item in _customizetDic)
            {
                int temp = item.Value;
                Vector2 tempVec = Vector2.zero;
                int fItem = -1;

                tempVec = item.Key + new Vector2(0, 1);
                fItem = CheckForNeighbor(tempVec, _customizetDic);
                // The neighbour lies at +1 in y, so the check from it skips "down", which would
                // lead back to the starting cell; the other three calls exclude their way back
                // likewise.
                if (fItem == temp && CheckForNeighbors(tempVec, temp, "down", _customizetDic)) { return true; }

                tempVec = item.Key - new Vector2(0, 1);
                fItem = CheckForNeighbor(tempVec, _customizetDic);
                if (fItem == temp && CheckForNeighbors(tempVec, temp, "up", _customizetDic)) { return true; }

                tempVec = item.Key - new Vector2(1, 0);
                fItem = CheckForNeighbor(tempVec, _customizetDic);
                if (fItem == temp && CheckForNeighbors(tempVec, temp, "right", _customizetDic)) { return true; }

                tempVec = item.Key + new Vector2(1, 0);
                fItem = CheckForNeighbor(tempVec, _customizetDic);
                if (fItem == temp && CheckForNeighbors(tempVec, temp, "left", _customizetDic)) { return true; }
            }
            return false;
        }

        private bool CheckForNeighbors(Vector2 pos, int id, string exceptDirection, Dictionary<Vector2, int> _customizetDic)
        {
            // Each direction is tested unless it is the excluded one, and the first match returns
            // true.
            if (exceptDirection != "up")
            {
                if (id == CheckForNeighbor(pos + new Vector2(0, 1), _customizetDic)) { return true; }
            }
            if (exceptDirection != "down")
            {
                if (id == CheckForNeighbor(pos - new Vector2(0, 1), _customizetDic)) { return true; }
            }
            if (exceptDirection != "left")
            {
                if (id == CheckForNeighbor(pos - new Vector2(1, 0), _customizetDic)) { return true; }
            }
            if (exceptDirection != "right")
            {
                if (id == CheckForNeighbor(pos + new Vector2(1, 0), _customizetDic)) { return true; }
            }
            return false;
        }

        private int CheckForNeighbor(Vector2 pos, Dictionary<Vector2, int> _customizetDic)
        {
            // Cells off the map return -1 as a no-match marker, which keeps grid edges from
            // matching ids 1 to 5.
            if (_customizetDic.ContainsKey(pos)) { return _customizetDic[pos]; }
            return -1;
        }
    }
}
