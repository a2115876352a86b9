/*
 * Shows how many stars unlock a map element. When asked to unlock now, it plays the opening sound
 * and uses iTween to count the number down to zero over one second. It then spawns the unlock
 * effect and removes itself.
 */
using System;
using System.Globalization;
using Tavern.Collections;
using Tavern.Core.Resources;
using UnityEngine;

namespace TavernGame.Scenes.GameMap
{
    internal class BlockingStars : MonoBehaviour
    {
        [SerializeField]
        private TextMesh _textMesh;
        [SerializeField]
        private SpriteRenderer _star;
        [SerializeField]
        private SpriteRenderer _lock;
        [SerializeField]
        private GameObject _prefabFXunlock;

        private void Start()
        {
            _textMesh.GetComponent<Renderer>().sortingLayerName = "MapElements";
            _textMesh.GetComponent<Renderer>().sortingOrder = 4;
        }

        internal void Initialize(int starsToUnlock, bool unlockNow = false)
        {
            // The count is written first in either case, so the countdown starts from the full
            // number.
            _textMesh.text = starsToUnlock.ToString(CultureInfo.InvariantCulture);
            if (unlockNow)
            {
                Main.SoundManager.PlaySound(MapSoundsCollection.BuildingOpen, false, false, false);
                iTween.ValueTo(gameObject, iTween.Hash(
                    "from", starsToUnlock,
                    "to", 0,
                    "time", 1f,
                    "onupdate", new Action<object>((xxx) => {
                        // Floor keeps the shown value whole while the tween passes through
                        // fractions; for example, 12 stars read about 6 near the middle of the
                        // second.
                        _textMesh.text =     Mathf.Floor((float)xxx).ToString(CultureInfo.InvariantCulture);
                    }),
                    "oncomplete", new Action<object>((xxx) => {
                        var newFX = Instantiate(_prefabFXunlock);
                        newFX.transform.parent = transform.parent;
                        // The effect goes to the parent's origin, and the star object is destroyed
                        // only once the countdown completes.
                        newFX.transform.localPosition = Vector3.zero;
                        Destroy(gameObject);
                    })
                    ));
            }
        }
    }
}
