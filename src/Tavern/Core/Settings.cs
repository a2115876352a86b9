using UnityEngine;

namespace Tavern.Core
{
    /// <summary>
    /// Global configuration. AppDataPath is set by Main.Awake; with isInternal false, data paths
    /// are prefixed with it.
    /// </summary>
    public static class Settings
    {
        public static string AppDataPath = string.Empty;
        public static bool isInternal = false;

        public static Color ColorReadyToIteractWithGarcon = new Color(0f, 1f, 0f, 1f);
        public static Color ColorNotReadyToIteractWithGarcon = new Color(1f, 0f, 0f, 1f);
        public static Color ColorReadyToIteractWithGarconTransparent = new Color(0f, 1f, 0f, 0.5f);
        public static Color ColorNotReadyToIteractWithGarconTransparent = new Color(1f, 0f, 0f, 0.5f);
        public static Color WaitingZoneObjectsColor = new Color(1f, 1f, 0f, 1f);
    }
}
