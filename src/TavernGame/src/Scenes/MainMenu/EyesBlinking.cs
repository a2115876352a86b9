/*
 * Animates a blink at random intervals by switching SpriteRenderer frames on and off. Update
 * counts down a timer of _idleTimer plus a random share of _randomFactor, and when it runs out it
 * resets the timer and starts the Blink coroutine. With several frames, the coroutine steps
 * forward through them, holds, and steps back to frame 0. In single-frame mode it toggles frame 0,
 * and _reverse decides whether the resting state is shown or hidden.
 */
using UnityEngine;
using System.Collections;

namespace TavernGame.src.Scenes.MainMenu
{
    
    //для динамики глаз кипятка

	internal class EyesBlinking : MonoBehaviour
	{
        [SerializeField]
        private SpriteRenderer[] frames;
        [SerializeField]
        private float _blinkTime;
        [SerializeField]
        private float _idleTimer;
        [SerializeField]
        private float _randomFactor;
        [SerializeField]
        private bool _singleFrame;
        [SerializeField]
        private bool _reverse;

        private float _timer;

        private void Start()
        {
            // Random.value lies in [0, 1], so _idleTimer 3 and _randomFactor 2 give a wait of 3 to
            // 5 seconds.
            _timer = _idleTimer + Random.value * _randomFactor;
            if (!_singleFrame)
            {
                // Only frame 0 stays visible at rest; the loop starts at index 1.
                for (int i = 1; i < frames.Length; i++)
                    frames[i].enabled = false;
            }
            else
                frames[0].enabled = _reverse;
        }

        private void Update()
        {
            if (_timer > 0)
                _timer -= Time.deltaTime;
            else
            {
                _timer = _idleTimer + Random.value * _randomFactor;
                StartCoroutine(Blink(_blinkTime));
            }
        }

        private IEnumerator Blink(float time)
        {
            // A multi-frame blink lasts twice the given time: with 0.4 s and 4 frames, frameTime
            // is 0.1 and the blink takes 0.3 forward, 0.2 held and 0.3 back, 0.8 s in total.
            float frameTime = time / frames.Length;

            if (!_singleFrame)
            {
                for (int i = 1; i < frames.Length; i++)
                {
                    yield return new WaitForSeconds(frameTime);
                    frames[i - 1].enabled = false;
                    frames[i].enabled = true;
                }
                yield return new WaitForSeconds(frameTime * 2);
                // Walks back from the second-to-last frame down to frame 0, leaving frame 0
                // visible again.
                for (int i = frames.Length - 2; i >= 0; i--)
                {
                    yield return new WaitForSeconds(frameTime);
                    frames[i + 1].enabled = false;
                    frames[i].enabled = true;
                }
            }
            else
            {
                // Frame 0 is flipped from its resting state for two frame times, then restored.
                frames[0].enabled = !_reverse;
                yield return new WaitForSeconds(frameTime * 2);
                frames[0].enabled = _reverse;
            }
        }
	}
}
