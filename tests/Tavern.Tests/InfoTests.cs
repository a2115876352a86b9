using Tavern.Common.Notifications;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using Tavern.Core.Profiler;
using TavernGame.Notifications.NotificationTypes.Info;
using UnityEngine;
using Xunit;

namespace Tavern.Tests
{
    public class InfoTests
    {
        [Fact]
        public void TheRogueInTheRoomFromTheStartShowsHisTipAndItsOkSavesIt()
        {
            // Boss1.xml: the rogue enters at time 0, so the builder raises the tip for the room's
            // one-second tips instead of showing it when he comes in later.
            Room.Enter("Boss1.xml", profile =>
            {
                profile.InfoBoss1 = false;
                Ui.Prefab<InfoBoss1>(NotificationType.InfoBoss1);
            });
            Room.RunSeconds(2);

            var tip = Assert.IsType<InfoBoss1>(Ui.Head);
            Assert.Equal(0f, Time.timeScale);
            Ui.Click(Game.Get<ThreeStates_Button>(tip, "_btnOk"));

            Assert.True(ProfileManager.Instance.CurrentProfile.InfoBoss1);
            Assert.Equal(1f, Time.timeScale);
            Assert.Null(Ui.Head);
        }
    }
}
