using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Tavern.Common.Notifications;
using Tavern.Core.Profiler;
using TavernGame;
using TavernGame.Scenes.MainMenu;
using TavernGame.Scenes.Video;
using TavernGame.src.Notifications.NotificationTypes.Wardrobe;
using TavernGame.src.Scenes.GameMap;
using UnityEngine;
using Xunit;

namespace Tavern.Tests
{
    public class BonusTests
    {
        /// <summary>A scene's root component, its serialized parts built before it wakes.</summary>
        static T Root<T>() where T : Component
        {
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            var root = Ui.Fill(go.AddComponent<T>());
            go.SetActive(true);
            return root;
        }

        [Fact]
        public void TheIntroVideosSkipButtonGoesOnToTheMap()
        {
            Ui.Start();
            ProfileManager.Instance.CurrentProfile.TutorialCurrentIndex = -1;
            // The intro clip the VideoPlayer scene loads: a long one, so only the skip ends it early.
            var cache = (IDictionary)typeof(Resources).GetField("cache", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            cache["Video/Intro|UnityEngine.Object"] = new MovieTexture { duration = 100f };
            Player.SceneLoading = name =>
            {
                if (name == "MainMenu") Root<MainMenu>();
                if (name == "VideoPlayer") Root<VideoPlayer>();
                if (name == "Map") MapTests.BuildMap();
            };
            Main.ScenesManager.LoadScene("MainMenu");
            Player.Run(200);
            Game.Get<MenuButton3D>(UnityEngine.Object.FindObjectOfType(typeof(MainMenu)), "_playBtn").OnMouseButtonClick();
            Player.Run(200);
            Assert.Equal("VideoPlayer", Application.loadedLevelName);

            Ui.Click(((VideoPlayer)UnityEngine.Object.FindObjectOfType(typeof(VideoPlayer))).SkipBtn);
            Player.Run(200);

            Assert.Equal("Map", Application.loadedLevelName);
            Assert.Equal(1, ProfileManager.Instance.CurrentProfile.Ach2_TicketParts);
        }

        [Fact]
        public void AMapChestGivesItsWardrobeItemAndShowsItOnce()
        {
            Ui.Start();
            var profile = ProfileManager.Instance.CurrentProfile;
            profile.LastGameLevel = 3;
            profile.CurrentUnlockedLevel = 3;
            profile.TutorialCurrentIndex = -1;
            profile.InfoChest = profile.InfoWardrobe = true;
            foreach (var k in profile.MGEnterTrigger.Keys.ToList()) profile.MGEnterTrigger[k] = true;
            profile.Ach2_TicketParts = 1;
            int tickets = profile.Ach2_WardrobeTicket;
            var wardrobe = Ui.Prefab<WardrobeWindow>(NotificationType.Wardrobe);
            var ticket = Game.Get<TicketButton>(wardrobe, "_ticketButton");
            ticket.gameObject.AddComponent<CircleCollider2D>();
            Player.SetField(ticket, "_items", Enumerable.Range(0, 4).Select(i => Ui.Blank(Ui.Asset("Ticket")).GetComponent<SpriteRenderer>()).ToList());
            var objType = typeof(WardrobeWindow).GetNestedType("WindrobeObj", BindingFlags.NonPublic);
            var objs = (IList)Activator.CreateInstance(typeof(System.Collections.Generic.List<>).MakeGenericType(objType));
            for (int i = 1; i <= 9; i++)
            {
                var o = Activator.CreateInstance(objType);
                objType.GetField("Type").SetValue(o, i);
                var item = Ui.Asset<ItemObjButton>(wardrobe.transform);
                item.gameObject.AddComponent<CircleCollider2D>();
                objType.GetField("button").SetValue(o, item);
                objs.Add(o);
            }
            Player.SetField(wardrobe, "_wObjects", objs);
            MapTests.OpenMap();

            var chest = UnityEngine.Object.FindObjectsOfType(typeof(Chest)).Cast<Chest>().Single(c => Game.Get<int>(c, "_collectionType") == 1);
            chest.OnMouseButtonClick();
            Player.Run(200);

            Assert.True(profile.WardrobeCollection[1]);
            Assert.Equal(tickets + 1, profile.Ach2_WardrobeTicket);
            Assert.Equal("02/13", Game.Get<TextMesh>(Game.Get<object>(Main.GuiElements, "_wardrobeBtn"), "_textCount").text);
            Assert.IsType<WardrobeWindow>(Assert.Single(Ui.Pool));
        }
    }
}
