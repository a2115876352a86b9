/*
 * Makes its GameObject pulse in a loop: it shrinks to 0.85 scale, grows back to 1, and repeats.
 * Each leg takes half a second, and the legs are chained through iTween oncomplete callbacks.
 */
using UnityEngine;

namespace Tavern.Core.HighlightingSystem.Cursors.Utilities
{
    public class ShakeWish : MonoBehaviour
    {
        private bool _flag;
        private UnityEngine.Vector3 _finalScasle = new Vector3(0.85f, 0.85f,0.85f);
        private float time = 0.5f;

        public void Shake(bool value)
        {
            _flag = value;
            ScaleDown();
        }

        void ScaleDown()
        {
            // _flag is checked only here. Shake(false) lets the running leg and any grow-back
            // finish, then stops at full scale.
            if (_flag)
            {
                iTween.ScaleTo(this.gameObject,
                          iTween.Hash("scale", _finalScasle, "time", time, "easetype",
                              iTween.EaseType.linear, "oncomplete", "ScaleUp"));
            }
        }

        void ScaleUp()
        {
            iTween.ScaleTo(this.gameObject,
                      iTween.Hash("scale", UnityEngine.Vector3.one, "time", time, "easetype",
                          iTween.EaseType.linear, "oncomplete", "ScaleDown"));
        }
    }
}
