/*
 * End-to-end tests that drive the game's notification windows, profiles, options, map, managers,
 * shop and collections through their real scenes. Ui builds what a scene or prefab would hold:
 * Fill gives every empty serialized field a child object, recursing through the parts it creates.
 * Each test first calls Ui.Start (or Room.Enter), then fills the window prefabs it will show, then
 * acts through button presses, Input values and Player frame steps. Ui.Pool and Ui.Head read the
 * notification manager's queue, so assertions always see whichever window is currently at its
 * front.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Common.Unity.Utils;
using eSavca.Observer;
using Tavern.Common.EventSystem;
using Tavern.Common.EventSystem.Streams;
using Tavern.Common.Links;
using Tavern.Common.Notifications;
using Tavern.Core.HighlightingSystem.View2D;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using Tavern.Core.Profiler;
using Tavern.Core.Profiler.Data;
using TavernGame.Scenes.Shop;
using Tavern.Core.Resources;
using TavernGame;
using TavernGame.Notifications;
using UnityEngine;
using Xunit;

namespace Tavern.Tests
{
    /// <summary>
    /// The scene objects and prefab contents the engine would load for the windows, scenes and
    /// managers, built on blank assets.
    /// </summary>
    internal static class Ui
    {
        /// <summary>
        /// DeclaredOnly makes each class in the chain report only its own fields, because Fill
        /// walks the base types itself. NonPublic brings in private fields marked [SerializeField],
        /// which the prefab would have set.
        /// </summary>
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>
        /// A fresh process: the singletons' listeners and Main's cached instance from an earlier
        /// world are dropped, then the Init scene runs to the main menu; a camera stands in the
        /// scene and a profile is made current.
        /// </summary>
        public static void Start(string profile = "Hero")
        {
            Game.Start(300);
            // The MainCamera tag is what lets Camera.main find this camera, and the options test
            // projects the slider pin through Camera.main.
            new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            // A null profile skips the switch and leaves whichever profile the start chose as
            // current.
            if (profile != null) ProfileManager.Instance.SwitchToProfile(profile);
        }

        /// <summary>
        /// The window prefab NotificationManager loads for the type, with its serialized parts built.
        /// </summary>
        public static T Prefab<T>(NotificationType type) where T : Component
        {
            // Takes the resource path from NotificationsDic, the same table the notification test
            // checks for every type. Filling the loaded asset builds its parts before any window
            // is instantiated from it.
            return Fill((T)Resources.Load(NotificationCollection.NotificationsDic[type], typeof(T)));
        }

        /// <summary>
        /// Gives every empty serialized component or GameObject field a child holding it, as the
        /// prefab's hierarchy would, and fills those children the same way.
        /// </summary>
        public static T Fill<T>(T component) where T : Component
        {
            // A 2-D button gets a CircleCollider2D only if it has no collider. The HUD test later
            // reads that collider's enabled flag to tell whether a button is shown.
            if (component is _AButton2D && component.GetComponent<Collider2D>() == null) component.gameObject.AddComponent<CircleCollider2D>();
            // A 3-D button gets a BoxCollider and a SpriteRenderer. The shop tests read the
            // collider's enabled flag to tell an open item from a blocked one.
            if (component is Tavern.Core.HighlightingSystem.View3D._AButton3D && component.GetComponent<Collider>() == null)
            {
                component.gameObject.AddComponent<BoxCollider>();
                component.gameObject.AddComponent<SpriteRenderer>();
            }
            if (component is TextMesh && component.GetComponent<TextBounds>() == null) component.gameObject.AddComponent<TextBounds>();
            // Renderers and text meshes are leaves. Their fields are engine data rather than
            // prefab parts, so the field walk below never starts for them.
            if (component is Renderer || component is TextMesh) return component;
            // The walk stops below MonoBehaviour, so the engine's own fields are never touched.
            // The null check ends the loop for built-in components such as colliders, whose chain
            // never reaches MonoBehaviour.
            for (var type = component.GetType(); type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
                foreach (var field in type.GetFields(All))
                {
                    bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField));
                    var ft = field.FieldType;
                    // Only a serialized, still-null, concrete field is built. A field the prefab
                    // or a test already set is kept, so calling Fill a second time adds nothing.
                    if (!serialized || field.GetValue(component) != null || ft.IsAbstract) continue;
                    if (ft != typeof(GameObject) && !typeof(Component).IsAssignableFrom(ft)) continue;
                    // Leading underscores are dropped from the child's name: _btnOk gives a child
                    // named btnOk.
                    var name = field.Name.TrimStart('_');
                    // Parts of an object flagged inScene are made as scene objects. Anything else
                    // is made with Asset, so it stays outside the scene like a prefab's own
                    // children.
                    var child = Game.Get<bool>(component.gameObject, "inScene") ? new GameObject(name) : Asset(name);
                    child.transform.parent = component.transform;
                    // A GameObject field gets a blank sprite object. A Transform field takes the
                    // child's existing transform, which every GameObject already has. Any other
                    // component is added to the child and filled in turn, so nested parts such as
                    // a window's buttons get their colliders too.
                    if (ft == typeof(GameObject)) field.SetValue(component, Blank(child));
                    else field.SetValue(component, ft == typeof(Transform) ? child.transform : Fill(child.AddComponent(ft)));
                }
            return component;
        }

        /// <summary>A collections window's art: the eleven collections, each a finished item and its four pieces.</summary>
        public static T Collections<T>(T window) where T : Component
        {
            // CollectionBuild is a non-public nested type, so both the element and the
            // List<CollectionBuild> have to be made by reflection.
            var buildType = window.GetType().GetNestedType("CollectionBuild", BindingFlags.NonPublic);
            var builds = (IList)Activator.CreateInstance(typeof(System.Collections.Generic.List<>).MakeGenericType(buildType));
            // Collections are numbered 1 to 11, and each part is named by number plus field, such
            // as 2Composed or 1Item3. The bag test expects its clones by exactly these names, for
            // example 1Item1(Clone).
            for (int c = 1; c <= 11; c++)
            {
                var build = Activator.CreateInstance(buildType);
                foreach (var part in new[] { "Composed", "Item1", "Item2", "Item3", "Item4" })
                    buildType.GetField(part).SetValue(build, Ui.Blank(Ui.Asset(c + part)));
                builds.Add(build);
            }
            // Replaces the window's whole _collections list, so whatever list the prefab held
            // before is dropped.
            Player.SetField(window, "_collections", builds);
            return window;
        }

        /// <summary>An object of a prefab: outside the scene until instantiated.</summary>
        public static GameObject Asset(string name)
        {
            // Calls GameObject's non-public (string, bool) constructor with false, which gives the
            // object the doc comment describes: one that sits outside the scene until
            // instantiated.
            return (GameObject)Activator.CreateInstance(typeof(GameObject), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { name, false }, null);
        }

        /// <summary>A prefab holding the component, its serialized parts built.</summary>
        public static T Asset<T>(Transform parent = null) where T : Component
        {
            // The prefab object is named after the component type. A null parent leaves it at the
            // root.
            var go = Asset(typeof(T).Name);
            go.transform.parent = parent;
            return Fill(go.AddComponent<T>());
        }

        /// <summary>A blank art object: a sprite.</summary>
        public static GameObject Blank(GameObject go)
        {
            // The SpriteRenderer is what the collection test reads, through its colour alpha, to
            // tell owned pieces from missing ones.
            go.AddComponent<SpriteRenderer>();
            return go;
        }

        /// <summary>
        /// Reads the notification manager's _notificationsPool. Its first entry is the window on
        /// screen, and the rest are queued behind it in the order they were shown.
        /// </summary>
        public static System.Collections.Generic.List<_ANotification> Pool => Game.Get<System.Collections.Generic.List<_ANotification>>(Main.Notifications, "_notificationsPool");
        /// <summary>
        /// FirstOrDefault gives null for an empty pool, so Assert.Null(Ui.Head) means no window is
        /// shown or queued.
        /// </summary>
        public static _ANotification Head => Pool.FirstOrDefault();

        /// <summary>Runs frames until the head window has finished appearing.</summary>
        public static void Settle(int frames = 60) => Player.Run(frames);

        /// <summary>A press and release on a 2-D button, as RayCast2D passes them on.</summary>
        public static void Click(ThreeStates_Button button)
        {
            // Press, then click, then one Step, so any reaction the button defers to the next
            // frame has already run when the caller asserts.
            button.OnMouseButtonDown();
            button.OnMouseButtonClick();
            Player.Step();
        }
    }

    public class NotificationTests
    {
        [Fact]
        public void OneWindowShowsAtATimeAndTheNextFollowsTheClose()
        {
            Ui.Start();
            // Fills the alert window prefab before anything is shown. Both windows below are then
            // read through its fields, such as _btnOk and _descriptionMess.
            Ui.Prefab<TavernGame.Notifications.NotificationTypes.AlertWindow>(NotificationType.AlertWindow);
            bool closed = false;
            // Two shows in a row: the second must wait in the pool. Only the first window's close
            // callback sets closed.
            Main.Notifications.Show(NotificationType.YesMessage, new Pack { Parameters = new object[] { "first" } }, () => closed = true);
            Main.Notifications.Show(NotificationType.BlockGameForStory, new Pack { Parameters = new object[] { "second" } }, () => { });
            Ui.Settle();
            var first = Ui.Head;
            var windows = Ui.Pool.ToArray();

            // In pool order, only the head is both marked active and active in the hierarchy. The
            // queued window exists but stays switched off.
            Assert.Equal(new[] { true, false }, windows.Select(w => w.isActive));
            Assert.Equal(new[] { true, false }, windows.Select(w => w.gameObject.activeSelf));

            Ui.Click(Game.Get<ThreeStates_Button>(first, "_btnOk"));
            Ui.Settle();

            Assert.True(closed);
            // Unity's overloaded == reports a destroyed object as null even though the C#
            // reference is still held. This checks that the closed window was destroyed;
            // Assert.Null would miss it, because it compares the reference itself.
            Assert.True(first == null);
            Assert.True(Ui.Head.isActive && Ui.Head.gameObject.activeSelf);
            // The promoted window shows its own parameter, "second", not leftover text from the
            // first window.
            Assert.Equal("second", Game.Get<TextMesh>(Ui.Head, "_descriptionMess").text);
        }
    
        [Fact]
        public void EveryNotificationTypeResolvesToAWindowAndAResourcePath()
        {
            Ui.Start();
            var preload = new GameObject("Preload").AddComponent<NotificationPreload>();
            // Fills the bonus content and hands it to the preload before any show, so that
            // notification types built on it have their parts.
            preload._bonusWindow = Ui.Fill((TavernGame.src.Notifications.NotificationTypes.Bonus.BonusContent)Resources.Load("BonusContent", typeof(TavernGame.src.Notifications.NotificationTypes.Bonus.BonusContent)));
            foreach (NotificationType type in Enum.GetValues(typeof(NotificationType)))
            {
                Assert.True(NotificationCollection.NotificationsDic.ContainsKey(type), type + " has no path");
                // Counts live windows before and after each show instead of reading the pool. A
                // window whose Initialize throws on empty parameters still counts as made.
                var before = UnityEngine.Object.FindObjectsOfType(typeof(_ANotification));
                try { Main.Notifications.Show(type, new Pack { Parameters = new object[0] }, () => { }); }
                catch (Exception) { } // the window's Initialize reads the data its callers pass
                var made = UnityEngine.Object.FindObjectsOfType(typeof(_ANotification)).Except(before).ToArray();
                // Exactly one new window per type: zero means the type built nothing, and two
                // would mean the show also pulled in another window.
                Assert.True(made.Length == 1, type + " made no window");
            }
        }
        }

    public class ProfileTests
    {
        /// <summary>
        /// Reads the button from whatever window is head at the moment of the call, so the same
        /// name works across the profiler, create and delete windows.
        /// </summary>
        static ThreeStates_Button Button(string field) => Game.Get<ThreeStates_Button>(Ui.Head, field);

        static void PressProfile(string name)
        {
            // Goes down the head window's scroller to its items container and its _items list.
            // Single throws when no row, or more than one row, carries the name.
            var container = Game.Get<Tavern.Components.Scroller.ItemsContainer.ItemsContainer>(Game.Get<object>(Ui.Head, "_scrollerObject"), "_itemsContainer");
            var item = Game.Get<System.Collections.Generic.List<Tavern.Components.Scroller.ItemsContainer._AScrollItem>>(container, "_items").Single(i => i.Name == name);
            Game.Get<ThreeStates_Button>(item, "_btn").OnMouseButtonDown();
        }

        [Fact]
        public void ProfilesAreCreatedSelectedAndDeletedThroughTheirWindows()
        {
            Ui.Start("Tavern"); // a name that also stands in the save folder's path
            var profiler = Ui.Prefab<TavernGame.Notifications.NotificationTypes.Profiler.ProfilerWindow>(NotificationType.ProfileWindow);
            Ui.Prefab<TavernGame.Notifications.NotificationTypes.Profiler.CreateWindow>(NotificationType.ProfileCreateWindow);
            Ui.Prefab<TavernGame.Notifications.NotificationTypes.Profiler.DeleteWindow>(NotificationType.ProfileDeleteWindow);
            var items = Game.Get<object>(Game.Get<object>(profiler, "_scrollerObject"), "_itemsContainer");
            // The items container needs an item prefab because it instantiates one ProfileItem per
            // stored profile name.
            Player.SetField(items, "_itemPrefab", Ui.Asset<TavernGame.Notifications.NotificationTypes.Profiler.ProfileItem>());
            // _savePath is read from the manager's StringBuilder. Every .save file checked below
            // sits directly under it.
            string save = Game.Get<System.Text.StringBuilder>(ProfileManager.Instance, "_savePath") + "/";

            // Create presses the profiler's create button, types the name followed by Enter into
            // the create window, and spends one frame on the input. It then asserts that the new
            // name became current and that its save file exists.
            void Create(string name)
            {
                Ui.Click(Button("_btnCreate"));
                Ui.Settle();
                Input.inputString = name + "\n";
                Player.Step();
                Ui.Settle();
                Assert.Equal(name, ProfileManager.Instance.GameConfig.CurrentPlayerName);
                Assert.True(System.IO.File.Exists(save + name + ".save"));
            }

            Main.Notifications.Show(NotificationType.Notification_SelectProfile, new Pack { Parameters = new object[0] }, () => { });
            Ui.Settle();
            Create("Anna");
            // Once a name is accepted, the create window closes and the profiler is back at the
            // head, ready for the next create.
            Assert.IsType<TavernGame.Notifications.NotificationTypes.Profiler.ProfilerWindow>(Ui.Head);
            // A second create window starts empty.
            Create("Joe");

            // Selecting the first profile and pressing Done makes it current and closes the
            // profiler. Afterwards nothing is left in the pool.
            PressProfile("Tavern");
            Ui.Click(Button("_btnDone"));
            Ui.Settle();

            Assert.Equal("Tavern", ProfileManager.Instance.GameConfig.CurrentPlayerName);
            Assert.Null(Ui.Head);

            Main.Notifications.Show(NotificationType.ProfileManager_Window, new Pack { Parameters = new object[0] }, () => { });
            Ui.Settle();
            // In the reopened window, Anna is selected, deleted, and the confirmation accepted
            // with OK.
            PressProfile("Anna");
            Ui.Click(Button("_btnDelete"));
            Ui.Settle();
            Ui.Click(Button("_btnOk"));
            Ui.Settle();

            // Anna leaves the name list, the remaining names keep their order, and her save file
            // is gone. The profiler stays open after the delete.
            Assert.Equal(new[] { "Tavern", "Joe" }, ProfileManager.Instance.GameConfig.PlayersName);
            Assert.False(System.IO.File.Exists(save + "Anna.save"));
            Assert.IsType<TavernGame.Notifications.NotificationTypes.Profiler.ProfilerWindow>(Ui.Head);
        }

        [Fact]
        public void ANameIsRefusedWhenTooShortOrTaken()
        {
            Ui.Start("Hero");
            Ui.Prefab<TavernGame.Notifications.NotificationTypes.Profiler.CreateWindow>(NotificationType.ProfileCreateWindow);
            // The false parameter is passed to the create window, and this test expects its cancel
            // button to be hidden.
            Main.Notifications.Show(NotificationType.ProfileCreator_Window, new Pack { Parameters = new object[] { false } }, () => { });
            Ui.Settle();

            // "He" plus Enter is too short and is refused. "ro" then extends the entry to "Hero",
            // which OK refuses because that name already exists.
            Input.inputString = "He\n";
            Player.Step();
            Input.inputString = "ro";
            Player.Step();
            Ui.Click(Button("_btnOk"));

            // After both refusals, no name has been added and the create window is still the head.
            Assert.False(Button("_btnCancel").gameObject.activeSelf);
            Assert.Equal(new[] { "Hero" }, ProfileManager.Instance.GameConfig.PlayersName);
            Assert.NotNull(Ui.Head);

            // Deleting a letter of the taken name leaves a new name, which is accepted.
            Input.inputString = "\b";
            // One frame to read the backspace, so the entry reads "Her" before OK is pressed.
            Player.Step();
            Ui.Click(Button("_btnOk"));
            Assert.Equal(new[] { "Hero", "Her" }, ProfileManager.Instance.GameConfig.PlayersName);
        }

        /// <summary>
        /// A new process on the same home folder: a fresh world, then the Init scene runs to the
        /// menu after the given scene parts are made.
        /// </summary>
        static void Restart(string home, Action sceneParts = null)
        {
            // Game.Start(0) starts the fresh world. HOME is then set back to the folder the
            // earlier run used, so the Init scene, run by the frames below, finds the saved config
            // and profiles.
            Game.Start(0);
            Environment.SetEnvironmentVariable("HOME", home);
            // The scene parts are invoked before any frame runs, so hooks such as SceneLoading are
            // already in place when Init reaches the menu.
            sceneParts?.Invoke();
            Player.Run(300);
        }

        [Fact]
        public void ARestartReadsBackTheCurrentProfilesProgressAndTheSettings()
        {
            Ui.Start("Anna");
            // Anna is created first and Hero is made current, so the restart has to pick the
            // current profile out of two.
            ProfileManager.Instance.SwitchToProfile("Hero");
            ProfileManager.Instance.GameConfig.MusicVolume = 0.25f;
            ProfileManager.Instance.GameConfig.SystemCursor = true;
            ProfileManager.Instance.SaveConfig();
            var profile = ProfileManager.Instance.CurrentProfile;
            profile.LastGameLevel = 4;
            // Volume, cursor and progress are written out through SaveConfig and SaveProfile
            // before the restart reads them back.
            profile.GoldReserv = 30; // quit inside a level, its gold parked
            ProfileManager.Instance.SaveProfile();

            Restart(Environment.GetEnvironmentVariable("HOME"));

            profile = ProfileManager.Instance.CurrentProfile;
            Assert.Equal("Hero", ProfileManager.Instance.GameConfig.CurrentPlayerName);
            Assert.Equal(new[] { "Anna", "Hero" }, ProfileManager.Instance.GameConfig.PlayersName);
            // After the restart the parked 30 is asserted as gold and the reserve as 0, with level
            // 4 kept.
            Assert.Equal(new[] { 4, 30, 0 }, new[] { profile.LastGameLevel, profile.Gold, profile.GoldReserv });
            Assert.Equal(0.25f, Game.Get<AudioSource>(Main.SoundManager, "_musicPlayer").volume);
            // With SystemCursor saved as true, the cursor manager's Default child is inactive
            // after the restart.
            Assert.False(UnityEngine.Object.FindObjectOfType<Tavern.Core.HighlightingSystem.Cursors.CursorManager>().transform.Find("Default").gameObject.activeSelf);
        }

        /// <summary>The shown window's text, unwrapped.</summary>
        static string Message() => string.Join(" ", Game.Get<TextMesh>(Ui.Head, "_descriptionMess").text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));

        [Fact]
        public void ACorruptedSaveIsMadeAfreshAndTheMenuOrTheSwitchSaysSo()
        {
            Ui.Start("Anna");
            ProfileManager.Instance.SwitchToProfile("Hero");
            ProfileManager.Instance.CurrentProfile.LastGameLevel = 4;
            ProfileManager.Instance.SaveProfile();
            string save = Game.Get<System.Text.StringBuilder>(ProfileManager.Instance, "_savePath") + "/";
            // Both saves are overwritten with bytes that are not a valid save. Hero is the current
            // profile at restart, and Anna is reached only by switching.
            System.IO.File.WriteAllText(save + "Hero.save", "damaged");
            System.IO.File.WriteAllText(save + "Anna.save", "damaged");

            Restart(Environment.GetEnvironmentVariable("HOME"), () =>
            {
                // The menu is built when the MainMenu scene loads, and the alert prefab is filled
                // so the message window has its parts.
                Player.SceneLoading = name => { if (name == "MainMenu") MenuTests.BuildMenu(); };
                Ui.Prefab<TavernGame.Notifications.NotificationTypes.AlertWindow>(NotificationType.AlertWindow);
            });

            // The current profile comes back remade: its level is -1 rather than the saved 4,
            // while both names stay in the list.
            Assert.Equal(-1, ProfileManager.Instance.CurrentProfile.LastGameLevel);
            Assert.Equal(new[] { "Anna", "Hero" }, ProfileManager.Instance.GameConfig.PlayersName);
            // The menu's message is compared with localized string 367 from the localizator, not
            // with literal text.
            Assert.Equal(Tavern.Core.Localizator.LocalizatorManager.Instance.GetString(367), Message());
            Ui.Click(Button("_btnOk"));
            Ui.Settle();

            // Switching to the other damaged profile shows string 366 instead, and rewrites Anna's
            // save so that the serializer reads it back as a success.
            ProfileManager.Instance.SwitchToProfile("Anna");
            Ui.Settle();
            Assert.Equal(Tavern.Core.Localizator.LocalizatorManager.Instance.GetString(366), Message());
            Assert.Equal(DeserializeResultType.Success, BinarySerializer.Deserialize(save + "Anna.save").Type);
        }
    }

    public class OptionsTests
    {
        [Fact]
        public void TheOptionsWindowSetsTheSoundVolumeAndFullScreen()
        {
            Ui.Start();
            var prefab = Ui.Prefab<TavernGame.Notifications.NotificationTypes.Options.OptionsWindow>(NotificationType.OptionsWindow);
            foreach (var slider in new[] { "_soundController", "_musicController" })
                Player.SetField(Game.Get<object>(prefab, slider), "_pinBorder", new Vector2(2f, -2f));
            // Places a full-screen checkbox under the prefab, so the window found later holds one.
            Ui.Asset<TavernGame.Notifications.NotificationTypes.Options.FullScrCheckBox>(prefab.transform);

            Main.Notifications.Show(NotificationType.OptionsWindow, default(Pack), () => { }, true);
            Ui.Settle();
            var window = Ui.Head;
            var pin = Game.Get<ThreeStates_Button>(Game.Get<object>(window, "_soundController"), "_scrollerPin");
            // The mouse is put on the pin's screen point and pressed, moved left by a tenth of the
            // screen height, and released one frame later. After that drag, 0.75 is expected in
            // both the config and the sound player.
            Input.mousePosition = Camera.main.WorldToScreenPoint(pin.transform.position);
            pin.OnMouseButtonDown();
            Input.mousePosition -= new Vector3(Screen.height / 10f, 0, 0);
            Player.Step();
            Input.SetMouseButtonUp(0);
            Player.Step();

            Assert.Equal(0.75f, ProfileManager.Instance.GameConfig.SoundVolume, 3);
            Assert.Equal(0.75f, Game.Get<AudioSource>(Main.SoundManager, "_soundPlayer").volume, 3);

            var fullScreen = window.GetComponentInChildren<TavernGame.Notifications.NotificationTypes.Options.FullScrCheckBox>();
            Ui.Click(Game.Get<ThreeStates_Button>(fullScreen, "_checkBoxBtn"));
            Player.Step();

            // The first click turns on full screen at the last listed resolution and shows the
            // checker.
            Assert.True(Screen.fullScreen && GlobalParameters.Instance.FullScreenOn);
            Assert.Equal(Screen.resolutions.Last().width, Screen.width);
            Assert.True(Game.Get<GameObject>(fullScreen, "_checker").activeSelf);

            Ui.Click(Game.Get<ThreeStates_Button>(fullScreen, "_checkBoxBtn"));
            Player.Step();
            // The second click returns the window to 900×600. The achievement banner then sits at
            // 900/600 × 8 + 10 = 1.5 × 8 + 10 = 22.
            Assert.Equal(new[] { 900, 600 }, new[] { Screen.width, Screen.height });
            Assert.Equal(900f / 600f * 8f + 10f, Main.AchManager.transform.localPosition.x, 3);

            Ui.Click(Game.Get<ThreeStates_Button>(window, "_btnOk"));
            // Initialize re-reads the config after OK, so the 0.75 volume must have been saved.
            // Closing the window leaves the time scale at 1.
            ProfileManager.Instance.Initialize();

            Assert.Equal(0.75f, ProfileManager.Instance.GameConfig.SoundVolume, 3);
            Assert.Equal(1f, Time.timeScale);
        }

        /// <summary>The music player's clip and volume, and the sounds playing under the sound player.</summary>
        static (string, float, string) Audio() => (Game.Get<AudioSource>(Main.SoundManager, "_musicPlayer").clip.name, Game.Get<AudioSource>(Main.SoundManager, "_musicPlayer").volume,
            string.Join(",", Game.Get<AudioSource>(Main.SoundManager, "_soundPlayer").GetComponentsInChildren<AudioSource>().Skip(1).Select(a => a.clip.name + "@" + a.volume)));

        [Fact]
        public void EachScenePlaysItsMusicAndOnlyItsOwnAmbientLoopAtTheOptionsVolumes()
        {
            Ui.Start();
            MapTests.OpenMap();
            // The volumes are set after the map has opened, and the players must follow them
            // without a scene change: main_theme at 0.5 with one map_back loop at 0.25.
            ProfileManager.Instance.GameConfig.SoundVolume = 0.25f;
            ProfileManager.Instance.GameConfig.MusicVolume = 0.5f;
            Assert.Equal(("main_theme", 0.5f, "map_back@0.25"), Audio());

            Room.Enter("Castle.xml");
            // In the Castle room, the music switches to theme_04 and no ambient loop is left under
            // the sound player, so the map's own loop has stopped.
            Player.Run(120);
            Assert.Equal(("theme_04", 0.75f, ""), Audio());
        }
    }

    public class MapTests
    {
        /// <summary>The Map scene's root and the prefabs it serializes.</summary>
        internal static void BuildMap()
        {
            var go = new GameObject("Map");
            // The root stays inactive while its fields are set, so the map's Awake and OnEnable
            // run only at SetActive(true) below, with every prefab already in place.
            go.SetActive(false);
            var map = Ui.Fill(go.AddComponent<TavernGame.Scenes.GameMap.Map>());
            // One AdditionalBuilding prefab for each of _prefabAddB1 to _prefabAddB5.
            foreach (var n in new[] { 1, 2, 3, 4, 5 })
                Player.SetField(map, "_prefabAddB" + n, Ui.Asset<TavernGame.Scenes.GameMap.AdditionalBuilding>().gameObject);
            Player.SetField(map, "_prefabSleepTimer", Ui.Asset<TavernGame.Scenes.GameMap.AdditionalBuildingSleepTimer>().gameObject);
            Player.SetField(map, "_prefabBlockingAddBld", Ui.Asset<TavernGame.Scenes.GameMap.AdditionalBuildingLock>().gameObject);
            Player.SetField(map, "_wardrobeIconPrefab", Ui.Asset<TavernGame.Scenes.GameMap.AdditionalBuildingLock>().gameObject);
            Player.SetField(map, "_prefabLevelItem", Ui.Asset<TavernGame.Scenes.GameMap.LevelItem>().gameObject);
            var chest = Ui.Asset<TavernGame.src.Scenes.GameMap.Chest>();
            // The chest gets nine blank sprites as its item textures. The map gets one animal and
            // five collection objects.
            Player.SetField(chest, "_itemTextures", Enumerable.Range(0, 9).Select(i => new Sprite()).ToArray());
            Player.SetField(map, "_chestPrefab", chest.gameObject);
            Player.SetField(map, "_animalsPrefabs", new[] { Ui.Blank(Ui.Asset("Animal")) });
            Player.SetField(map, "_collections", Enumerable.Range(0, 5).Select(i => Ui.Blank(Ui.Asset("Collection"))).ToList());
            var camera = new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            Ui.Fill(camera.gameObject.AddComponent<TavernGame.Scenes.GameMap.CameraManipulator.CameraManipulator>());
            // The level marker's art is placed under the map's _markerLevel. That field already
            // holds an object at this point, because Fill built it.
            Ui.Blank(new GameObject("markerArt")).AddComponent<TavernGame.Scenes.GameMap.CurrentLevelMarker>().transform.parent = Game.Get<GameObject>(map, "_markerLevel").transform;
            go.SetActive(true);
        }

        internal static void OpenMap()
        {
            // The hook builds the map when the Map scene loads, and the frames that follow let the
            // scene finish loading.
            Player.SceneLoading = name => { if (name == "Map") BuildMap(); };
            Main.ScenesManager.LoadScene("Map");
            Player.Run(240);
        }

        /// <summary>
        /// Levels are found by the name Level plus their number. A level the map did not build
        /// gives null.
        /// </summary>
        static TavernGame.Scenes.GameMap.LevelItem Level(int n) => GameObject.Find("Level" + n)?.GetComponent<TavernGame.Scenes.GameMap.LevelItem>();

        [Fact]
        public void TheLevelButtonRefusesALockedLevelAndEntersAnUnlockedOneForItsVegetables()
        {
            Ui.Start();
            var profile = ProfileManager.Instance.CurrentProfile;
            // Last finished level 3 and the tutorial switched off: Level4 is open and Level5 has
            // no button.
            profile.LastGameLevel = 3;
            profile.TutorialCurrentIndex = -1;
            profile.Tomato = 2;
            var cost = Ui.Prefab<TavernGame.Notifications.NotificationTypes.LevelEnterCost.LevelCost>(NotificationType.LevelVegetablesCost);
            // The cost window's item prefab gets a sprite before the window is made from the
            // prefab.
            Ui.Blank(Game.Get<Component>(cost, "_itemPrefab").gameObject);
            OpenMap();

            Assert.True(Level(5).Btn3d == null);
            Assert.Equal("Map", Application.loadedLevelName);

            // Clicking Level4 opens the cost window, and OK pays its cost. Two tomatoes become
            // one, which shows the level's tomato cost is 1.
            Level(4).Btn3d.OnMouseButtonClick();
            Ui.Settle();
            Ui.Click(Game.Get<ThreeStates_Button>(Ui.Head, "_btnOk"));
            Player.Run(120);

            Assert.Equal(1, profile.Tomato);
            Assert.Equal("Room", Application.loadedLevelName);
            var parameters = GlobalParameters.Instance.Parameters;
            // The first three parameters handed to the Room scene are Medium.xml, level 4 and 0.
            // Then come a TypeAttribute of type 1 and the values 80, 120 and 160.
            Assert.Equal(new object[] { "GameResources/XMLs/Levels/Medium.xml", 4, 0 }, parameters.Take(3));
            Assert.Equal(1, ((Tavern.Core.Resources.XmlProtocols.TypeAttribute)parameters[3]).Type);
            Assert.Equal(new object[] { 80, 120, 160 }, parameters.Skip(4));
        }

        [Fact]
        public void HoveringALevelShowsItsNameAndCostsUntilTheMouseLeaves()
        {
            Ui.Start();
            var profile = ProfileManager.Instance.CurrentProfile;
            profile.LastGameLevel = 3;
            profile.TutorialCurrentIndex = -1;
            profile.Tomato = 0;
            OpenMap();
            var button = Level(4).Btn3d;
            var tip = Ui.Asset<TavernGame.Scenes.GameMap.LevelToolTip.LevelItemToolTip>();
            Player.SetField(tip, "_itemPrefab", Ui.Asset<TavernGame.Scenes.GameMap.LevelToolTip.LevelItemToolTipResItem>().gameObject);
            Player.SetField(button, "_toolTipPrefab", tip.gameObject);

            // Hovers for 40 frames, so the tooltip has time to appear.
            for (int frame = 0; frame < 40; frame++) { button.OverObject(button.transform.position); Player.Step(); }
            var shown = UnityEngine.Object.FindObjectOfType<TavernGame.Scenes.GameMap.LevelToolTip.LevelItemToolTip>();
            var cost = shown.GetComponentInChildren<TavernGame.Scenes.GameMap.LevelToolTip.LevelItemToolTipResItem>();
            // Level4 is shown as localized string 124 followed by 5. It has no free-entry text and
            // one tomato as its cost. The red background is the one expected, since the profile
            // holds no tomatoes.
            Assert.Equal(Tavern.Core.Localizator.LocalizatorManager.Instance.GetString(124) + " 5", Game.Get<TextMesh>(shown, "_levelName").text);
            Assert.True(Game.Get<TextMesh>(shown, "_freeEnterText") == null);
            Assert.Equal("1", Game.Get<TextMesh>(cost, "_info").text);
            Assert.True(Game.Get<GameObject>(cost, "_greenBg") == null && Game.Get<GameObject>(cost, "_redBg") != null);
            Assert.Equal("tomatoPrefab(Clone)", Game.Get<Transform>(cost, "_container").GetChild(0).name);
            Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(TavernGame.Scenes.GameMap.LevelToolTip.LevelItemToolTip)));

            // Once the hover calls stop, two frames are enough for the tooltip to be removed.
            Player.Run(2);
            Assert.Null(UnityEngine.Object.FindObjectOfType<TavernGame.Scenes.GameMap.LevelToolTip.LevelItemToolTip>());
        }

        [Fact]
        public void HoveringAnEdgeScrollsTheCameraThatWayUntilTheMapsBoundAndNotUnderAWindow()
        {
            Ui.Start();
            var profile = ProfileManager.Instance.CurrentProfile;
            profile.TutorialCurrentIndex = -1;
            profile.MapCurrentScrollX = 75f;
            OpenMap();
            var camera = Camera.main.transform;
            void Hover(string corner, int frames) { for (int i = 0; i < frames; i++) { GameObject.Find(corner).SendMessage("OnMouseOver"); Player.Step(); } }

            // Five hover frames from x = 75 reach 75.8, which is 0.16 per frame.
            Hover("rightCorner", 5);
            Assert.Equal(75.8f, camera.position.x, 3);
            Hover("rightCorner", 20);
            // The camera stops where its half-width meets the bound: 85.32 − 16/9 × 5 ≈ 76.43.
            Assert.Equal(85.32f - 16f / 9f * 5f, camera.position.x, 3);

            // Toggling full screen on and off leaves the 900×600 window. The aspect becomes 1.5,
            // the stop moves to 85.32 − 7.5 = 77.82, and the corner's local x becomes 7.
            GlobalParameters.Instance.FullScreenOn = true;
            GlobalParameters.Instance.FullScreenOn = false;
            Hover("rightCorner", 20);
            Assert.Equal(85.32f - 1.5f * 5f, camera.position.x, 3);
            Assert.Equal(7f, GameObject.Find("rightCorner").transform.localPosition.x, 3);

            Ui.Prefab<TavernGame.Notifications.NotificationTypes.AlertWindow>(NotificationType.AlertWindow);
            Main.Notifications.Show(NotificationType.YesMessage, new Pack { Parameters = new object[] { "window" } }, () => { });
            Ui.Settle();
            // With a window on screen, hovering the left corner leaves the camera where it was.
            Hover("leftCorner", 20);
            Assert.Equal(85.32f - 1.5f * 5f, camera.position.x, 3);
        }

        [Fact]
        public void TrialStopsTheMapBeforeLevel16()
        {
            Ui.Start();
            ProfileManager.Instance.CurrentProfile.LastGameLevel = 20;
            ProfileManager.Instance.CurrentProfile.TutorialCurrentIndex = -1;
            // gameType is set before the map opens, so the map builds levels up to Level15 even
            // though the profile reaches level 20.
            GlobalParameters.gameType = GameType.Trial;
            OpenMap();

            Assert.NotNull(Level(15));
            Assert.Null(Level(16));
        }

        [Fact]
        public void EachScenesHudSettingsShowOrHideTheirOwnPartsAndThePanelFollowsTheProfile()
        {
            Ui.Start();
            var profile = ProfileManager.Instance.CurrentProfile;
            profile.TutorialCurrentIndex = -1;
            var parts = new[] { "Vegetables", "Gold", "Stars", "ShopBtn", "PauseBtn", "BagBtn", "MenuRoomBtn", "WardrobeBtn" };
            var views = new[] { "_vegetables", "_golds", "_stars", "_shopBtn", "_pauseBtn", "_bagBtn", "_menuRoomBtn", "_wardrobeBtn" };
            var gui = Main.GuiElements;
            var vegetables = Game.Get<Component>(gui, "_vegetables");
            // A hidden button's collider is off, so the mouse's ray passes it by.
            bool Shown(Component view) => view == vegetables ? Game.Get<Component>(view, "_tomato").gameObject.activeSelf
                : view.GetComponent<Collider2D>()?.enabled ?? !Game.Get<bool>(view, "_hided");
            // Parity 0 hides the even-indexed parts and parity 1 the odd ones, so across two loads
            // each part is both hidden and shown once.
            foreach (int hiddenParity in new[] { 0, 1 })
            {
                // Every other part hidden by the scene's settings, the others in the next scene.
                Player.SceneLoading = name =>
                {
                    MapTests.BuildMap();
                    var hud = new GameObject("Hud").AddComponent<TavernGame.Scenes.GuiElements.GuiElementsHideManager>();
                    // Each HideX field is set by reflection. When the scene starts, the HUD must
                    // follow these values alone, not what the previous scene left.
                    for (int i = 0; i < parts.Length; i++) hud.GetType().GetField("Hide" + parts[i]).SetValue(hud, i % 2 == hiddenParity);
                };
                Main.ScenesManager.LoadScene("Map");
                Player.Run(240);
                Assert.Equal(views.Select((v, i) => i % 2 != hiddenParity), views.Select(v => Shown(Game.Get<Component>(gui, v))));
            }

            // The profile's values are changed directly, then 120 frames pass. The HUD texts have
            // to pick the changes up without any event from the test.
            profile.Gold = 1234; profile.Star = 7;
            profile.Tomato = 1; profile.Corn = 2; profile.Carrots = 3; profile.Cheese = 4; profile.Egg = 5; profile.Meat = 6;
            Player.Run(120);
            string Text(object view) => Game.Get<TextMesh>(view, "_textMesh").text;
            Assert.Equal(new[] { "1234", "7" }, new[] { "_golds", "_stars" }.Select(v => Text(Game.Get<object>(gui, v))));
            Assert.Equal(new[] { "1", "2", "3", "4", "5", "6" }, new[] { "_tomato", "_corn", "_carrots", "_cheese", "_egg", "_meat" }.Select(v => Text(Game.Get<object>(vegetables, v))));
        }
    }

    public class ManagerTests
    {
        [Fact]
        public void TheTutorialAdvancesFromTheIntroToTheMapSteps()
        {
            Ui.Start();
            // Index 0 is the intro. Both tutorial window prefabs are filled before the map opens,
            // so the map can show the intro at once.
            ProfileManager.Instance.CurrentProfile.TutorialCurrentIndex = 0;
            Ui.Prefab<TavernGame.Notifications.NotificationTypes.Tutorial.IntroTutorialWindow>(NotificationType.TutorialInitWindow);
            Ui.Prefab<TavernGame.Notifications.NotificationTypes.Tutorial.TutorialNonStandardWindow>(NotificationType.TutorialNonStandardWindow);
            MapTests.OpenMap();

            Assert.IsType<TavernGame.Notifications.NotificationTypes.Tutorial.IntroTutorialWindow>(Ui.Head);
            Ui.Click(Game.Get<ThreeStates_Button>(Ui.Head, "_btnOk"));
            Ui.Settle();

            Assert.Equal(1, ProfileManager.Instance.CurrentProfile.TutorialCurrentIndex);
            Assert.IsType<TavernGame.Notifications.NotificationTypes.Tutorial.TutorialNonStandardWindow>(Ui.Head);
            // Clicking Level0 in the second step moves the manager's real index to 2 and leaves no
            // window shown.
            GameObject.Find("Level0").GetComponent<TavernGame.Scenes.GameMap.LevelItem>().Btn3d.OnMouseButtonClick();
            Player.Step();

            Assert.Equal(2, Links.Instance.TutorialManager.GetRealIndex);
            Assert.Null(Ui.Head);
        }

        [Fact]
        public void AnAchievementShowsItsBannerWhenItsValueReachesTheWinValue()
        {
            Ui.Start();
            var profile = ProfileManager.Instance.CurrentProfile;
            // The win value comes from the manager and is asserted at the end as 5000, so the
            // one-below case is 4999.
            int win = Main.AchManager.GetWinValue(Tavern.Core.Profiler.Data.AchTypes.Ach5);
            var icons = Game.Get<Transform>(Main.AchManager, "_achContainer");

            profile.Ach5_MoneySpent = win - 1;
            // One short of the win value shows no icon, even after a frame.
            Player.Step();
            Assert.Equal(0, icons.childCount);

            profile.Ach5_MoneySpent = win;
            Player.Run(60);
            Assert.Equal(1, icons.childCount);
            Assert.Equal(Tavern.Core.Localizator.LocalizatorManager.Instance.GetString(46), Game.Get<TextMesh>(Main.AchManager, "_achTitle").text);
            Assert.Equal(5000, win);
        }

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
            // ToList copies the keys first, because writing to the dictionary while enumerating
            // its own key collection would throw.
            foreach (var level in profile.CarnavalLevelHearts.Keys.ToList()) profile.CarnavalLevelHearts[level] = 3;
            // The flag is set again after the hearts change, since the first set, made before the
            // rule held, showed nothing.
            profile.Ach15_Carnival = true;
            Player.Run(60);
            Assert.Equal((1, Tavern.Core.Localizator.LocalizatorManager.Instance.GetString(56)), (icons.childCount, Title()));

            // Levels without a lost guest: the awards screen opens this one at 5, the banner comes at the same count,
            // queued behind the one on screen.
            profile.Ach11_LevelsNoClientLose = 4;
            profile.Ach11_LevelsNoClientLose = 5;
            // Six seconds of frames let the carnival banner leave before the new banner's title is
            // read, so one icon shows again.
            Player.Run(60 * 6);
            Assert.Equal((1, Tavern.Core.Localizator.LocalizatorManager.Instance.GetString(52)), (icons.childCount, Title()));
        }

        [Fact]
        public void ACheatWordTypedFiresItsCheat()
        {
            Ui.Start();
            new GameObject("Cheats").AddComponent<Tavern.Core.Cheats.GoldCheat>();
            int gold = ProfileManager.Instance.CurrentProfile.Gold;
            void Type(string word)
            {
                foreach (var c in word)
                {
                    // Each character becomes the KeyCode of the same name in upper case, for
                    // example 'g' becomes KeyCode.G, with one frame per key press.
                    Input.SetKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), c.ToString().ToUpper()));
                    Player.Step();
                }
            }

            // A single wrong letter inside the word leaves the gold unchanged. The correct word
            // then adds exactly 10000.
            Type("givemethemonxey");
            Assert.Equal(gold, ProfileManager.Instance.CurrentProfile.Gold);

            Type("givemethemoney");
            Assert.Equal(gold + 10000, ProfileManager.Instance.CurrentProfile.Gold);
        }
    }

    public class ShopTests
    {
        /// <summary>The Shop scene's root with its shelves, modules and icon prefabs.</summary>
        internal static void BuildShop()
        {
            var go = new GameObject("Shop");
            // Kept inactive while its prefabs are set, so the shop starts with its icons and
            // positions in place.
            go.SetActive(false);
            var shop = Ui.Fill(go.AddComponent<TavernGame.Scenes.Shop.ShopManager>());
            var structType = typeof(TavernGame.Scenes.Shop.ShopManager).GetNestedType("ItemStruct", BindingFlags.NonPublic);
            var icons = (IList)Activator.CreateInstance(typeof(System.Collections.Generic.List<>).MakeGenericType(structType));
            // Distinct drops repeated values, because Enum.GetValues lists an aliased enum value
            // once for each of its names.
            foreach (var type in Enum.GetValues(typeof(ItemsShelfType)).Cast<ItemsShelfType>().Distinct())
            {
                var item = Activator.CreateInstance(structType);
                structType.GetField("Type").SetValue(item, type);
                structType.GetField("GO").SetValue(item, Ui.Blank(Ui.Asset(type.ToString())));
                icons.Add(item);
            }
            Player.SetField(shop, "_itemShelfPrefabs", icons);
            // Six zero positions for each side of the shop.
            Player.SetField(shop, "_leftHardCodePos", Enumerable.Repeat(Vector3.zero, 6).ToList());
            Player.SetField(shop, "_rightHardCodePos", Enumerable.Repeat(Vector3.zero, 6).ToList());
            var blockStar = Ui.Asset<Assets.Scripts.Tavern.Scenes.Shop.BlockStar>();
            Ui.Asset<TextMesh>(blockStar.transform);
            Player.SetField(shop, "_blockStarPrefab", blockStar.gameObject);
            new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            go.SetActive(true);
        }

        internal static void Buy(string item)
        {
            // Pressing an item's button selects it in the buying module. The buy button then pays
            // for the amount shown.
            GameObject.Find("Item_" + item).GetComponent<TavernGame.Scenes.Shop.Shelf.ShelfItem>().ItemBtn.OnMouseButtonDown();
            Ui.Click(Game.Get<ThreeStates_Button>(UnityEngine.Object.FindObjectOfType<TavernGame.Scenes.Shop.Modules.BuyingModule>(), "_btnBuy"));
        }

        /// <summary>The shop opened for a profile past the given zero-based level, with its stars and gold.</summary>
        static User OpenShop(int lastLevel, int stars, int gold, Action<User> owned = null)
        {
            Ui.Start();
            var profile = ProfileManager.Instance.CurrentProfile;
            profile.LastGameLevel = lastLevel;
            profile.Star = stars;
            profile.Gold = gold;
            // The owned callback runs after level, stars and gold are set but before the scene
            // loads, so the shop builds its shelves from the finished profile.
            owned?.Invoke(profile);
            Player.SceneLoading = name => { if (name == "Shop") BuildShop(); };
            Main.ScenesManager.LoadScene("Shop");
            Player.Run(180);
            return profile;
        }

        static TavernGame.Scenes.Shop.Shelf.ShelfItem Item(string name) => GameObject.Find("Item_" + name)?.GetComponent<TavernGame.Scenes.Shop.Shelf.ShelfItem>();
        /// <summary>
        /// An item is open only when both its own collider and its button's collider are enabled.
        /// </summary>
        static bool Open(string name) => Game.Get<Collider>(Item(name), "_collider").enabled && Item(name).ItemBtn.GetComponent<Collider>().enabled;
        static string Price(string name) => Game.Get<TextMesh>(Item(name), "_coinsViewValue").text;

        [Fact]
        public void TheShopSellsAnItemAndAnUpgradeForGoldAndRefusesWithoutIt()
        {
            var profile = OpenShop(10, 5, 200);

            // A carrot costs 20 (200 → 180) and the chair 150 (180 → 30). The 30 left cannot pay
            // for the table, so it stays unbought. The first carrot after that leaves 10, and the
            // second carrot is refused.
            Buy("Carrots");
            Assert.Equal(1, profile.Carrots);
            Assert.Equal(180, profile.Gold);

            Buy("B1Chair");
            Assert.True(profile.RoomUpgrades[0][Tavern.Core.Profiler.Data.UpgradableObjects.Chair]);
            Assert.Equal(30, profile.Gold);
            Assert.Equal(1, profile.Ach12_BuyUprades);

            Buy("B1Table");
            Buy("Carrots");
            Buy("Carrots");
            Assert.False(profile.RoomUpgrades[0][Tavern.Core.Profiler.Data.UpgradableObjects.Table]);
            Assert.Equal(2, profile.Carrots);
            Assert.Equal(10, profile.Gold);
        }

        [Fact]
        public void IngredientsOpenByLevelAndUpgradesByStarsUnderTheirBuildingsTabWithTheOwnedOnesBlocked()
        {
            // The profile owns the first building's table and the second building's chair, and has
            // 24 stars.
            OpenShop(3, 24, 1000, p => { p.RoomUpgrades[0][UpgradableObjects.Table] = true; p.RoomUpgrades[1][UpgradableObjects.Chair] = true; });
            // Corn comes with the fourth level (LastGameLevel 3), carrots with the eighth.
            Assert.True(Open("Corn"));
            Assert.False(Open("Carrots"));
            // The eatery's tab opens first; its owned table is blocked, its 15-star entrance open.
            Assert.Equal("...", Price("B1Table"));
            Assert.False(Open("B1Table"));
            Assert.True(Open("B1Entrance"));
            Assert.Null(Item("B2Chair"));

            // The barrel button switches to the second building's tab: its items replace the first
            // building's, and its bar stays locked behind a star count of 28.
            Ui.Click(Game.Get<ThreeStates_Button>(UnityEngine.Object.FindObjectOfType<TavernGame.Scenes.Shop.Modules.UpgradesModule>(), "_barrelBtn"));
            Assert.Null(Item("B1Chair"));
            Assert.Equal("...", Price("B2Chair"));
            Assert.True(Open("B2Table"));
            Assert.False(Open("B2Bar"));
            Assert.Equal("28", Item("B2Bar").GetComponentInChildren<Assets.Scripts.Tavern.Scenes.Shop.BlockStar>().GetComponentInChildren<TextMesh>().text);
        }

        [Fact]
        public void TheAmountGrowsToWhatTheGoldPaysTheSellerThanksAndABoughtUpgradeIsNotSoldAgain()
        {
            var profile = OpenShop(3, 5, 50);
            var buying = UnityEngine.Object.FindObjectOfType<TavernGame.Scenes.Shop.Modules.BuyingModule>();
            string Bill() => Game.Get<TextMesh>(buying, "_amountText").text + "x=" + Game.Get<TextMesh>(buying, "_costText").text;
            var corn = Item("Corn").ItemBtn;
            corn.OnMouseButtonDown();
            // Corn is 15 each with 50 gold. A second press on corn plus the plus button gives 3
            // for 45. Another press stays at 3, because 4 would cost 60. Minus goes back to 2 for
            // 30, and buying leaves 50 − 30 = 20.
            Assert.Equal("1x=15", Bill());
            corn.OnMouseButtonDown();
            Ui.Click(Game.Get<ThreeStates_Button>(buying, "_btnPlus"));
            Assert.Equal("3x=45", Bill());
            corn.OnMouseButtonDown();
            Assert.Equal("3x=45", Bill());
            Ui.Click(Game.Get<ThreeStates_Button>(buying, "_btnMinus"));
            Assert.Equal("2x=30", Bill());
            Ui.Click(Game.Get<ThreeStates_Button>(buying, "_btnBuy"));
            Assert.Equal((2, 20), (profile.Corn, profile.Gold));
            var seller = UnityEngine.Object.FindObjectOfType<TavernGame.Scenes.Shop.Seller.Seller>();
            // Says waits 30 frames, then returns the bubble's text, or null while the bubble is
            // hidden.
            string Says(string bubble) { Player.Run(30); var b = Game.Get<Component>(seller, bubble); return b.gameObject.activeSelf ? Game.Get<TextMesh>(b, "_textMesh").text : null; }
            Assert.Equal("A fine choice! Thank you!", Says("_leftBubble"));

            profile.Gold = 500;
            Buy("B1Chair");
            // The chair costs 500 − 350 = 150. Once bought, it shows "..." and its button no
            // longer takes clicks.
            Assert.Equal(350, profile.Gold);
            Assert.Equal("A fine choice! Thank you!", Says("_rightBubble"));
            Assert.Equal("...", Price("B1Chair"));
            Assert.False(Item("B1Chair").ItemBtn.GetComponent<Collider>().enabled);
        }
    }

    public class CollectionTests
    {
        [Fact]
        public void TheFirstStarOfACollectionLevelGivesItsPieceAndShowsItAmongThoseOwned()
        {
            Room.Enter("Medium.xml");
            Ui.Collections(Ui.Prefab<TavernGame.Notifications.NotificationTypes.Collections.GettingCollectionItem>(NotificationType.OnCollectionPiece));
            var profile = ProfileManager.Instance.CurrentProfile;
            // Level 1 already holds piece 0 of collection 1, so the piece won next belongs to the
            // same collection.
            profile.Collections.Add(1, new User.CollectionByLevel { CollectionType = 1, PieceNumber = 0 });

            // Adding the gold of level 3's first star is the change the test expects to award that
            // level's collection piece.
            profile.Gold += Room.Map().Buildings[0].Levels[3].StarsRewards.GoldForTheStar.FirstStar;
            Ui.Settle(90);

            Assert.Equal(1, profile.Collections[3].CollectionType);
            var pieces = Game.Get<GameObject[]>(Game.Get<object>(Ui.Head, "_itemsContainer"), "_pieces");
            // Two of the four pieces are fully opaque and two are transparent: the one already
            // held and the one just won. While the window is open the time scale is 0; OK restores
            // it to 1.
            Assert.Equal(new[] { 1f, 1f, 0f, 0f }, pieces.Select(p => p.GetComponent<SpriteRenderer>().color.a));
            Assert.Equal(0f, Time.timeScale);

            Ui.Click(Game.Get<ThreeStates_Button>(Ui.Head, "_btnOk"));
            Assert.Equal(1f, Time.timeScale);
            Assert.Null(Ui.Head);
        }

        [Fact]
        public void TheBagShowsACollectionsOwnedPiecesAndPagesToAFinishedOne()
        {
            Ui.Start();
            var profile = ProfileManager.Instance.CurrentProfile;
            profile.TutorialCurrentIndex = -1;
            // One piece of the first collection, all four of the second.
            for (int level = 1; level < 6; level++) profile.Collections.Add(level, new User.CollectionByLevel { CollectionType = level == 1 ? 1 : 2 });
            var window = Ui.Collections(Ui.Prefab<TavernGame.Notifications.NotificationTypes.Collections.AllCollectionsWindow.AllCollections>(NotificationType.ShowAllCollections));
            // The map's scene holds the HUD's settings: there the bag is shown.
            Player.SceneLoading = name => { MapTests.BuildMap(); new GameObject("Hud").AddComponent<TavernGame.Scenes.GuiElements.GuiElementsHideManager>().HideBagBtn = false; };
            Main.ScenesManager.LoadScene("Map");
            Player.Run(240);
            var bag = Game.Get<ThreeStates_Button>(Main.GuiElements, "_bagBtn");
            // The bag button's collider is enabled in this scene, so clicks reach it.
            Assert.True(bag.GetComponent<Collider2D>().enabled);

            Ui.Click(bag);
            Ui.Settle();
            var partial = Game.Get<Component>(Ui.Head, "_itemsContainer");
            // Every container holds exactly one clone, whose name tells which art was placed
            // there. Single fails if a container holds none or several.
            string[] Shown(Component holder, params string[] parts) => parts.Select(part => Game.Get<Transform>(holder, part).Cast<Transform>().Single().name).ToArray();
            // Collection 1 shows its first piece, three noItem placeholders and its composed
            // picture, and its description starts with "1: ".
            Assert.Equal(new[] { "1Item1(Clone)", "noItemPrefab(Clone)", "noItemPrefab(Clone)", "noItemPrefab(Clone)", "1Composed(Clone)" }, Shown(partial, "_container1", "_container2", "_container3", "_container4", "_mainContainer"));
            Assert.StartsWith("1: ", Game.Get<TextMesh>(Ui.Head, "_descriptionMess").text);

            Ui.Click(Game.Get<ThreeStates_Button>(Ui.Head, "_btnLeft"));
            Ui.Click(Game.Get<ThreeStates_Button>(Ui.Head, "_btnRight"));
            // After left then right, the partial view is hidden and only collection 2's composed
            // picture is shown, with a description that starts with "2: ".
            Assert.False(partial.gameObject.activeSelf);
            Assert.Equal(new[] { "2Composed(Clone)" }, Shown(Ui.Head, "_mainContainer"));
            Assert.StartsWith("2: ", Game.Get<TextMesh>(Ui.Head, "_descriptionMess").text);
        }
    }
}
