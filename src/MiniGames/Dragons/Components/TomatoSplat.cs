using UnityEngine;

namespace MiniGames.Dragons.Components
{
    /// <summary>
    /// Splat object on the face of the dragon when it is hitted.
    /// </summary>
	class TomatoSplat : MonoBehaviour
    {
        /// <summary>
        /// Sprite overlay.
        /// </summary>
        [SerializeField]
        private SpriteRenderer _sprite;

        public void SetDepth(int depth)
        {
            // Higher sorting order draws this splat in front.
            _sprite.sortingOrder = depth;
        }

        /// <summary>
        /// Animates hiding.
        /// </summary>
        public void AnimHide()
        {
            float speed = 1f;
            // color
            iTween.ValueTo(
                this.gameObject,
                iTween.Hash(
                    "from", new Color(1f, 1f, 1f, 1f),
                    "to", new Color(1f, 1f, 1f, 0f),
                    "time", speed,
                    "easetype", iTween.EaseType.easeInCubic,
                    "onupdate", (System.Action<object>)(xxx =>
                    {
                        _sprite.color = (Color)xxx;
                    })
                )
            );

            // Destroyed right when the fade ends.
            Destroy(this.gameObject, speed);
        }
    }
}
