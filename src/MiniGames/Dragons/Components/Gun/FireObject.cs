using Tavern.Collections;
using Tavern.Common.Links;
using Tavern.Common.Unity.Utils;

using UnityEngine;

namespace MiniGames.Dragons.Components.Gun
{
    /// <summary>
    /// Fire object is animate the fire comming out of the muzzle of gun.
    /// </summary>
	class FireObject : MonoBehaviour
	{
        /// <summary>
        /// Gun component.
        /// </summary>
        [SerializeField]
        private GunObject _gun;

        /// <summary>
        /// Fire component.
        /// </summary>
        [SerializeField]
        private GameObject _sparks;

        private Animation _anim;

        private GameObject _soundBurning;

        /// <summary>
        /// The burning sound starts at once and stops after the first shot ends its animation.
        /// </summary>
        void Start()
        {
            _sparks.SetActive(false);

            _anim = this.GetComponent<Animation>();
            // Listens for the gun's launch event to start the fire animation.
            _gun.AddEventListener(OnEventHandler);

            if (_soundBurning == null)
            {
                _soundBurning = Links.Instance.Main.PlaySpecialMgSound(MiniGamesSoundCollection.DragonsGunBurning);
            }
        }

        /// <summary>
        /// Animation event callback.
        /// Animation must notify a firing bullet that comes from the muzzle of the gun via event system, and fires.
        /// </summary>
        private void EndAnimation()
        {
            this.RemoveSound();
            
            _sparks.SetActive(false);
            _gun.Fire();
        }

        private void OnEventHandler(object sender, eSavca.Observer.ERespond e)
        {
            switch (e.Type)
            {
                case "Gun:FireLaunch":

                    _sparks.SetActive(true);

                    _anim.Play("Fire");

                    break;
            }
        }

        private void RemoveSound()
        {
            if(_soundBurning != null)
            {
                Destroy(_soundBurning);
                _soundBurning = null;
            }
        }

        void OnDestroy()
        {
            this.RemoveSound();

            // Unsubscribes so the gun does not keep a handler for a destroyed object.
            _gun.RemoveEventListener(OnEventHandler);
        }
    }
}
