/*
 * Blinks by toggling a sprite's alpha: it stays transparent for a random 0.5 to 5 s, turns opaque
 * for 0.25 s, then turns transparent again. Each cycle starts the next from inside a nested
 * coroutine callback, so the loop runs until the object is gone.
 */
using Tavern.Common.Unity.Utils;

using UnityEngine;

namespace MiniGames.Dragons.Components.Dragon
{
    /// <summary>
    /// Eyes animation.
    /// </summary>
	class Eyes : MonoBehaviour
	{

        private SpriteRenderer _sprite;

        void Start()
        {
            // Must be set before CloseEyes, which writes to this renderer.
            _sprite = this.GetComponent<SpriteRenderer>();

            this.CloseEyes(false);

            this.RandomClose();
        }

        /// <summary>
        /// Takes random time and close/open eyes.
        /// </summary>
        private void RandomClose()
        {
            // Float Range, so both ends are included.
            float rnd = UnityEngine.Random.Range(0.5f, 5f);

            StartCoroutine(
                Utils.SecondsMethod(rnd, () =>
                {
                    this.CloseEyes(true);

                    StartCoroutine(
                        Utils.SecondsMethod(0.25f, () =>
                        {
                            this.CloseEyes(false);

                            // Starts a fresh coroutine chain rather than recursing on the stack,
                            // so the loop does not build up call depth.
                            this.RandomClose();
                        })
                    );
                })
            );
        }

        /// <summary>
        /// Peforms close/open eyes.
        /// </summary>
        /// <param name="val"></param>
        private void CloseEyes(bool val = true)
        {
            // A true value makes the sprite fully opaque, and false makes it fully transparent;
            // only alpha changes.
            if (val)
                _sprite.color = new Color(1f, 1f, 1f, 1f);
            else
                _sprite.color = new Color(1f, 1f, 1f, 0f);
        }

    }
}
