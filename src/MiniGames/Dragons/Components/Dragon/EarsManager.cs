/*
 * Swings two ear objects back and forth with looping iTween rotations while one looped sound
 * object plays. Flit starts the sound only if none is held, then starts both tweens. StopFlitting
 * halts the tweens and destroys the sound, and OnDestroy also destroys it.
 */
using Tavern.Collections;
using Tavern.Common.Links;
using Tavern.Common.Unity.Utils;
using UnityEngine;

namespace MiniGames.Dragons.Components.Dragon
{
    /// <summary>
    /// Ears manager.
    /// Animates two ears.
    /// </summary>
	class EarsManager : MonoBehaviour
    {
        /// <summary>
        /// Left ear hierarhical component.
        /// </summary>
        [SerializeField]
        private GameObject _leftEar;
        
        /// <summary>
        /// Right ear hierarhical component.
        /// </summary>
        [SerializeField]
        private GameObject _rightEar;

        /// <summary>
        /// Null means no sound is playing; the check in Flit keeps repeated calls from stacking
        /// sounds.
        /// </summary>
        private GameObject _soundFlit;

        /// <summary>
        /// Animates both ears.
        /// </summary>
        public void Flit()
        {
            float speed = 0.25f;

            // -->
            if (_soundFlit == null)
            {
                _soundFlit = Links.Instance.Main.PlaySpecialMgSound(MiniGamesSoundCollection.DragonsEarsMove);
            }

            // Both ears tween in local space to Z angles of 40 and -40 over 0.25 s and ping-pong
            // back, so they flap as mirror images until they are stopped.
            iTween.RotateTo(_leftEar, iTween.Hash("z", 40, "time", speed, "easetype", iTween.EaseType.easeInOutCubic, "looptype", iTween.LoopType.pingPong, "islocal", true));
            iTween.RotateTo(_rightEar, iTween.Hash("z", -40, "time", speed, "easetype", iTween.EaseType.easeInOutCubic, "looptype", iTween.LoopType.pingPong, "islocal", true));
        }

        /// <summary>
        /// Stops animates both ears.
        /// </summary>
        public void StopFlitting()
        {
            iTween.Stop(_leftEar);
            iTween.Stop(_rightEar);

            // -->
            RemoveSound();
        }

        void OnDestroy()
        {
            RemoveSound();
        }

        /// <summary>
        /// Resetting the field to null lets the next Flit create a fresh sound.
        /// </summary>
        private void RemoveSound()
        {
            if (_soundFlit != null)
            {
                Destroy(_soundFlit);
                _soundFlit = null;
            }
        }
    }
}
