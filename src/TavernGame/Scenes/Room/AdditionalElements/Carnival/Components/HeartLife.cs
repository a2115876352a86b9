/*
 * One life icon. It starts showing only the filled sprite, and Broke swaps to the empty sprite,
 * spawns the blow effect on the heart and plays the lose-life sound.
 */
using Tavern.Collections;
using UnityEngine;

namespace TavernGame.Scenes.Room.AdditionalElements.Carnival.Components
{

    class HeartLife : MonoBehaviour
    {

        [SerializeField]
        private SpriteRenderer _filled;
        [SerializeField]
        private SpriteRenderer _empty;

        [SerializeField]
        private GameObject _blowFx;

        
        private void Start()
        {
            _empty.enabled = false;
        }

        public void Broke()
        {
            var blowObj = Instantiate(_blowFx);
            blowObj.transform.parent = transform;
            // The chained assignment sets both local position and local rotation to zero.
            blowObj.transform.localPosition = blowObj.transform.localEulerAngles = Vector3.zero;
            
            _empty.enabled = true;
            _filled.enabled = false;

            Main.SoundManager.PlaySound(MiniGamesSoundCollection.CarnivalLoseLife);
        }

    }
}
