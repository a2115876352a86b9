using System.Linq;
using Tavern.Core.Localizator;
using Tavern.Core.Profiler;
using TavernGame;
using UnityEngine;
using Xunit;

namespace Tavern.Tests
{
    public class AchTests
    {
        [Fact]
        public void AFlagAchievementWaitsForItsRuleAndACountedOneShowsNextAtTheValueTheAwardsScreenOpensIt()
        {
            Ui.Start();
            var profile = ProfileManager.Instance.CurrentProfile;
            var icons = Game.Get<Transform>(Main.AchManager, "_achContainer");
            string Title() => Game.Get<TextMesh>(Main.AchManager, "_achTitle").text;

            // The carnival flag holds only once every carnival level has three hearts.
            profile.Ach15_Carnival = true;
            Player.Run(60);
            Assert.Equal(0, icons.childCount);
            foreach (var level in profile.CarnavalLevelHearts.Keys.ToList()) profile.CarnavalLevelHearts[level] = 3;
            profile.Ach15_Carnival = true;
            Player.Run(60);
            Assert.Equal((1, LocalizatorManager.Instance.GetString(56)), (icons.childCount, Title()));

            // Levels without a lost guest: the awards screen opens this one at 5, the banner comes at the same count,
            // queued behind the one on screen.
            profile.Ach11_LevelsNoClientLose = 4;
            profile.Ach11_LevelsNoClientLose = 5;
            Player.Run(60 * 6);
            Assert.Equal((1, LocalizatorManager.Instance.GetString(52)), (icons.childCount, Title()));
        }
    }
}
