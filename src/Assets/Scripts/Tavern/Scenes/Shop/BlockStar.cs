/*
 * Writes a star count into the TextMesh on this object or its children, and does nothing when
 * there is none.
 */
using UnityEngine;

namespace Assets.Scripts.Tavern.Scenes.Shop {
    class BlockStar : MonoBehaviour {

        public void Initialize(int starsValue)
        {
            var tm = GetComponentInChildren<TextMesh>();

            if (tm != null)
            {
                tm.text = starsValue.ToString() ;
            }
        }
    }
}
