/*
 * Runs game startup once, then checks that room-type data, localized strings and game config are
 * loaded and that the main menu scene is active.
 */
using Tavern.Core.Localizator;
using Tavern.Core.Profiler;
using Tavern.Core.Resources;
using UnityEngine;
using Xunit;

namespace Tavern.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheInitSceneLoadsTheDataAndFadesToTheMainMenu()
        {
            Game.Start(300);

            // Assert.Equal compares sequences in order, so the keys must be exactly 0, 1, 2.
            Assert.Equal(new[] { 0, 1, 2 }, GlobalParameters.Instance.RoomTypeContent.Keys);
            Assert.NotEqual("error", LocalizatorManager.Instance.GetString(32));
            Assert.NotNull(ProfileManager.Instance.GameConfig);
            Assert.Equal("MainMenu", Application.loadedLevelName);
        }
    }
}
