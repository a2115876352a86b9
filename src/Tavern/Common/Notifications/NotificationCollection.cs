/*
 * Maps each NotificationType to a slash-separated path string for that notification. The table is
 * built when the class is first used and is read by enum key. Nothing here loads anything; callers
 * resolve the path elsewhere. Related notifications share folders, such as Info, InfoHelp,
 * Profiler, Tutorial, EndLevel, LevelEnterCost and Collections, so their paths nest to different
 * depths.
 */
using System.Collections.Generic;

namespace Tavern.Common.Notifications
{
    public static class NotificationCollection
    {
        /// <summary>
        /// Paths carry no file extension, and some repeat the last folder name in the file name, as
        /// in Notifications/Tutorial/TutorialInit. The field is public, static and not readonly, so
        /// entries can be replaced or the whole table swapped at run time. A duplicate key makes
        /// Add throw during type initialization, which breaks every later use of the class. A key
        /// with no entry throws KeyNotFoundException through the indexer, while TryGetValue returns
        /// false. The comma after the last entry is accepted by the collection initializer.
        /// </summary>
        public static Dictionary<NotificationType, string> NotificationsDic = new Dictionary<NotificationType, string>
        {
            {NotificationType.LevelVegetablesCost, "Notifications/LevelEnterCost/LevelCost"},
            {NotificationType.LevelEnd, "Notifications/EndLevel/LevelEnd"},
            {NotificationType.MGCost, "Notifications/MGCost"},
            {NotificationType.MGEnd, "Notifications/MGEndGoldReward"},
            {NotificationType.MGEndVegetables, "Notifications/MGEndVegReward"},
            {NotificationType.ProfileWindow, "Notifications/Profiler/ProfilerWindow"},
            {NotificationType.ProfileCreateWindow, "Notifications/Profiler/CreatePlayerWindow"},
            {NotificationType.ProfileDeleteWindow, "Notifications/Profiler/DeletePlayerWindow"},
            {NotificationType.MenuLinks, "Notifications/MenuLinks"},
            {NotificationType.ExitWindow, "Notifications/ExitWindow"},
            {NotificationType.OptionsWindow, "Notifications/Options/OptionsWindow"},
            {NotificationType.AlertWindow, "Notifications/AlertWindow"},
            {NotificationType.LevelReqCollections, "Notifications/LevelEnterCost/LevelReqCollections"},
            {NotificationType.TutorialInitWindow, "Notifications/Tutorial/TutorialInit"},
            {NotificationType.TutorialStandardWindow, "Notifications/Tutorial/TutorialStandard"},
            {NotificationType.TutorialNonStandardWindow, "Notifications/Tutorial/TutorialNonStandard"},
            {NotificationType.InfoPeasant,"Notifications/Info/InfoPeasant"},
            {NotificationType.InfoKid,"Notifications/Info/InfoKid"},
            {NotificationType.InfoKnight,"Notifications/Info/InfoKnight"},
            {NotificationType.InfoElite,"Notifications/Info/InfoElite"},
            {NotificationType.InfoBoss1,"Notifications/Info/InfoBoss1"},
            {NotificationType.InfoBoss2,"Notifications/Info/InfoBoss2"},
            {NotificationType.InfoBoss3,"Notifications/Info/InfoBoss3"},
            {NotificationType.InfoBench,"Notifications/Info/InfoBench"},
            {NotificationType.InfoMusician,"Notifications/Info/InfoMusician"},
            {NotificationType.InfoRoyalParty,"Notifications/Info/InfoRoyalParty"},
            {NotificationType.InfoHelpLevels,"Notifications/InfoHelp/Levels/InfoHelpLevels"},
            {NotificationType.InfoHelpMap,"Notifications/InfoHelp/Map/InfoHelpMap"},
            {NotificationType.InfoHelpShop,"Notifications/InfoHelp/Shop/InfoHelpShop"},
            {NotificationType.InfoHelpMinigames,"Notifications/InfoHelp/MiniGames/InfoHelpMgs"},
            {NotificationType.MGCostStars,"Notifications/MGCostStars"},
            {NotificationType.Wardrobe,"Notifications/Wardrobe"},
            {NotificationType.BonusContent,"Notifications/BonusContent/BonusContent"},
            {NotificationType.CarnivalEnd,"Notifications/EndLevel/EndCarnival"},
            {NotificationType.InfoChest,"Notifications/Info/InfoChest"},
            {NotificationType.InfoMess,"Notifications/Info/InfoMess"},
            {NotificationType.OnCollectionPiece,"Notifications/Collections/GettingCollectionItem"},
            {NotificationType.InDevelopingWindow,"Notifications/InDeveloping"},
            {NotificationType.ShowAllCollections,"Notifications/Collections/AllCollections"},
            {NotificationType.InfoCollection,"Notifications/Info/InfoCollection"},
        };
    }
}
