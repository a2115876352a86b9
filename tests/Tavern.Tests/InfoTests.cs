/*
 * Checks that info and help windows pause the game and restore it. The first boss room's tip is
 * raised in the opening seconds for a profile that has not seen it; its OK sets the profile flag,
 * returns the time scale to 1 and empties the window stack. The map help is reached from the pause
 * menu's help button. Its pages are built by Page from a prefab holding one text mesh, and they
 * are turned with the right arrow while a counter tracks the position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using eSavca.Observer;
using Tavern.Common.Notifications;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using Tavern.Core.Profiler;
using TavernGame;
using TavernGame.Notifications.NotificationTypes;
using TavernGame.Notifications.NotificationTypes.Info;
using TavernGame.Notifications.NotificationTypes.InfoHelp;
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
                // Inside the room's setup callback the flag is cleared so the tip counts as
                // unseen, and the tip's prefab is registered for its notification type.
                profile.InfoBoss1 = false;
                Ui.Prefab<InfoBoss1>(NotificationType.InfoBoss1);
            });
            Room.RunSeconds(2);

            // The tip must be the top window and must hold the time scale at 0 until OK is
            // pressed.
            var tip = Assert.IsType<InfoBoss1>(Ui.Head);
            Assert.Equal(0f, Time.timeScale);
            Ui.Click(Game.Get<ThreeStates_Button>(tip, "_btnOk"));

            Assert.True(ProfileManager.Instance.CurrentProfile.InfoBoss1);
            Assert.Equal(1f, Time.timeScale);
            Assert.Null(Ui.Head);
        }

        /// <summary>A help page prefab: one text mesh for the localised string of the id.</summary>
        static InfoHelpPage Page(int textId)
        {
            var page = Ui.Asset<InfoHelpPage>();
            var text = Ui.Asset("Text");
            text.transform.parent = page.transform;
            // TextMeshPack is a non-public nested type. It is found and created through
            // reflection, and the list is built as List<TextMeshPack> with MakeGenericType so that
            // it matches the type of the page's _textMeshes field.
            var packType = typeof(InfoHelpPage).GetNestedType("TextMeshPack", BindingFlags.NonPublic);
            var pack = Activator.CreateInstance(packType, true);
            Player.SetField(pack, "TxtMesh", text.AddComponent<TextMesh>());
            Player.SetField(pack, "LocalizatorID", textId);
            var packs = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(packType));
            packs.Add(pack);
            Player.SetField(page, "_textMeshes", packs);
            return page;
        }

        [Fact]
        public void ThePauseMenusHelpOnTheMapTurnsItsPagesWithTheirTextsAndItsCloseRestoresTheSpeed()
        {
            Ui.Start();
            ProfileManager.Instance.CurrentProfile.TutorialCurrentIndex = -1;
            Ui.Prefab<MenuLinks>(NotificationType.MenuLinks);
            // Three pages with text ids 2, 9 and 10, so the counter is expected to read 1/3 and
            // then 2/3.
            Player.SetField(Ui.Prefab<HelpMap>(NotificationType.InfoHelpMap), "_pages", new List<InfoHelpPage> { Page(2), Page(9), Page(10) });
            MapTests.OpenMap();
            // The pause window is shown directly with true as its one parameter and an empty
            // callback. Its help button then leads to the map help.
            Main.Notifications.Show(NotificationType.Pause, new Pack { Parameters = new object[] { true } }, () => { }, false);
            Ui.Settle();
            Ui.Click(Game.Get<ThreeStates_Button>(Ui.Head, "_btnHelp"));
            Ui.Settle();

            var help = Assert.IsType<HelpMap>(Ui.Head);
            var container = Game.Get<Transform>(help, "_pageContainer");
            // Shows checks the counter text, that the container holds only the current page, and
            // that the page's text mesh carries the localised text for its id.
            void Shows(string counter, string text)
            {
                Assert.Equal(counter, Game.Get<TextMesh>(help, "_pageCounter").text);
                Assert.Equal(1, container.childCount);
                Assert.Equal(text, container.GetChild(0).GetComponentInChildren<TextMesh>().text);
            }
            Shows("1/3", " Players\n");
            Assert.Equal(0f, Time.timeScale);

            // The right arrow swaps the single child of the container for the second page and
            // advances the counter.
            Ui.Click(Game.Get<ThreeStates_Button>(help, "_btnRight"));
            Ui.Settle();
            Shows("2/3", " Well done!\n");

            // Closing the help returns the time scale to 1 and leaves no window open.
            Ui.Click(Game.Get<ThreeStates_Button>(help, "_btnClose"));
            Assert.Equal(1f, Time.timeScale);
            Assert.Null(Ui.Head);
        }
    }
}
