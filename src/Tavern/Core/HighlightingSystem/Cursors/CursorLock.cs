namespace Tavern.Core.HighlightingSystem.Cursors
{
    /// <summary>
    /// CursorData.Lock values: the cursor is locked while a level loads and unlocked after.
    /// </summary>
    public static class CursorLock
    {
        public const int LVL_LOADING_ACTIV = 1;
        public const int LVL_LOADING_DEACTIVATION = 2;
    }
}
