/*
 * Holds the integer ids of five upgrade info texts, numbered consecutively from 100 to 104.
 */
namespace Tavern.Core.Localizator.Data
{
    /// <summary>
    /// Text ids in GameResources/localizator.xml for LocalizatorManager.GetString.
    /// </summary>
    public static class LocalizatorKey
    {
        public const int UPGRADE_TEXT_INFO_1 = 100;
        public const int UPGRADE_TEXT_INFO_2 = 101;
        public const int UPGRADE_TEXT_INFO_3 = 102;
        public const int UPGRADE_TEXT_INFO_4 = 103;
        public const int UPGRADE_TEXT_INFO_5 = 104;
    }
}
