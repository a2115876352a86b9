/*
 * At Awake, fills a row of positions with random items, keeps at least two non-bomb items between
 * bombs, and gives the hook the total gold placed. It then listens to the hook and to every item.
 * While the hook pulls an item, all item bodies are made kinematic. When an item is destroyed, its
 * gold is taken back from the hook's count and the item is dropped from the list.
 */
using eSavca.Observer;
using MiniGames.Klondike.Wagon;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;

namespace MiniGames.Klondike.GrabElements
{
    class LineContainers : MonoBehaviour
    {
        [SerializeField]
        Hook _hook = null;
        public List<GrabObject> GrabObjList = new List<GrabObject>();
        public List<Vector3> CellsPos = new List<Vector3>();

        List<GrabObject> _listOfObjects = null;
        /// <summary>
        /// Counts cells since the last bomb; a bomb is allowed only at 2, and the count starts at 2
        /// so the first cell may hold one.
        /// </summary>
        int _bombCounter = 2;

        void Awake()
        {
            _listOfObjects = new List<GrabObject>();
            foreach (Vector3 cell in CellsPos)
            {
                int random_val = UnityEngine.Random.Range(0, GrabObjList.Count);
                if (GrabObjList[random_val].Bomb)
                {
                    // Trace: a bomb sets the counter to -1 and the increment below makes it 0. The
                    // next two cells are re-rolled until a non-bomb is drawn (counter 1, then 2),
                    // and the fourth cell may be a bomb again.
                    if (_bombCounter < 2)
                    {
                        while (GrabObjList[random_val].Bomb)
                        {
                            random_val = UnityEngine.Random.Range(0, GrabObjList.Count);
                        }
                    }
                    else
                    {
                        _bombCounter = -1;
                    }
                }
                if (_bombCounter < 2) _bombCounter++;
                GameObject grabObj = GameObject.Instantiate(GrabObjList[random_val].gameObject);
                grabObj.transform.parent = this.transform;
                grabObj.transform.position = cell;
                grabObj.name = "grabElement";
                GrabObject go = grabObj.GetComponent<GrabObject>();
                // Index in placement order; it is not renumbered when earlier items are removed.
                go.LinePos = _listOfObjects.Count;
                go.AddEventListener(OnEventHandler);
                go.Init();
                // The hook's gold total is the sum over all placed items; the hook counts it down
                // and ends the game when it reaches zero.
                _hook.AddLogicGold(go.GoldHold);
                _listOfObjects.Add(go);
            }
            _hook.AddEventListener(OnEventHandler);
        }

        void OnEventHandler(object sender, ERespond e)
        {
            switch (e.Type)
            {
                case "Hook:GrabingElement":
                    foreach (GrabObject o in _listOfObjects.Where(item => item != null))
                    {
                        Rigidbody2D rBody = o.GetComponent<Rigidbody2D>();
                        if (rBody != null) rBody.isKinematic = true;
                    }
                    break;
                case "Hook:GrabingElementDone":
                    foreach (GrabObject o in _listOfObjects.Where(item => item != null))
                    {
                        Rigidbody2D rBody = o.GetComponent<Rigidbody2D>();
                        if (rBody != null) rBody.isKinematic = false;
                    }
                    break;
                case "GrabObject:OnDestroy":
                    GrabObject go = (GrabObject)sender;
                    if (go.GoldHold > 0) _hook.RemoveLogicGold(go.GoldHold);
                    go.RemoveEventListener(OnEventHandler);
                    _listOfObjects.Remove((GrabObject)sender);
                    break;
                default:
                    break;
            }
        }

        void OnDestroy()
        {
            _hook.RemoveEventListener(OnEventHandler);
        }
    }
}
