using UnityEngine;

namespace Tavern.Common.Unity.Utils
{
    /// <summary>
    /// Destroys its object after the given seconds; with no time it lives until the next scene
    /// loads.
    /// </summary>
    public class LifeTime : MonoBehaviour
    {
        private bool _untilSceneLoad;

        public void Initialize()
        {
            _untilSceneLoad = true;
        }

        public void Initialize(float seconds)
        {
            Destroy(gameObject, seconds);
        }

        private void OnLevelWasLoaded(int levelCount)
        {
            if (_untilSceneLoad) Destroy(gameObject);
        }
    }
}
