/*
 * Spawns dragon heads one at a time, at random delays, into free slots taken from three fixed
 * tables of start point, end point and Z rotation. The constructor fills the tables, and Start
 * creates the on-stage list and schedules the first spawn. Each spawn attempt ends by scheduling
 * the next one, whether or not it placed a dragon, so spawning goes on for the life of the object.
 * A placed dragon is tagged with an ID built from its slot, parented under this object and
 * listened to. Its hit events are passed on to this manager's own listeners, and its die event
 * removes it from the list, which frees the slot.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using eSavca.Observer;
using eSavca.Observer.Unity;

using Tavern.Common.Unity.Utils;

using UnityEngine;

namespace MiniGames.Dragons.Components.Dragon
{
    /// <summary>
    /// Dragons manager.
    /// Projects the head of the dragon from random point to another random point and rotation.
    /// Provides on/off dragon on the stage.
    /// </summary>
	class DragonsManager : EMonoObject
	{
        /// <summary>
        /// The dragon prefab.
        /// </summary>
        [SerializeField]
        private GameObject _dragonPrefab;

        /// <summary>
        /// Slot tables for the line values 2, 6 and 10, which are mapped from the random draw and
        /// passed to Initialize and into the ID. They hold 6, 3 and 5 slots, so 14 dragons at most
        /// can be on stage at once.
        /// </summary>
        private List<DragonsPos> _def2;
        private List<DragonsPos> _def6;
        private List<DragonsPos> _def10;

        /// <summary>
        /// List of all dragons on the stage.
        /// </summary>
        private List<DragonObject> _dragonsOnStage;

        void Start()
        {
            // The list must exist before the first delayed SpawnDragon reads it.
            _dragonsOnStage = new List<DragonObject>();

            this.NextDragon();
        }

        /// <summary>
        /// Creates next random dragon if it is free.
        /// </summary>
        private void NextDragon()
        {
            // The float overload of Random.Range includes both ends, so the wait is anywhere from
            // 1 to 4 seconds.
            float rnd = UnityEngine.Random.Range(1f, 4f);

            StartCoroutine(
                Utils.SecondsMethod(rnd, () => SpawnDragon())
            );
        }
        
        private void SpawnDragon()
        {
            // The instance is created before a free slot is searched for.
            DragonObject dragon = Instantiate(_dragonPrefab).GetComponent<DragonObject>();

            int lineRnd = 1;
            int posRnd = 0;
            bool selectedFreePoint = false;
            int uniqueId = 0;
            int counter = 0;

            while (!selectedFreePoint)
            {
                lineRnd = UnityEngine.Random.Range(0, 3);

                switch (lineRnd)
                {
                    case 0:
                        lineRnd = 2;
                        posRnd = UnityEngine.Random.Range(0, _def2.Count);
                        break;
                    case 1:
                        lineRnd = 6;
                        posRnd = UnityEngine.Random.Range(0, _def6.Count);
                        break;
                    case 2:
                        lineRnd = 10;
                        posRnd = UnityEngine.Random.Range(0, _def10.Count);
                        break;
                }

                uniqueId = (posRnd * 100) + lineRnd;

                // All returns true on an empty list, so the first dragon always gets its first
                // drawn slot.
                selectedFreePoint = _dragonsOnStage.All(item => uniqueId != item.ID);

                // -->

                ++counter;
                // Once all 14 slots are taken every draw fails, and this cap is what ends the
                // loop. On the 251st draw the attempt is abandoned, even if that draw found a free
                // slot, and a new spawn is scheduled.
                if (counter > 250)
                {
                    this.NextDragon();
                    return;
                }
            }

            // Switches on the mapped line value, not on the raw draw, to pick the table that
            // posRnd indexes.
            switch (lineRnd)
            {
                case 2:
                    dragon.Initialize(lineRnd, _def2[posRnd].FromPos, _def2[posRnd].ToPos, _def2[posRnd].RotZ, uniqueId);

                    break;
                case 6:
                    dragon.Initialize(lineRnd, _def6[posRnd].FromPos, _def6[posRnd].ToPos, _def6[posRnd].RotZ, uniqueId);

                    break;
                case 10:
                    dragon.Initialize(lineRnd, _def10[posRnd].FromPos, _def10[posRnd].ToPos, _def10[posRnd]. RotZ, uniqueId);

                    break;
            }

            // Without this listener the die event would never remove the dragon, and its slot
            // would stay taken.
            dragon.AddEventListener(this.OnEventHandler);

            dragon.transform.parent = this.transform;

            _dragonsOnStage.Add(dragon);

            this.NextDragon();
        }

        /// <summary>
        /// "Dragon:Hit" is re-dispatched unchanged to whoever listens to the manager. "Dragon:Die"
        /// unsubscribes from the sender and drops it from the list so its ID can be drawn again.
        /// </summary>
        protected override void OnEventHandler(object sender, ERespond e)
        {
            switch (e.Type)
            {
                case "Dragon:Hit":

                    this.DispatchEvent(e);
                    
                    break;
                case "Dragon:Die":
                    
                    DragonObject dragon = sender as DragonObject;

                    dragon.RemoveEventListener(this.OnEventHandler);

                    _dragonsOnStage.Remove(dragon);

                    break;
            }
        }

        /// <summary>
        /// Dragons position.
        /// </summary>
        private struct DragonsPos
        {
            public float RotZ;
            public Vector3 FromPos;
            public Vector3 ToPos;

            public DragonsPos(float rotZ, Vector3 from, Vector3 to)
            {
                this.RotZ = rotZ;
                this.FromPos = from;
                this.ToPos = to;
            }
        }

        /// <summary>
        /// Fills the three tables once, when the component is constructed. Z is constant within
        /// each table (-0.7, -1.65 and -2.75), so each line sits at its own depth.
        /// </summary>
        public DragonsManager()
        {
            var defPos = new List<DragonsPos>();

            defPos.Add(new DragonsPos(0f, new Vector3(-8f, 0f, -0.7f), new Vector3(-8f, 3f, -0.7f)));
            defPos.Add(new DragonsPos(-20f, new Vector3(-6f, 0f, -0.7f), new Vector3(-5f, 2.5f, -0.7f)));
            defPos.Add(new DragonsPos(0f, new Vector3(0f, 0.5f, -0.7f), new Vector3(0f, 3f, -0.7f)));
            defPos.Add(new DragonsPos(0f, new Vector3(2.7f, 0.5f, -0.7f), new Vector3(2.7f, 3f, -0.7f)));
            defPos.Add(new DragonsPos(-20f, new Vector3(5.3f, -0.4f, -0.7f), new Vector3(6.3f, 2f, -0.7f)));
            defPos.Add(new DragonsPos(0f, new Vector3(9.3f, -2.6f, -0.7f), new Vector3(9.3f, 0.5f, -0.7f)));

            _def2 = defPos;

            // -->

            defPos = new List<DragonsPos>();

            defPos.Add(new DragonsPos(0f, new Vector3(-7f, -2.7f, -1.65f), new Vector3(-7f, 0.7f, -1.65f)));
            defPos.Add(new DragonsPos(0f, new Vector3(-1.7f, -0.7f, -1.65f), new Vector3(-1.7f, 2f, -1.65f)));
            defPos.Add(new DragonsPos(150f, new Vector3(10f, 7f, -1.65f), new Vector3(9f, 5.3f, -1.65f)));

            _def6 = defPos;

            // -->

            defPos = new List<DragonsPos>();

            defPos.Add(new DragonsPos(27f, new Vector3(-2.1f, -4f, -2.75f), new Vector3(-3.8f, -1.2f, -2.75f)));
            defPos.Add(new DragonsPos(-20, new Vector3(-1.3f, -3.7f, -2.75f), new Vector3(0, -0.8f, -2.75f)));
            defPos.Add(new DragonsPos(0, new Vector3(2.5f, -4.5f, -2.75f), new Vector3(2.5f, -1.5f, -2.75f)));
            defPos.Add(new DragonsPos(-12, new Vector3(5, -3.1f, -2.75f), new Vector3(5.4f, -1, -2.75f)));
            defPos.Add(new DragonsPos(-27, new Vector3(6, -5.1f, -2.75f), new Vector3(7.3f, -2.5f, -2.75f)));

            _def10 = defPos;
        }
    }
}
