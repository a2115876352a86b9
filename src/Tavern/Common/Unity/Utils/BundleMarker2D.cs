using UnityEngine;

namespace Tavern.Common.Unity.Utils
{
    /// <summary>
    /// Marks the place in a room's background art where a 2D piece (window, entrance, wall
    /// decoration) is put.
    /// </summary>
    public class BundleMarker2D : MonoBehaviour
    {
        public enum ContainerTypes
        {
            Window,
            Entrance,
            WallDecor
        }

        public ContainerTypes ContainerType;
    }
}
