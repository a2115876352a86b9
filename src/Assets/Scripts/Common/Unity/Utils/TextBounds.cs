/*
 * Shrinks the object's local scale in Start so that its renderer's world bounds fit within the
 * configured width and height. Width is fitted first, then height. With _keepAspect on, both axes
 * scale together, and the width fit is carried into the height check. With it off, each axis
 * scales on its own. Recalculate reruns the fit from the current scale, and ResetAndRecalculate
 * first returns to unit scale.
 */
using UnityEngine;

namespace Assets.Scripts.Common.Unity.Utils {
    internal class TextBounds : MonoBehaviour {
        [SerializeField] private Vector2 _bounds;
        [SerializeField] private bool _keepAspect = true;
        
        void Start() {
            Bounds curBounds = TextMeshArea();

            // Only shrinking happens; bounds smaller than the limit leave the scale untouched.
            // Example: bounds width 4 against a limit of 2 gives change 0.5.
            if (curBounds.size.x > _bounds.x) {
                float change = _bounds.x / curBounds.size.x;
                transform.localScale = new Vector3(transform.localScale.x * change, transform.localScale.y * (_keepAspect ? change : 1), transform.localScale.z);
                
                if (_keepAspect) {
                    // The renderer bounds are not read again, so the height check needs this
                    // scaled copy to see the effect of the width fit.
                    curBounds.size = curBounds.size*change;
                }

            }

            if (curBounds.size.y > _bounds.y) {
                float change = _bounds.y / curBounds.size.y;

                transform.localScale = new Vector3(transform.localScale.x * (_keepAspect ? change : 1), transform.localScale.y * change, transform.localScale.z);
            }
        }

        public void Recalculate() {
            Start();
        }

        public void ResetAndRecalculate() {
            transform.localScale = Vector3.one;
            Recalculate();
        }

        Bounds TextMeshArea() {
            Bounds result = new Bounds();
            // Renderer bounds are world-axis-aligned, so a rotated object would report an inflated
            // box. The rotation is cleared for the measurement and the local rotation is restored
            // afterwards.
            if (!transform.rotation.Equals(Quaternion.identity)) {
                Quaternion currentLocalRotation = transform.localRotation;
                transform.rotation = Quaternion.identity;
                result = GetComponent<Renderer>().bounds;
                transform.localRotation = currentLocalRotation;
            } else {
                result = GetComponent<Renderer>().bounds;
            }
            return result;
        }
    }
}
