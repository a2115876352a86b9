/*
 * Bounces the marker forever in local space. StartJump rises to y 0.3 over half a second, FallBack
 * drops to 0 with a bounce ease, and each tween's completion starts the other.
 */
using Tavern.Collections;
using UnityEngine;
using Tavern.Common.Unity.Utils;
using eSavca.Observer;
using Tavern.Core.Localizator;
using TavernGame.Notifications;
using TavernGame.Scenes;

namespace TavernGame.Scenes.GameMap
{
    class CurrentLevelMarker : MonoBehaviour
    {
        private void Start()
        {
            StartJump();
        }

        /// <summary>
        /// Public, so a caller may restart the cycle; the loop itself needs no further calls.
        /// </summary>
        public void StartJump()
        {
            iTween.MoveTo(this.gameObject, iTween.Hash("y", 0.3f, "time", 0.5f, "easetype", iTween.EaseType.easeOutSine, "islocal", true, "oncomplete", new System.Action<System.Object>((xxx) =>
            {
                FallBack();
            })));
        }

        private void FallBack()
        {
            iTween.MoveTo(this.gameObject, iTween.Hash("y", 0f, "time", 0.5f, "easetype", iTween.EaseType.easeOutBounce, "islocal", true, "oncomplete", new System.Action<System.Object>((xxx) =>
            {
                StartJump();
            })));
        }
    }
}
