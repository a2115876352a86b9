/*
 * Shows each sprite in splashes in turn by replaying this object's Animation clip once per sprite,
 * then shows the cursor again and loads the main menu. Start hides the cursor, makes the sprite
 * fully transparent and starts a coroutine. The coroutine waits half a second, then for each
 * sprite plays the clip and polls until it stops.
 */
using System.Collections;
using TavernGame;
using UnityEngine;

namespace Assets.Scripts.Tavern
{
    class SplashManager : MonoBehaviour
    {

        public Sprite[] splashes;
        private Animation anim;
        private SpriteRenderer _spriteRenderer;

        private void Start()
        {
            Cursor.visible = false;
            anim = GetComponent<Animation>();
            _spriteRenderer = GetComponent<SpriteRenderer>();
            _spriteRenderer.color = new Color(1f, 1f, 1f, 0f);
            StartCoroutine(StartAnim());
        }

        private IEnumerator StartAnim()
        {
            yield return new WaitForSeconds(.5f);
            foreach (Sprite splash in splashes)
            {
                _spriteRenderer.sprite = splash;
                anim.Play();
                yield return WaitForAnimation(anim);
            }
            Cursor.visible = true;
            Main.ScenesManager.LoadScene("MainMenu", true);
        }

        /// <summary>
        /// Yields one frame before the first isPlaying check, so a clip started just before the
        /// call is never skipped.
        /// </summary>
        private IEnumerator WaitForAnimation(Animation animation)
        {
            do
            {
                yield return null;
            } while (animation.isPlaying);
        }

    }
}
