/*
 * Runs the board logic of a five-column match-three game: a grid keyed by (column 1–5, position
 * 0–4) holds item ids 1–5, clicks swap neighbouring items, and runs of three or more are cleared.
 * Item clicks reach it as events, because it subscribes to each item that a column manager
 * reports. A neighbouring pair is tweened across, written into _dicItemsIds and checked by
 * FindCombinations, which fills the shared _toCollect list. With no match the swap is undone; with
 * a match CollectItemsLoop removes the runs, compacts each column with Trumb, refills it at random
 * and repeats until no run is left. HasCombinations also leaves the swap it found in
 * _hintItem1/_hintItem2, which answer the hint's position request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using eSavca.Observer;
using eSavca.Observer.Unity;
using Tavern.Collections;
using Tavern.Common.Links;
using UnityEngine;

namespace MiniGames.Paddock.Components
{
    internal class Tracert : EMonoObject
    {
        /// <summary>
        /// Hint object: Reset on each click, Stop when matches begin clearing, and Reset again once
        /// the cascade ends; its Hint:GetPoints requests are answered in OnEventHandler.
        /// </summary>
        [SerializeField] private Hint _hint;

        /// <summary>
        /// Board state: key x is the column (1–5), key y the position in it (0–4), value the item
        /// id (1–5, the same range GenerateEmptyFields draws from). HasCombinations indexes the
        /// cells directly, so all 25 must be present when it runs.
        /// </summary>
        private Dictionary<Vector2, int> _dicItemsIds = new Dictionary<Vector2, int>
        {
            {new Vector2(1,0), 2}, {new Vector2(1,1), 2}, {new Vector2(1,2), 1}, {new Vector2(1,3), 1}, {new Vector2(1,4), 5},
            {new Vector2(2,0), 4}, {new Vector2(2,1), 2}, {new Vector2(2,2), 3}, {new Vector2(2,3), 1}, {new Vector2(2,4), 3},
            {new Vector2(3,0), 5}, {new Vector2(3,1), 1}, {new Vector2(3,2), 5}, {new Vector2(3,3), 4}, {new Vector2(3,4), 5},
            {new Vector2(4,0), 3}, {new Vector2(4,1), 2}, {new Vector2(4,2), 3}, {new Vector2(4,3), 2}, {new Vector2(4,4), 3},
            {new Vector2(5,0), 1}, {new Vector2(5,1), 1}, {new Vector2(5,2), 5}, {new Vector2(5,3), 1}, {new Vector2(5,4), 3},
        };

        /// <summary>
        /// Cells found in runs of three or more by the latest FindCombinations call, which clears
        /// it first, so readers see only the last board searched. A cell in both a row run and a
        /// column run is listed twice.
        /// </summary>
        private List<Vector2> _toCollect = new List<Vector2>();
        /// <summary>
        /// Item picked by the first of two clicks, or null when nothing is selected.
        /// </summary>
        private ItemFieldButton _currentPressedItem;

        /// <summary>
        /// Cells of a swap known to make a match, handed to the hint. The starting pair works on
        /// the initial board: swapping (3,1)=1 with (4,1)=2 puts a 2 beside the 2s at (1,1) and
        /// (2,1), a row run of three.
        /// </summary>
        private Vector2 _hintItem1 = new Vector2(3,1);
        private Vector2 _hintItem2 = new Vector2(4,1);


        /// <summary>
        /// Must run before clicks can be handled: subscribes to every column manager, which report
        /// created items and ask for column values, and to the hint.
        /// </summary>
        internal void Initialize(List<ColumnManager> columnsPack)
        {
            foreach (var columnManager in columnsPack)
            {
                columnManager.AddEventListener(OnEventHandler);
            }
            _hint.AddEventListener(OnEventHandler);
        }

        /// <summary>
        /// Routes events by their Type string; request events carry a callback in MethOut, cast to
        /// Action&lt;object&gt;, that receives the answer.
        /// </summary>
        protected override void OnEventHandler(object sender, ERespond e)
        {
            switch (e.Type)
            {
                case "Hint:GetPoints":
                    var v1 = Vector3.zero;
                    var v2 = Vector3.zero;
                    // v1 and v2 are read as soon as both dispatches return, so they hold positions
                    // only if a listener answers inside the dispatch; otherwise Vector3.zero is
                    // passed on.
                    DispatchEvent(new ERespond(v => { v1 = (Vector3) v; }, _hintItem1, "Tracert:GetItemPosition"));
                    DispatchEvent(new ERespond(v => { v2 = (Vector3) v; }, _hintItem2, "Tracert:GetItemPosition"));
                    ((Action<object>) e.MethOut)(new Pack{ Parameters = new object[]{v1, v2} });
                    break;
                case "ColumnManager:ItemCreated":
                    ((ItemFieldButton)e.Data).AddEventListener(OnEventHandler);
                    break;
                case "ColumnManager:GetColumnValues":
                    var IDcolumn = (int) e.Data;
                    // Answers with one column's ids keyed by position; column 1 of the starting
                    // board gives {0:2, 1:2, 2:1, 3:1, 4:5}.
                    var dic =  _dicItemsIds.Where(dicItem => (int)dicItem.Key.x == IDcolumn).ToDictionary(dicItem => (int)dicItem.Key.y, dicItem => dicItem.Value);
                    ((Action<object>) e.MethOut)(dic);
                    break;
                case "Item:Click":
                    _hint.Reset();
                    var item = (ItemFieldButton) sender;
                    // First click: select and flash; ActivateFlashing also turns off the item's
                    // collider while it flashes.
                    if (_currentPressedItem == null)
                    {
                        _currentPressedItem = item;
                        ActivateFlashing();
                        Links.Instance.Main.PlaySound(MiniGamesSoundCollection.PaddockItemSelect);
                    }
                    else
                    {
                        // A swap needs direct neighbours: same column one position apart, or same
                        // position in adjacent columns. Diagonal or distant picks fall through to
                        // reselection.
                        if (item.ColumnId == _currentPressedItem.ColumnId)
                        {
                            if (Mathf.Abs(item.Pos - _currentPressedItem.Pos) == 1)
                            {
                                // Flashing stops before the field is cleared because
                                // ActivateFlashing reads _currentPressedItem. Items stay blocked
                                // until SwitchItems or CollectItemsLoop releases them.
                                ActivateFlashing(false);
                                DispatchEvent(new ERespond("Tracert:BlockAllItems", true));
                                StartCoroutine(SwitchItems(item, _currentPressedItem));
                                _currentPressedItem = null;
                                return;
                            }
                        }
                        else
                        {
                            if (item.Pos == _currentPressedItem.Pos)
                            {
                                if (Mathf.Abs(item.ColumnId - _currentPressedItem.ColumnId) == 1)
                                {
                                    ActivateFlashing(false);
                                    DispatchEvent(new ERespond("Tracert:BlockAllItems", true));
                                    StartCoroutine(SwitchItems(item, _currentPressedItem));
                                    _currentPressedItem = null;
                                    return;
                                }
                            }
                        }
                        // Not a neighbour: the old item stops flashing and gets its collider back,
                        // and the new item becomes the selection.
                        ActivateFlashing(false);
                        _currentPressedItem = item;
                        ActivateFlashing();
                    }
                    break;
            }
        }

        /// <summary>
        /// Tweens both items into each other's place over 0.25 s and waits 0.35 s so the tween
        /// finishes. A swap-back (checkForCollections false) then just unblocks input; otherwise
        /// the swap is tested on the data.
        /// </summary>
        private IEnumerator SwitchItems(ItemFieldButton item1, ItemFieldButton item2, bool checkForCollections = true)
        {
            Vector3 pos1 = item1.transform.position,
                    pos2 = item2.transform.position;
            
            Links.Instance.Main.PlaySound(MiniGamesSoundCollection.PaddockSwitchItem);
            iTween.MoveTo(item1.gameObject, iTween.Hash("position", pos2 , "time", 0.25f, "easetype", iTween.EaseType.linear));
            iTween.MoveTo(item2.gameObject, iTween.Hash("position", pos1, "time", 0.25f, "easetype", iTween.EaseType.linear));
            yield return new WaitForSeconds(0.35f);

            if(!checkForCollections)
            {
                DispatchEvent(new ERespond("Tracert:BlockAllItems", false));
                yield break;
            }

            // ColumnId and Pos still describe each item's cell before the swap, so each cell gets
            // the other item's id.
            _dicItemsIds[new Vector2(item1.ColumnId, item1.Pos)] = item2.Id;
            _dicItemsIds[new Vector2(item2.ColumnId, item2.Pos)] = item1.Id;

            FindCombinations(_dicItemsIds);

            // No match: restore the ids and start a second run with checkForCollections false,
            // which tweens the items back and unblocks input.
            if (_toCollect.Count == 0)
            {
                _dicItemsIds[new Vector2(item1.ColumnId, item1.Pos)] = item1.Id;
                _dicItemsIds[new Vector2(item2.ColumnId, item2.Pos)] = item2.Id;

                StartCoroutine(SwitchItems(item1, item2, false));
            }
            else
            {
                
                // Match kept: the items' own coordinates are brought in line with the data. A move
                // within a column only swaps Pos; a move between columns goes to the listeners of
                // SwitchItemsBetweenColumns.
                if (item1.ColumnId != item2.ColumnId)
                {
                    DispatchEvent(new ERespond("Tracert:SwitchItemsBetweenColumns",
                                               new Pack
                                               {
                                                   Parameters = new object[] {item1, item2}
                                               }));
                }
                else
                {
                    var auxInt = item1.Pos;
                    item1.Pos = item2.Pos;
                    item2.Pos = auxInt;
                }

                _hint.Stop();
                StartCoroutine(CollectItemsLoop());
            }
        }
        /// <summary>
        /// CollectItems leaves _toCollect holding the runs already present on the refilled board,
        /// so a non-empty list means a cascade and another pass after 0.5 s. An empty list ends the
        /// chain: after 0.5 s input is unblocked and the hint reset.
        /// </summary>
        private IEnumerator CollectItemsLoop()
        {
            CollectItems();
            if (_toCollect.Count > 0)
            {
                yield return new WaitForSeconds(0.5f);
                StartCoroutine(CollectItemsLoop());
            }
            else
            {
                yield return new WaitForSeconds(0.5f);;
                DispatchEvent(new ERespond("Tracert:BlockAllItems", false));
                _hint.Reset();
            }
        }
        private void CollectItems()
        {
            // Each collected cell is announced and removed; a cell listed twice is announced
            // twice, and the second Remove finds nothing.
            foreach (var item in _toCollect)
            {
                DispatchEvent(new ERespond("Tracert:OnCollect", item));
                _dicItemsIds.Remove(item);
            }
            
            // For each column, take the surviving cells as position→id and close the gaps in
            // place: positions {0,3,4} become {0,1,2} with their ids in the same order.
            var column1Ids = _dicItemsIds.Where(dicItem => (int) dicItem.Key.x == 1).ToDictionary(dicItem => (int) dicItem.Key.y, dicItem => dicItem.Value);
            Trumb(ref column1Ids);
            var column2Ids = _dicItemsIds.Where(dicItem => (int) dicItem.Key.x == 2).ToDictionary(dicItem => (int) dicItem.Key.y, dicItem => dicItem.Value);
            Trumb(ref column2Ids);
            var column3Ids = _dicItemsIds.Where(dicItem => (int) dicItem.Key.x == 3).ToDictionary(dicItem => (int) dicItem.Key.y, dicItem => dicItem.Value);
            Trumb(ref column3Ids);
            var column4Ids = _dicItemsIds.Where(dicItem => (int) dicItem.Key.x == 4).ToDictionary(dicItem => (int) dicItem.Key.y, dicItem => dicItem.Value);
            Trumb(ref column4Ids);
            var column5Ids = _dicItemsIds.Where(dicItem => (int) dicItem.Key.x == 5).ToDictionary(dicItem => (int) dicItem.Key.y, dicItem => dicItem.Value);
            Trumb(ref column5Ids);

            // Refill each column above its survivors with random ids. The result is kept only if
            // it already has a run or at least one swap that would make one; otherwise it is
            // rolled again, each try starting from the same compacted columns.
            var hasCombs = false;
            while (!hasCombs)
            {
                var dic = new Dictionary<Vector2, int>();
                GenerateEmptyFields(column1Ids, 1, ref dic);
                GenerateEmptyFields(column2Ids, 2, ref dic);
                GenerateEmptyFields(column3Ids, 3, ref dic);
                GenerateEmptyFields(column4Ids, 4, ref dic);
                GenerateEmptyFields(column5Ids, 5, ref dic);

                //if there are combinations right away we break the loop and don't need to search for combs
                FindCombinations(dic);
                if (_toCollect.Count > 0) hasCombs = true;
                else hasCombs = HasCombinations(dic);

                // If the refill is accepted through immediate runs, _toCollect keeps them for
                // CollectItemsLoop; if it is accepted through HasCombinations, _toCollect is empty
                // and the hint pair holds the working swap.
                if (hasCombs)
                {        
                    _dicItemsIds = new Dictionary<Vector2, int>();  
                    foreach (var item in dic)
                    {
                        _dicItemsIds.Add(new Vector2(item.Key.x, item.Key.y), item.Value);
                    }
                }
            }

            // Sent once per pass, after the new board is in place.
            DispatchEvent(new ERespond("Tracert:LineDone"));
        }

        /// <summary>
        /// Needs a non-null _currentPressedItem. Flashing on disables the item's collider, and
        /// flashing off re-enables it.
        /// </summary>
        private void ActivateFlashing(bool val = true)
        {
            _currentPressedItem.GetComponent<Collider>().enabled = !val;
            if(val) _currentPressedItem.FlashingOn();
            else _currentPressedItem.FlashingOff();
        }

        /// <summary>
        /// Copies one column and adds 5 minus its count new cells, with ids from Random.Range(1,
        /// 6), i.e. 1 to 5, at keys just above the highest one. With compacted keys {0,1,2} the
        /// highest is 2, so keys 3 and 4 are added; an empty column uses -1, so keys 0 to 4 are
        /// added.
        /// </summary>
        private void GenerateEmptyFields(Dictionary<int, int> dic, int columnID, ref Dictionary<Vector2, int> storeInto)
        {
            var current = dic.ToDictionary(i => i.Key, i => i.Value);
            if (dic.Count < 5)
            {
                // The extra 0 keeps Max from throwing on an empty column; the next line then
                // replaces that case with -1.
                var highestInDic = dic.Select(tt => tt.Key).Concat(new[] { 0 }).Max();  
                highestInDic = dic.Count == 0 ? -1 : highestInDic; 
                for (var i = 0; i < (5 - dic.Count); ++i)
                {
                    current.Add(highestInDic + (i + 1), UnityEngine.Random.Range(1, 6));
                }
            }

            foreach(var item in current)
            {
                // storeInto.Add throws on a repeated key, so each column may be written only once
                // into a fresh dictionary.
                storeInto.Add(new Vector2(columnID, item.Key), item.Value);
            }
        }

        /// <summary>
        /// Renumbers the keys in place to 0..count-1, keeping their order: for each missing index
        /// i, every key above i moves down by its distance to the nearest one. Trace {0,3,4}: i=1
        /// is missing, the nearest higher key is 3 (gap 2), so 3 and 4 become 1 and 2.
        /// </summary>
        private void Trumb(ref Dictionary<int, int> dic)
        {
            var count = dic.Count;
            for (var i = 0; i < count; i++)
            {
                if(dic.Any(i1 => i1.Key == i)) continue;

                var greaterKeys = dic.Where(i1 => i1.Key > i).Select(i1 => i1.Key).ToList();
                var closestIndex = greaterKeys.Aggregate(100, (current, key) => key-i < current ? key-i : current);
                // Shifted pairs are removed first and re-added afterwards. Keys below i are all
                // present and shifted keys are at least i, so they never collide.
                var auxDic = new Dictionary<int, int>();
                foreach (var key in greaterKeys)
                {
                    auxDic.Add(key - closestIndex, dic[key]);
                    dic.Remove(key);
                }
                foreach (var pair in auxDic)
                {
                    dic.Add(pair.Key, pair.Value);
                }
            }
        }

        /// <summary>
        /// Tries every single neighbour swap on a full 25-cell board: 20 within columns (positions
        /// i and i+1) and 20 between columns (columns i and i+1). Each trial swaps in place,
        /// searches and swaps back, so dicToSearch ends unchanged. On success _toCollect is cleared
        /// and the hint pair keeps the winning swap; on failure it keeps the last pair tried, (4,4)
        /// and (5,4).
        /// </summary>
        private bool HasCombinations(Dictionary<Vector2, int> dicToSearch)    
        {
            
            //проверяем вертикально   
            for (var i = 0; i < 4; i++)
            {
                for (var j = 1; j <= 5; j++)
                {
                    _hintItem1 = new Vector2(j, i);
                    _hintItem2 = new Vector2(j, i+1);
                    var buf = dicToSearch[_hintItem1];
                    dicToSearch[_hintItem1] = dicToSearch[_hintItem2];
                    dicToSearch[_hintItem2] = buf;
                    FindCombinations(dicToSearch);
                    buf = dicToSearch[_hintItem1];
                    dicToSearch[_hintItem1] = dicToSearch[_hintItem2];
                    dicToSearch[_hintItem2] = buf;
                    if (_toCollect.Count > 0)
                    {
                        _toCollect.Clear();
                        return true;
                    }
                }    
            }

            for (var i = 1; i < 5; i++)
            {
                for (var j = 0; j <= 4; j++)
                {
                    _hintItem1 = new Vector2(i, j);
                    _hintItem2 = new Vector2(i + 1, j);
                    var buf = dicToSearch[_hintItem1];
                    dicToSearch[_hintItem1] = dicToSearch[_hintItem2];
                    dicToSearch[_hintItem2] = buf;
                    FindCombinations(dicToSearch);
                    buf = dicToSearch[_hintItem1];
                    dicToSearch[_hintItem1] = dicToSearch[_hintItem2];
                    dicToSearch[_hintItem2] = buf;
                    if (_toCollect.Count > 0)
                    {
                        _toCollect.Clear();
                        return true;
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// Rebuilds _toCollect for the given board by checking the item ids 1 to 5 in turn; no
        /// other id is ever matched.
        /// </summary>
        private void FindCombinations(Dictionary<Vector2, int> dicToSearch)
        {
            _toCollect.Clear();

            CheckForElement(1, dicToSearch);
            CheckForElement(2, dicToSearch);
            CheckForElement(3, dicToSearch);
            CheckForElement(4, dicToSearch);
            CheckForElement(5, dicToSearch);
        }
        /// <summary>
        /// For one id, groups its cells first by column (lists of positions), then by row (lists of
        /// columns), and passes each group to CheckInLine. The lists named column1..column5 are
        /// reused for rows 0..4 in the second half.
        /// </summary>
        private void CheckForElement(int id, Dictionary<Vector2, int> dicToSearch)
        {
            var keys = new List<Vector2>();
            var column1 = new List<int>();
            var column2 = new List<int>();
            var column3 = new List<int>();
            var column4 = new List<int>();
            var column5 = new List<int>();

            keys.AddRange(dicToSearch.Where(item => item.Value == id).Select(item => item.Key));

            foreach (var item in keys)
            {
                if ((int) item.x == 1) column1.Add((int) item.y);
                if ((int) item.x == 2) column2.Add((int) item.y);
                if ((int) item.x == 3) column3.Add((int) item.y);
                if ((int) item.x == 4) column4.Add((int) item.y);
                if ((int) item.x == 5) column5.Add((int) item.y);
            }

            CheckInLine(column1, 1);
            CheckInLine(column2, 2);
            CheckInLine(column3, 3);
            CheckInLine(column4, 4);
            CheckInLine(column5, 5);

            column1.Clear();
            column2.Clear();
            column3.Clear();
            column4.Clear();
            column5.Clear();

            foreach (var item in keys)
            {
                if ((int) item.y == 0) column1.Add((int) item.x);
                if ((int) item.y == 1) column2.Add((int) item.x);
                if ((int) item.y == 2) column3.Add((int) item.x);
                if ((int) item.y == 3) column4.Add((int) item.x);
                if ((int) item.y == 4) column5.Add((int) item.x);
            }

            CheckInLine(column1, 0, false);
            CheckInLine(column2, 1, false);
            CheckInLine(column3, 2, false);
            CheckInLine(column4, 3, false);
            CheckInLine(column5, 4, false);
        }

        /// <summary>
        /// Sorts the indices and appends every run of three or more consecutive values to
        /// _toCollect as (column, position) keys. posID is the fixed column when column is true,
        /// otherwise the fixed row; fewer than two entries add nothing.
        /// </summary>
        private void CheckInLine(List<int> list, int posID, bool column = true)
        {
            list.Sort((item1, item2) =>
            {
                if (item1 > item2) return 1;
                if (item1 < item2) return -1;
                return 0;
            });
            var keys = new List<Vector2>();
            // keys holds the current run, which is flushed at a gap or after the loop; the last
            // element joins only if it continues the run. Trace {0,1,2,4}: 0, 1, 2 are gathered,
            // the gap before 4 flushes three keys, and 4 is dropped. Trace {1,2,3}: 3 is added on
            // the last step and flushed at the end.
            for (var i = 0; i < list.Count - 1; )
            {
                if(column) keys.Add(new Vector2(posID, list[i]));
                else keys.Add(new Vector2(list[i], posID));

                i++;
                
                if (list[i - 1] + 1 != list[i])
                {
                    if (keys.Count >= 3)
                    {
                        foreach (var key in keys)
                        {      
                            _toCollect.Add(key);
                        }
                    }
                    keys.Clear();
                }
                else if(i == (list.Count - 1))
                {
                    if(column) keys.Add(new Vector2(posID, list[i]));
                    else keys.Add(new Vector2(list[i], posID));
                }  
            }

            if (keys.Count >= 3)
            {
                foreach (var key in keys)
                {      
                    _toCollect.Add(key);
                }
            }
        }

    }
}
