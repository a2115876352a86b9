/*
 * Enumerates the events sent through the game stream, from input and cursor changes to graph
 * scans, announcements and mini-game item creation.
 */
namespace Tavern.Common.EventSystem.Streams {

	public enum GameStreamEvent {
		OnScreenResize,
		OnTouch,
		OnRelease,
		SetCursor,
		OnPopup,
		ShowNotificationWindow,
		LevelLoadingUnwrapDone,
		Notification_CreateProfileDone,
		ConcaveColliderComputeHulls,
		APathScan,
		InitializeCustomersBuilder,
		InitializeCarnivalCustomersBuilder,
		InitializeStarsRewardWatcher,
		KillStarsRewardWatcher,
		Announcement_Boss1Enter,
		Announcement_Boss3Enter,
		Announcement_newCustomerEnter,
		Announcement_CustomerLeaveRoom,
		PauseRayCast,
		ResumeRayCase,
		PartialResumeRayCast,
		DragAndDropActivate,
		DragAndDropDeactivate,
		HighlightSecondaryObjects,
		BasketCandies_Create,
		BasketCandies_Remove,
		Snacks_Create,
		Snacks_Remove,
		GreatNoise,
		Cheats_WinLevel,
		MusicianPlaying,
		PrinceImpressionIncreaseBy,
		ShowInfoHelp,
		MusicianStopPlaying,
		Announcement_Boss1Create,
		BossLevelInform,
		ThiefBossBorn,
		APathSimpleScan,

		// The names some callers give the events above.
		CursorStateChanged = SetCursor,
		/// <summary>
		/// An alias shares its target's value, so SwitchCursor equals SetCursor (3) and
		/// LevelBuilded equals InitializeStarsRewardWatcher (12); they compare equal, and ToString
		/// may give either name.
		/// </summary>
		SwitchCursor = SetCursor,
		LevelBuilded = InitializeStarsRewardWatcher,
		AFriendInTrouble = KillStarsRewardWatcher,
	}
}
