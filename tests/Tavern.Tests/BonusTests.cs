/*
 * Runs the game's bonus features from end to end through scene loads and clicks: the intro film's
 * skip, the castle win's end film and credits, a map chest's wardrobe reward, the wardrobe's hover
 * text and the menu's bonus window. Each test sets flags on the current profile and hooks
 * Player.SceneLoading so that loading a named scene builds its root objects. Film lengths are
 * forced by putting MovieTexture objects into the Resources stub's private cache. Prefabs get
 * their private fields set through Player.SetField and reflection before the code that reads those
 * fields wakes.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Tavern.Common.Notifications;
using Tavern.Core.Profiler;
using Assets.Scripts.Tavern.Notifications.NotificationTypes.Bonus;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton.Radio;
using TavernGame;
using TavernGame.Notifications;
using TavernGame.src.Notifications.NotificationTypes.Bonus;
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
            // While the object is inactive, AddComponent doesn't call Awake. Awake runs at
            // SetActive(true), after Ui.Fill has set the fields, so it never sees them empty.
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
            // The key has the path|type-full-name form that Resources.Load builds, and Load
            // returns a cached non-null entry without looking for a file, so the intro gets this
            // 100-second texture.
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

            // The clip lasts 100 seconds, so reaching Map within these 200 runs shows that the
            // skip ended it, not the clip running out.
            Ui.Click(((VideoPlayer)UnityEngine.Object.FindObjectOfType(typeof(VideoPlayer))).SkipBtn);
            Player.Run(200);

            Assert.Equal("Map", Application.loadedLevelName);
            Assert.Equal(1, ProfileManager.Instance.CurrentProfile.Ach2_TicketParts);
        }

        [Fact]
        public void WinningTheCastlePlaysTheEndFilmWithItsSubtitlesThenTheCreditsAndTheLastAward()
        {
            Room.Enter("Castle.xml");
            var profile = ProfileManager.Instance.CurrentProfile;
            profile.PlayVideoEndPart = true;
            var cache = (IDictionary)typeof(Resources).GetField("cache", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // The same cache key form as the intro test; this 7-second texture is what
            // Video/EndMovie loads as.
            cache["Video/EndMovie|UnityEngine.Object"] = new MovieTexture { duration = 7f };
            Player.SceneLoading = name =>
            {
                if (name == "VideoPlayer") Root<VideoPlayer>();
                if (name == "Titres") Root<TavernGame.Scenes.Titres.Titres>();
            };
            // One event that raises the prince's impression by the whole PrinceMaxImpress is what
            // wins the castle room here.
            Tavern.Common.EventSystem.Streams.GameStream.DispatchEvent(Tavern.Common.EventSystem.Streams.GameStreamEvent.PrinceImpressionIncreaseBy, Tavern.Core.Resources.GlobalParameters.Instance.PrinceMaxImpress);
            Assert.True(RoomTests.RunUntil(() => Application.loadedLevelName == "VideoPlayer", 5), "no end film");
            Assert.False(profile.PlayVideoEndPart);
            var subtitles = Game.Get<TextMesh>(((VideoPlayer)UnityEngine.Object.FindObjectOfType(typeof(VideoPlayer))).VideoTitres, "_titresMesh");
            string Line(int id) => Tavern.Core.Localizator.LocalizatorManager.Instance.GetString(id);

            // Subtitle 252 is expected after 60 runs and 253 after 270 more. Ach3 stays unset
            // through the film and is expected only after the credits scene has run 150 more.
            Player.Run(60);
            Assert.Equal(Line(252), subtitles.text.TrimEnd());
            Player.Run(270);
            Assert.Equal(Line(253), subtitles.text.TrimEnd());
            Assert.False(profile.Ach3_Done);

            Assert.True(RoomTests.RunUntil(() => Application.loadedLevelName == "Titres", 5), "the film did not lead to the credits");
            Player.Run(150);
            Assert.True(profile.Ach3_Done);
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
            // Every key already in MGEnterTrigger is set true. ToList copies the keys first,
            // because writing to a Dictionary while enumerating its Keys throws.
            foreach (var k in profile.MGEnterTrigger.Keys.ToList()) profile.MGEnterTrigger[k] = true;
            profile.Ach2_TicketParts = 1;
            int tickets = profile.Ach2_WardrobeTicket;
            WardrobePrefab();
            MapTests.OpenMap();

            // Exactly one chest on the map must have a private _collectionType of 1; Single throws
            // if none or several do.
            var chest = UnityEngine.Object.FindObjectsOfType(typeof(Chest)).Cast<Chest>().Single(c => Game.Get<int>(c, "_collectionType") == 1);
            chest.OnMouseButtonClick();
            Player.Run(200);

            // The chest of collection type 1 sets wardrobe item 1 and adds one wardrobe ticket.
            // The window it opens is the only one in Ui.Pool, so the reward is shown once.
            Assert.True(profile.WardrobeCollection[1]);
            Assert.Equal(tickets + 1, profile.Ach2_WardrobeTicket);
            Assert.Equal("02/13", Game.Get<TextMesh>(Game.Get<object>(Main.GuiElements, "_wardrobeBtn"), "_textCount").text);
            Assert.IsType<WardrobeWindow>(Assert.Single(Ui.Pool));
        }

        /// <summary>The wardrobe window's prefab: the ticket's four sprites and the nine item buttons.</summary>
        static WardrobeWindow WardrobePrefab()
        {
            var wardrobe = Ui.Prefab<WardrobeWindow>(NotificationType.Wardrobe);
            var ticket = Game.Get<TicketButton>(wardrobe, "_ticketButton");
            // Unity sends mouse events such as OnMouseEnter only to objects that have a collider,
            // so the ticket and every item button get a CircleCollider2D.
            ticket.gameObject.AddComponent<CircleCollider2D>();
            Player.SetField(ticket, "_items", Enumerable.Range(0, 4).Select(i => Ui.Blank(Ui.Asset("Ticket")).GetComponent<SpriteRenderer>()).ToList());
            // WindrobeObj is a private nested type, so its list is made as a List of that exact
            // type through MakeGenericType and filled through reflection.
            var objType = typeof(WardrobeWindow).GetNestedType("WindrobeObj", BindingFlags.NonPublic);
            var objs = (IList)Activator.CreateInstance(typeof(System.Collections.Generic.List<>).MakeGenericType(objType));
            // Item types run from 1 to 9 with one button each, so item 1 in the chest test and
            // ItemType 2 in the hover test both have a button.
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
            return wardrobe;
        }

        [Fact]
        public void TheWardrobesTextBarShowsTheHoveredItemAndThenTheCountAgain()
        {
            Ui.Start();
            var profile = ProfileManager.Instance.CurrentProfile;
            profile.InfoWardrobe = true;
            profile.Ach2_TicketParts = 1;
            profile.WardrobeCollection[2] = true;
            WardrobePrefab();
            string Text(int id) => Tavern.Core.Localizator.LocalizatorManager.Instance.GetString(id);
            // The window opens from the GUI's _wardrobeBtn. Ui.Head is then that window, and its
            // _descBar holds the title and description meshes.
            Ui.Click(Game.Get<ThreeStates_Button>(Main.GuiElements, "_wardrobeBtn"));
            Player.Run(150);
            var bar = Game.Get<WardrobeTextBar>(Ui.Head, "_descBar");
            string[] Shown() => new[] { Game.Get<TextMesh>(bar, "_title").text, Game.Get<TextMesh>(bar, "_description").text.TrimEnd() };
            Assert.Equal(new[] { Text(400), Text(419) + " 2 " + Text(420) }, Shown());

            // Item 2 is the one the profile owns. Hovering it shows texts 402 and 411 and its
            // sprite at full alpha, and leaving it brings back the line with the count.
            var cloak = Ui.Head.GetComponentsInChildren<ItemObjButton>().Single(b => b.ItemType == 2);
            cloak.SendMessage("OnMouseEnter");
            Player.Run(120);
            Assert.Equal(new[] { Text(402), Text(411) }, Shown());
            Assert.Equal(1f, Game.Get<SpriteRenderer>(cloak, "_item").color.a);

            cloak.SendMessage("OnMouseExit");
            Player.Run(120);
            Assert.Equal(new[] { Text(400), Text(419) + " 2 " + Text(420) }, Shown());
        }
        /// <summary>
        /// The bonus window's prefab as NotificationPreload holds it: five tabs and their pages, the
        /// concept art, one song, and the mini-game tab with its button prefab and sprites.
        /// </summary>
        static BonusContent BonusWindow()
        {
            var window = (BonusContent)Resources.Load("BonusContent", typeof(BonusContent));
            var tabs = Ui.Asset("Tabs");
            tabs.transform.parent = window.transform;
            var ids = new[] { "Concept", "Wallpappers", "Music", "Carnaval", "MiniGames" };
            // One radio button for each id, each under the Tabs object, with IdName set so that
            // the Tab helper below can find it by name.
            Player.SetField(window, "_tabButtons", ids.Select(id => { var b = Ui.Asset<ThreeStates_RadioButton>(tabs.transform); b.IdName = id; return b; }).ToArray());
            var concept = Ui.Asset<Concept>(window.transform);
            Player.SetField(concept, "_sprites", new[] { new Sprite(), new Sprite(), new Sprite() });
            var music = Ui.Asset<Music>(window.transform);
            music.gameObject.AddComponent<AudioSource>();
            var song = Ui.Asset<Song>(music.transform);
            song._audioClip = new AudioClip { length = 90f };
            Player.SetField(song, "_audio", Tavern.Collections.MusicCollection.Tavern);
            Player.SetField(music, "_songs", new[] { song });
            var button = Ui.Asset<MgBtn>();
            foreach (var state in new[] { "_stateIdle", "_stateOver", "_stateDown" }) Player.SetField(button, state, Enumerable.Range(0, 5).Select(i => new Sprite()).ToArray());
            var mg = Ui.Asset("MiniGames");
            mg.transform.parent = window.transform;
            Player.SetField(mg.AddComponent<MgTab>(), "_btnPrefab", button.gameObject);
            Player.SetField(window, "_mgTab", mg.GetComponent<MgTab>());
            // _content is set only after Ui.Fill because it reads the _carnaval part off the
            // filled window. The five pages follow the order of the five tab ids.
            Ui.Fill(window);
            Player.SetField(window, "_content", new[] { concept.gameObject, Ui.Asset("Wallpappers"), music.gameObject, Game.Get<Component>(window, "_carnaval").gameObject, mg });
            return window;
        }

        [Fact]
        public void TheBonusWindowTurnsTheConceptPagesPlaysASongOverTheGameMusicAndStartsAMiniGame()
        {
            Ui.Start();
            ProfileManager.Instance.CurrentProfile.InfoBonus = true;
            var prefab = BonusWindow();
            // Loading MainMenu builds the menu and a NotificationPreload that holds this prefab as
            // _bonusWindow, the window the bonus button is expected to open.
            Player.SceneLoading = name => { if (name == "MainMenu") { MenuTests.BuildMenu(); new GameObject("Preload").AddComponent<NotificationPreload>()._bonusWindow = prefab; } };
            Main.ScenesManager.LoadScene("MainMenu");
            Player.Run(120);
            Ui.Click((ThreeStates_Button)UnityEngine.Object.FindObjectOfType(typeof(TavernGame.src.Scenes.MainMenu.BonusButton)));
            Ui.Settle();
            var window = Assert.IsType<BonusContent>(Ui.Head);
            void Tab(string id) { window.GetComponentsInChildren<ThreeStates_RadioButton>().Single(t => t.IdName == id).OnMouseButtonDown(); Player.Step(); }
            void Press(Component part, string button) => Ui.Click(Game.Get<ThreeStates_Button>(part, button));

            var concept = window.GetComponentInChildren<Concept>();
            // The counter starts on page 1 of the three sprites. The first two rights reach 3, the
            // third stays on 3, and the left gives "2/3". Wrapping past the last page would give
            // "3/3" instead.
            foreach (var button in new[] { "_btnRight", "_btnRight", "_btnRight", "_btnLeft" }) Press(concept, button);
            Assert.Equal("2/3", Game.Get<TextMesh>(concept, "_counter").text);

            Tab("Music");
            var music = window.GetComponentInChildren<Music>().GetComponent<AudioSource>();
            var song = music.GetComponentInChildren<Song>();
            var gameMusic = Game.Get<AudioSource>(Main.SoundManager, "_musicPlayer");
            float volume = gameMusic.volume;
            // Playing mutes the SoundManager's private _musicPlayer to 0, and stopping gives back
            // the volume it had before.
            Press(song, "_btnPlay");
            Assert.True(music.isPlaying && music.clip == song._audioClip);
            Assert.Equal(0f, gameMusic.volume);
            Press(song, "_btnStop");
            Assert.False(music.isPlaying);
            Assert.Equal(volume, gameMusic.volume);
            // A song played to its end gives the game music back, and its play button starts it again.
            Press(song, "_btnPlay");
            // 60 * 91 is 5460 runs, which is 91 seconds at 60 runs a second. That is one second
            // past the 90-second clip set in BonusWindow, so the song has ended.
            Player.Run(60 * 91);
            Assert.False(music.isPlaying);
            Assert.Equal(volume, gameMusic.volume);
            Press(song, "_btnPlay");
            Player.Step();
            Assert.True(music.isPlaying);

            Tab("MiniGames");
            // Of the buttons the MiniGames tab makes from _btnPrefab, the one for Klondike is
            // clicked. It is expected to set BonusMiniGameTrigger and load that level.
            Ui.Click(window.GetComponentsInChildren<MgBtn>().Single(b => b._levelName == "Klondike"));
            Player.Run(120);
            Assert.True(ProfileManager.Instance.CurrentProfile.BonusMiniGameTrigger);
            Assert.Equal("Klondike", Application.loadedLevelName);
        }
    }
}
