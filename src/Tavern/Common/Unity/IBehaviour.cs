/*
 * Declares Update, OnGUI and OnLevelWasLoaded, named after Unity's MonoBehaviour messages.
 */
using UnityEngine;

namespace Tavern.Common.Unity
{
    public interface IBehaviour
    {
        void Update();

        void OnGUI();

        void OnLevelWasLoaded(int levelCount);
    }
}
