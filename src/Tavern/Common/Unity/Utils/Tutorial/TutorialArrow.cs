/*
 * Moves the object back and forth between two local positions indefinitely with iTween. Start
 * snaps it to _from and calls In, which eases toward _to. Each tween's oncomplete starts the
 * opposite tween, so In and Out alternate with no end condition. Because ignoretimescale is set,
 * the motion continues even when Time.timeScale is zero.
 */
using UnityEngine;

namespace Tavern.Common.Unity.Utils.Tutorial
{
    internal class TutorialArrow : MonoBehaviour
    {
        [SerializeField]
        private Vector3 _from;
        [SerializeField]
        private Vector3 _to;
        [SerializeField]
        private float _timeIn;
        [SerializeField]
        private float _timeOut;

        private void Start()
        {
            transform.localPosition = _from;
            In();
        }

        private void In()
        {
            iTween.MoveTo(gameObject, iTween.Hash(
                "position", _to,
                "time", _timeIn,
                "islocal", true,
                "ignoretimescale", true,
                "easetype", iTween.EaseType.easeOutSine,
                "oncomplete", (System.Action<object>) (xxx => { Out(); })
                ));
        }

        private void Out()
        {
            iTween.MoveTo(gameObject, iTween.Hash(
                "position", _from,
                "time", _timeOut,
                "islocal", true,
                "ignoretimescale", true,
                "easetype", iTween.EaseType.easeInSine,
                "oncomplete", (System.Action<object>) (xxx => { In(); })
                ));
        }
    }
}
