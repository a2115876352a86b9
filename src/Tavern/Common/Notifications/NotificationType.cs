/*
 * Enumerates the notification windows and info screens the game can open, followed by alias names
 * that reuse the values of earlier members. Because aliases add no new values, several names can
 * stand for one window.
 */
namespace Tavern.Common.Notifications
{
    /// <summary>
    /// Types for notification 
    /// </summary>
    public enum NotificationType
    {
        /// <summary>
        /// Members take implicit values from 0 in declared order, so LevelVegetablesCost is 0 and
        /// ProfileWindow is 6. Inserting a member shifts every value after it.
        /// </summary>
        LevelVegetablesCost,
        LevelEnd,
        OnCollectionPiece,
        MGCost,
        MGEnd,
        MGEndVegetables,
        
        
        ProfileWindow,
        ProfileCreateWindow,
        ProfileDeleteWindow,
        InDevelopingWindow,
        MenuLinks,
        ExitWindow,
        OptionsWindow,
        AlertWindow,
        LevelReqCollections,
		ShowAllCollections,
        TutorialInitWindow,
        TutorialStandardWindow,
        TutorialNonStandardWindow,
     
        InfoPeasant,
        InfoKid,
        InfoElite,
        InfoKnight,
        InfoBoss1,
        InfoBoss2,
        InfoBoss3,
        InfoBench,
        InfoMusician,
        InfoCollection,
        InfoRoyalParty,

        InfoHelpLevels,
        InfoHelpMap,
        InfoHelpShop,
        InfoHelpMinigames,
        MGCostStars,        
        Wardrobe,
        BonusContent,
        CarnivalEnd,
        InfoChest,
        InfoMess,

        // The names callers give some of the windows above.
        Notification_SelectProfile = ProfileWindow,
        /// <summary>
        /// An alias compares equal to its target, so a switch cannot have case labels for both, and
        /// converting the value to a string may give either name.
        /// </summary>
        ProfileManager_Window = ProfileWindow,
        Notification_CreateProfile = ProfileCreateWindow,
        ProfileCreator_Window = ProfileCreateWindow,
        ProfileDestroyer_Window = ProfileDeleteWindow,
        NotificationNotReady = InDevelopingWindow,
        NotificationNotPermittedInTrial = AlertWindow,
        /// <summary>
        /// Five names share AlertWindow, so a test for any one of them matches all five.
        /// </summary>
        YesMessage = AlertWindow,
        NewType = AlertWindow,
        BlockGameForStory = AlertWindow,
        UnknownProblem = AlertWindow,
        Pause = MenuLinks,
        Instruction = InfoHelpMinigames,
        WardrobeInfo = Wardrobe,
        SaveWindow = ExitWindow,
    }
}
