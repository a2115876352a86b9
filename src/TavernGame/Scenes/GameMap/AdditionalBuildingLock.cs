/*
 * A lock overlay on an additional building. Initialize records the building type and, when the
 * unlock should play now, schedules Unlock after 1.5 seconds. Unlock spawns the unlock effect,
 * plays the opening sound for that type and removes the lock.
 */
using Tavern.Collections;
using UnityEngine;

namespace TavernGame.Scenes.GameMap
{
    internal class AdditionalBuildingLock : MonoBehaviour
    {
        [SerializeField]
        private GameObject _prefabFXunlock;
        /// <summary>
        /// Тип мини-игры для проигрывания мелодии
        /// </summary>
        private int _type;

        internal void Initialize(bool unlockNow, int buildingType = 0)
        {
            _type = buildingType;
            if (unlockNow)
            {
                // Invoke finds the method by its name string, so renaming Unlock stops the delayed
                // call without a compile error.
                Invoke("Unlock", 1.5f);
            }
        }

        private void Unlock()
        {
            var newFX = Instantiate(_prefabFXunlock);
            newFX.transform.parent = transform.parent;
            // The effect is parented to the lock's parent at local zero, so it appears at the
            // parent's origin rather than at the lock's own offset.
            newFX.transform.localPosition = Vector3.zero;

            // Types outside 1 to 5, including the default 0, play no sound but still spawn the
            // effect and remove the lock.
            switch (_type)
            {
                case 1: //farm
                    Main.SoundManager.PlaySound(MapSoundsCollection.MgFarmOpen, false, false, false);
                    break;
                case 2: //klondike
                    Main.SoundManager.PlaySound(MapSoundsCollection.MgKlondikeOpen, false, false, false);
                    break;
                case 3: //carnival
                    Main.SoundManager.PlaySound(MapSoundsCollection.MgCarnavalOpen, false, false, false);
                    break;
                case 4: //paddock
                    Main.SoundManager.PlaySound(MapSoundsCollection.MgPaddockOpen, false, false, false);
                    break;
                case 5: //dragons
                    Main.SoundManager.PlaySound(MapSoundsCollection.MgDragonsOpen, false, false, false);
                    break;                
            }
            
            Destroy(gameObject);
        }
    }
}
