/*
 * Drives a particle fountain linked to a whale button. Start turns emission off and subscribes to
 * the button, and each click runs FontainSingle, which emits for _fountainTime seconds. Fontain is
 * an endless cycle that alternates a random pause with an emission burst. OnDestroy unsubscribes
 * from the button.
 */
using System.Collections;
using Assets.Scripts.Tavern.Scenes.GameMap;
using UnityEngine;

namespace TavernGame.src.Animation
{
    class WhaleFountain : MonoBehaviour
    {
        [SerializeField] private float _fountainTime = 3.0f;
        [SerializeField] private float _delayTime = 5.0f;
        [SerializeField] private float _randomFactor = 5.0f;
        public ButtonWhale _btn;

        void Start()
        {
            GetComponent<ParticleSystem>().enableEmission = false;
            _btn.AddEventListener(OnEventHandler);
        }
        /// <summary>
        /// Each pause lasts _delayTime plus up to _randomFactor seconds, followed by a burst of
        /// _fountainTime.
        /// </summary>
        IEnumerator Fontain()
        {
            while (true)
            {
                GetComponent<ParticleSystem>().enableEmission = false;
                // Random.value lies between 0 and 1. For example, 0.4 gives 5 + 0.4 × 5 = 7 s with
                // the default values.
                yield return new WaitForSeconds(_delayTime + Random.value * _randomFactor);
                GetComponent<ParticleSystem>().enableEmission = true;
                yield return new WaitForSeconds(_fountainTime);
            }
        }
        IEnumerator FontainSingle()
        {
            GetComponent<ParticleSystem>().enableEmission = true;
            yield return new WaitForSeconds(_fountainTime);
            GetComponent<ParticleSystem>().enableEmission = false;
        }
        protected void OnEventHandler(object sender, eSavca.Observer.ERespond e)
        {
            switch (e.Type)
            {
                case "OnClick":
                    // Each click starts its own coroutine, which turns emission off again after
                    // _fountainTime.
                    StartCoroutine(FontainSingle());
                    break;
                default:
                    break;
            }
        }
        void OnDestroy()
        {
            // Unsubscribing stops the button from calling into this destroyed component.
            _btn.RemoveEventListener(OnEventHandler);
        }

    }
}
