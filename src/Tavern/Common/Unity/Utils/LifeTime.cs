using UnityEngine;

namespace Tavern.Common.Unity.Utils
{
    /// <summary>
    /// Destroys its object after the given seconds; with no time it lives until removed.
    /// </summary>
    public class LifeTime : MonoBehaviour
    {
        public void Initialize()
        {
        }

        public void Initialize(float seconds)
        {
            Destroy(gameObject, seconds);
        }
    }
}
