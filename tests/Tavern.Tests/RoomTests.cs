/*
 * Drives the game's Room and Carnival scenes frame by frame through Player and checks how they
 * play, with xUnit. The static Room class starts a fresh game for a returning player and builds
 * each scene's root objects. It also supplies the art that bundle and Resources loading hand over,
 * and enters a level the way the map or the bonus window does. After a build, its Builder, Garcon
 * and Cook fields hold that scene's characters. RoomTests seats, serves and bills customers by
 * calling the components' click and drag handlers directly, stepping frames with RunUntil until
 * the expected state is reached. Every test must call Room.Enter or Room.EnterCarnival first,
 * because that call resets the profile, the singletons and the world the helpers read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Tavern.Common.Unity.Utils;
using Tavern.Core;
using Tavern.Core.Bots.Garcon;
using Tavern.Core.Bots.Peoples.Bosses.Debauchee;
using Tavern.Core.Bots.Peoples.Bosses.Rogue;
using Tavern.Core.Bots.Peoples.Bosses.Thief;
using Tavern.Core.Bots.Peoples.Cook;
using Tavern.Core.Bots.Peoples.Customers;
using Tavern.Core.Bots.Peoples.Musician;
using Tavern.Core.Profiler;
using Tavern.Core.Profiler.Data;
using Tavern.Core.Resources;
using Tavern.Core.Resources.Tasks;
using Tavern.Core.Resources.XmlProtocols;
using TavernGame.Scenes.GameMap;
using TavernGame.Scenes.Room;
using TavernGame.Scenes.Room.AdditionalElements;
using TavernGame.Scenes.Room.AdditionalElements.Carnival;
using TavernGame.Scenes.Room.AdditionalElements.Carnival.Components;
using TavernGame.Scenes.Room.AdditionalElements.Carnival.FoodMachines;
using TavernGame.src.Notifications.NotificationTypes.Bonus;
using TavernGame.Scenes.Room.Builders;
using TavernGame.Scenes.Room.Customers;
using TavernGame.Scenes.Room.Customers.GuiElements;
using TavernGame.Scenes.Room.RoomContainers;
using TavernGame.Scenes.Room.RoomContainers.Bench;
using TavernGame.Scenes.Room.RoomContainers.Chair;
using TavernGame.Scenes.Room.RoomContainers.Entrance;
using UnityEngine;
using Xunit;
using M = Tavern.Common.Unity.Utils.BundleMarker3D.MarkerTypes;
using Button2D = Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton.ThreeStates_Button;

namespace Tavern.Tests
{
    /// <summary>
    /// The Room scene as the engine would load it: its root objects (builders, cook, waiter, musician,
    /// waiting zone, stars watcher) with their serialized fields, and the art's markers and children
    /// that the asset bundles and Resources prefabs would hold. The level is entered from Map.xml
    /// through ButtonLevel3D, as the map does.
    /// </summary>
    internal static class Room
    {
        /// <summary>
        /// Each scene build sets these again: BuildGarcon sets Garcon, and BuildScene sets Builder
        /// and Cook. BuildCarnivalScene sets only Garcon, so in the carnival the other two keep
        /// whatever an earlier room left in them.
        /// </summary>
        public static RoomBuilder Builder;
        public static GarconBehaviour Garcon;
        public static CookBehaviour Cook;

        /// <summary>A returning player past the tutorial in a fresh game, with the art of the room's bundles and prefabs.</summary>
        private static User Begin()
        {
            // Destroys the world a previous test left, so that its objects' OnDestroy handlers
            // detach from the shared singletons before Game.Start runs.
            Unload();
            // Cleared here so that Enter's wait loop cannot end early on a flag left over from an
            // earlier scene.
            Built = false;
            Game.Start(300);
            // A returning player: the config names a profile, and the game starts again with it.
            ProfileManager.Instance.GameConfig.PlayersName.Add("Tester");
            ProfileManager.Instance.GameConfig.CurrentPlayerName = "Tester";
            // The config is saved before the world is thrown away, so the game started again below
            // reads a config that already names the profile.
            ProfileManager.Instance.SaveConfig();
            // The first world only served to write the config. It is destroyed, and the game runs
            // again through Player with the saved name in place.
            Unload();
            Player.Reset();
            // The static _instance of TavernGame.Main is cleared through reflection, so a
            // destroyed Main from the first start is not returned when the Init scene built below
            // makes its own.
            typeof(TavernGame.Main).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            // Objects of the old worlds that never leave the profiles (the GUI's views) are gone.
            ((List<eSavca.Observer.ChangedEventHandler>)typeof(eSavca.Observer.EObject).GetField("_listeners", BindingFlags.Instance | BindingFlags.NonPublic)
                .GetValue(ProfileManager.Instance)).RemoveAll(h => h.Target is UnityEngine.Object o && o == null);
            // The scenes are registered before the Init scene is built, so later loads by scene
            // name can be matched against Program.Scenes.
            Player.RegisterScenes(Program.Scenes);
            Program.BuildInitScene();
            // The level progress bar's gold scrolls, as the Init scene's art holds them: beside their
            // containers, which clear their own children when they are filled.
            foreach (var value in TavernGame.Main.GuiElements.transform.root.GetComponentsInChildren<TavernGame.Scenes.GuiElements.LevelProgressBar.ItemCountValue>(true))
            {
                Ui.Fill(value);
                value.transform.parent = value.transform.parent.parent;
            }
            // 300 frames is five seconds at the 60 frames per second that RunSeconds counts. The
            // profile is read and changed only after these frames.
            Player.Run(300);
            // A player past the tutorial who has seen every tip.
            var profile = ProfileManager.Instance.CurrentProfile;
            // Changed only after the Init scene has run, so the edits land on the profile the game
            // loaded and not on a default one.
            profile.TutorialCurrentIndex = -1;
            profile.PlayVideoBoss1 = profile.PlayVideoBoss2 = profile.PlayVideoBoss3 = false;
            // Every public bool field whose name starts with Info is treated as a tip flag and set
            // to true. Tip fields added later under that naming are covered with no change here.
            foreach (var tip in profile.GetType().GetFields().Where(f => f.Name.StartsWith("Info") && f.FieldType == typeof(bool)))
                tip.SetValue(profile, true);
            Assert.NotNull(ProfileManager.Instance.CurrentProfile);
            // From here on, every asset a bundle delivers passes through Art. Because this is set
            // after the Init frames, only the loads that follow go through it.
            Player.BundleLoading = Art;
            // The Resources prefabs the customers use are completed now, before any level asks for
            // them.
            ResourcesPrefabs();
            return profile;
        }

        /// <summary>Starts the game, enters the first map level with the given layout file and runs until the room is built.</summary>
        public static void Enter(string layout, Action<User> prepare = null)
        {
            // Begin returns the current profile. prepare receives it after the Room hook is set
            // but before the level is chosen and clicked, so a test can set gold, upgrades or
            // unlocked buildings that the level then reads.
            var profile = Begin();
            // When the game asks Player to load the scene named Room, BuildScene creates its root
            // objects. The hook ignores any other name.
            Player.SceneLoading = name => { if (name == "Room") BuildScene(); };
            prepare?.Invoke(profile);

            // The castle is entered through its own map button type, ButtonMG3D, with building
            // number 6, instead of being looked up among the buildings' levels.
            if (layout == "Castle.xml")
            {
                // The castle: the map's castle building (number 6), entered without its film.
                profile.PlayVideoEndPart = false;
                var castle = new GameObject("Castle").AddComponent<ButtonMG3D>();
                castle.Initialize(0, 0, 0, 0, 6, Map().Castle);
                castle.OnMouseButtonClick();
            }
            else
            {
                var button = new GameObject("Level").AddComponent<ButtonLevel3D>();
                LevelProps props = null;
                int building = 0;
                // Lists every level of every building in map order, each paired with its
                // building's type. For example, two buildings of three levels each give indices 0
                // to 5, and the index found is the level's number on the map.
                var all = Map().Buildings.SelectMany(b => b.Levels.Select(l => (b.Type, l))).ToList();
                // The level is matched on the end of its XmlLink, so a layout name must be unique
                // across all buildings. If nothing matches, FindIndex gives -1 and the indexing on
                // the next line throws.
                int level = all.FindIndex(l => l.l.XmlLink.EndsWith("/" + layout));
                (building, props) = all[level];
                // The map lists the levels up to this one in the profile's stars.
                for (int l = 0; l <= level; l++)
                    profile.LevelStarsCollected.Add(l, new List<bool>(3) { false, false, false });
                // The button gets the layout's link, its map index as the level number, the
                // building type and the star thresholds.
                button.Initialize(props.XmlLink, 0, 0, 0, 0, 0, 0, level, building, props.StarsRewards);
                // The click starts the load that ends in the Room hook set above.
                button.OnMouseButtonClick();
            }
            // Steps at most 600 frames, ten seconds of play, for the customers builder's event to
            // set Built.
            for (int i = 0; i < 600 && !Built; i++) Player.Step();
            Assert.True(Built, "the room was not built");
        }

        /// <summary>
        /// Set true only by the listener a scene build adds, and cleared at every Begin and every
        /// scene build.
        /// </summary>
        public static bool Built;

        /// <summary>
        /// The world's objects go as quitting would take them, so their OnDestroy leaves the game's
        /// singletons (profiles, event stream) before the next world starts.
        /// </summary>
        private static void Unload()
        {
            // Only root transforms are destroyed, since destroying a root takes all its children
            // with it.
            foreach (var t in UnityEngine.Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>().Where(t => t.parent == null))
                UnityEngine.Object.Destroy(t.gameObject);
            // Object.Destroy takes effect at the end of the frame. One step is run so the objects
            // and their OnDestroy calls are done before the caller goes on.
            Player.Step();
        }

        public static MapProtocol Map()
        {
            // Filled by the task's callback. The method returns whatever map holds when CreateTask
            // returns, so it returns a protocol only if the callback ran during that call, and
            // null otherwise.
            MapProtocol map = null;
            // Map.xml is read from the app data folder's GameResources/XMLs. The ticket carries
            // the parsed protocol back as its Data.
            TaskManager.Instance.CreateTask(new TaskDescription(TaskType.Xml, Settings.AppDataPath + "GameResources/XMLs/Map.xml", new MapProtocol(), new TaskTicket("map")),
                (s, e) => map = (MapProtocol)((TaskTicket)((ATask)e.Data).DataHolding).Data);
            return map;
        }

        public static void RunSeconds(float seconds)
        {
            // Converts seconds to frames at 60 per second and truncates the result. For example,
            // 2.5 s runs 150 frames, 0.2 s runs 12, and 0.01 s runs none.
            Player.Run((int)(seconds * 60));
        }

        // ---- the scene's root objects ----

        private static void BuildScene()
        {
            // Reset before building, so that Enter waits for this build's event and not an earlier
            // one.
            Built = false;
            // A new listener is added on every build and is never removed. Built turns true once
            // the room's customers builder announces its initialization.
            Tavern.Common.EventSystem.Streams.GameStream.AddEventListener(Tavern.Common.EventSystem.Streams.GameStreamEvent.InitializeCustomersBuilder, e => Built = true);

            var root = new GameObject("Room");
            // The root stays inactive while components are added, so their Awake and OnEnable run
            // only at SetActive(true) below. By then every serialized field has been set, as it
            // would be in a loaded scene.
            root.SetActive(false);
            // The waiter is built first because the builder's _garconCharacter field below takes
            // the GarconBehaviour that BuildGarcon creates.
            BuildGarcon(root);

            var cookGO = Child(root, "Cook");
            // A Model child with an Animation is added before the behaviour itself. Every
            // character built here and in Bot follows this order.
            Child(cookGO, "Model").AddComponent<Animation>();
            Cook = cookGO.AddComponent<CookBehaviour>();
            // An empty list of animation collectors, so the field is set rather than null.
            Cook.AnimationsList = new List<CookAnimationCollector>();
            // Ui.Fill completes the component's remaining serialized fields and returns the
            // component. That is why its result is passed straight on in other calls.
            Ui.Fill(Cook);

            var musicianGO = Child(root, "Musician");
            Child(musicianGO, "Model").AddComponent<Animation>();
            var musician = musicianGO.AddComponent<MusicBehaviour>();
            musician.AnimationsList = new List<MusicAnimationCollector>();
            Ui.Fill(musician);

            var builderGO = Child(root, "RoomBuilder");
            Builder = builderGO.AddComponent<RoomBuilder>();
            // Private serialized fields are set by name through Player.SetField. Renaming one in
            // RoomBuilder breaks these calls at run time, not at compile time.
            Player.SetField(Builder, "_bgContainer", Child(root, "Bg").transform);
            Player.SetField(Builder, "_cookCharacter", Cook);
            Player.SetField(Builder, "_garconCharacter", Garcon);
            Player.SetField(Builder, "_musician", musician);
            // The prince prefab holds the castle's impression manager and its bar.
            var prince = Prefab("Prince");
            // The prince is an asset, so Child makes its parts assets too, and the whole prefab
            // stays out of the scene.
            var bar = Child(prince, "ImpressionBar").AddComponent<TavernGame.Scenes.Room.AdditionalElements.Castle.ProgressBar>();
            var scaler = Child(bar.gameObject, "BarScaler");
            scaler.AddComponent<MeshRenderer>();
            // The bar's _barScaller gets the scaler object, which carries a MeshRenderer.
            Player.SetField(bar, "_barScaller", scaler);
            // The impression manager receives its bar before the prince prefab is handed to the
            // builder.
            Player.SetField(Child(prince, "Impression").AddComponent<TavernGame.Scenes.Room.AdditionalElements.Castle.PrinceImpressionManager>(), "_progressBar", bar);
            Player.SetField(Builder, "_princePrefab", prince);

            // The customers builder gets the head prefab it makes customers from, and the room's
            // camera.
            var customers = Child(root, "CustomersBuilder").AddComponent<CustomersBuilder>();
            var head = Prefab("CustomerHead");
            Player.SetField(customers, "_customerHeadPrefab", head.AddComponent<CustomerController>());
            Player.SetField(customers, "_roomCamera", Child(root, "Camera").AddComponent<Camera>());

            Child(root, "WaitingZone").AddComponent<WaitingZone>();
            Child(root, "StarsRewardWatcher").AddComponent<StarsRewardWatcher>();
            // Activating the root wakes every component added above together, with all their
            // fields already set.
            root.SetActive(true);
        }

        /// <summary>
        /// Starts the game and enters the carnival level through the bonus window's carnival tab, as
        /// the player does; runs until the carnival is built.
        /// </summary>
        public static void EnterCarnival(int level)
        {
            // Begin resets the world and returns the profile. The unlocked carnival level is set
            // before the tab below is activated.
            var profile = Begin();
            profile.CarnavalLevelUnlocked = level;
            // This hook builds only the scene named Carnival.
            Player.SceneLoading = name => { if (name == "Carnival") BuildCarnivalScene(); };
            // The button asset gets three heart sprites as its _hearts. The numbers 1 to 3 only
            // count them.
            var button = Ui.Asset<CarnavalBtn>();
            Player.SetField(button, "_hearts", new[] { 1, 2, 3 }.Select(i => Ui.Asset<SpriteRenderer>(button.transform)).ToArray());
            // The tab starts inactive so that Carnaval's _btnPrefab is set before the component
            // wakes on activation.
            var tab = new GameObject("Carnaval");
            tab.SetActive(false);
            Player.SetField(tab.AddComponent<Carnaval>(), "_btnPrefab", button.gameObject);
            tab.SetActive(true);
            // Runs one frame for the tab to create its level buttons from the prefab.
            Player.Step();
            // Exactly one button must carry the given _level. Single throws if none or several do.
            Ui.Click(tab.GetComponentsInChildren<CarnavalBtn>().Single(b => b._level == level));
            // Uses the same ten-second limit as Enter.
            for (int i = 0; i < 600 && !Built; i++) Player.Step();
            Assert.True(Built, "the carnival was not built");
        }

        /// <summary>The Carnival scene: the waiter, the three food machines, the hearts, the builders and the waiting zone.</summary>
        private static void BuildCarnivalScene()
        {
            Built = false;
            // The carnival counts as built when its own customers builder raises
            // InitializeCarnivalCustomersBuilder.
            Tavern.Common.EventSystem.Streams.GameStream.AddEventListener(Tavern.Common.EventSystem.Streams.GameStreamEvent.InitializeCarnivalCustomersBuilder, e => Built = true);
            var root = new GameObject("Carnival");
            root.SetActive(false);
            BuildGarcon(root);
            // Only the waiter and the carnival builder are made here. The carnival scene gets no
            // cook and no musician.
            var builder = Child(root, "CarnivalBuilder").AddComponent<CarnivalBuilder>();
            Player.SetField(builder, "_garconCharacter", Garcon);
            // Pairs each machine type with the builder field that takes it. Each machine gets the
            // waiter and is filled before being stored on the builder.
            foreach (var (field, type) in new[] { ("_meatMachine", typeof(MeatMachine)), ("_honeyMachine", typeof(HoneyMachine)), ("_popcornMachine", typeof(PopcornMachine)) })
            {
                var machine = Child(root, type.Name).AddComponent(type);
                Player.SetField(machine, "_garcon", Garcon);
                Player.SetField(builder, field, Ui.Fill(machine));
            }
            // The heart prefab, filled as a HeartLife, is what the end manager on the Hearts
            // object receives as _heartPrefab.
            var heart = Prefab("Heart");
            Ui.Fill(heart.AddComponent<HeartLife>());
            var end = Child(root, "Hearts").AddComponent<CarnivalLevelEndManager>();
            Player.SetField(end, "_heartPrefab", heart);
            Player.SetField(builder, "_endManager", end);
            // The carnival's table prefab holds its chairs.
            var table = (GameObject)UnityEngine.Resources.Load("CarnivalPrefabs/Table");
            // Registering the table as an asset makes the chairs Child adds below assets as well.
            Assets.Add(table);
            // Makes two chairs, each with a collider child, a ChairAssHolder marker and a
            // ChairSittingZone.
            for (int i = 0; i < 2; i++)
            {
                var chair = Child(table, "Chair");
                Child(chair, "Collider").AddComponent<BoxCollider>();
                Marker(chair, M.ChairAssHolder);
                chair.AddComponent<ChairSittingZone>();
            }
            // The carnival's customers builder gets its own head prefab and camera, as the room's
            // builder does.
            var customers = Child(root, "CustomersBuilder").AddComponent<CarnivalCustomersBuilder>();
            Player.SetField(customers, "_customerHeadPrefab", Prefab("CustomerHead").AddComponent<CustomerController>());
            Player.SetField(customers, "_roomCamera", Child(root, "Camera").AddComponent<Camera>());
            Child(root, "WaitingZone").AddComponent<WaitingZone>();
            root.SetActive(true);
        }

        /// <summary>
        /// Shared by both scenes. It sets Room.Garcon, which every waiter check in the tests reads.
        /// </summary>
        private static void BuildGarcon(GameObject root)
        {
            var garconGO = Child(root, "Garcon");
            // The Seeker and CharacterController are on the object before GarconBehaviour is
            // added.
            garconGO.AddComponent<Seeker>();
            garconGO.AddComponent<CharacterController>();
            Child(garconGO, "Model").AddComponent<Animation>();
            Garcon = garconGO.AddComponent<GarconBehaviour>();
            Garcon.AnimationsList = new List<GarconAnimationCollector>();
            // The mark and the order paper are prefab assets, while the plate containers and plate
            // models are children of the waiter in the scene.
            var mark = Prefab("GarconMark");
            mark.AddComponent<MeshRenderer>();
            mark.AddComponent<GarconMark>();
            Player.SetField(Garcon, "_garconMark", mark);
            Player.SetField(Garcon, "RPlateContainer", Child(garconGO, "RPlate").transform);
            Player.SetField(Garcon, "RPlateModel", Child(garconGO, "RPlateModel"));
            Player.SetField(Garcon, "LPlateContainer", Child(garconGO, "LPlate").transform);
            Player.SetField(Garcon, "LPlateModel", Child(garconGO, "LPlateModel"));
            Player.SetField(Garcon, "OrderPaper", Prefab("OrderPaper"));
        }

        // ---- art: what the asset bundles and Resources prefabs hold ----

        private static void Art(string name, GameObject asset)
        {
            // Every delivered asset is registered first, so all children added below through Child
            // and Marker become assets as well.
            Assets.Add(asset);
            // Every asset except the background gets a child named Collider with a BoxCollider.
            if (name != "bg") Child(asset, "Collider").AddComponent<BoxCollider>();
            switch (name)
            {
                case "bg":
                    // The background gets one 2D container marker each for window, entrance and
                    // wall decor, named after its type.
                    foreach (var type in new[] { BundleMarker2D.ContainerTypes.Window, BundleMarker2D.ContainerTypes.Entrance, BundleMarker2D.ContainerTypes.WallDecor })
                        Child(asset, type.ToString()).AddComponent<BundleMarker2D>().ContainerType = type;
                    break;
                case "barcounter":
                case "barcounter_up":
                    // BarDishContainer appears three times in this list, which gives the counter
                    // three dish markers. The other marker types appear once each.
                    foreach (var t in new[] { M.BarCookContainer, M.BarDishContainer, M.BarDishContainer, M.BarDishContainer, M.BarDrinksContainer, M.BarSnaksContainer, M.BarSweetmeatsContainer, M.BarTwisterContainer, M.Boss2Container, M.Boss2TeleportToPoint })
                        Marker(asset, t);
                    break;
                case "twister":
                    Marker(asset, M.BarTwister_Rotator);
                    Marker(asset, M.BarTwister_PaperContainer);
                    Marker(asset, M.BarTwister_PaperObject);
                    break;
                case "candies":
                    Marker(asset, M.BasketCandies_Candy);
                    Marker(asset, M.BasketCandies_Collider);
                    break;
                case "snacks":
                    Marker(asset, M.Snacks_Food);
                    Marker(asset, M.Snacks_Collider);
                    break;
                case "drinks":
                    Marker(asset, M.Drinks_Object);
                    Marker(asset, M.Drinks_Collider);
                    break;
                case "broom":
                    Marker(asset, M.MessKiller_Broom);
                    Marker(asset, M.MessKiller_Bucket);
                    Marker(asset, M.MessKiller_Collider);
                    Marker(asset, M.MessKiller_Shadow);
                    break;
                case "garbage":
                    // The garbage heap carries the pet as a full character, built on its
                    // GarbagePet marker.
                    Bot<Tavern.Core.Bots.Pet.PetBehaviour>(Marker(asset, M.GarbagePet));
                    break;
                case "dish":
                    Marker(asset, M.DishCover);
                    break;
                case "chair":
                    Marker(asset, M.ChairAssHolder);
                    break;
                case "bench":
                    // The bench object holds two seat markers. AFullBenchTakesNoOneMore relies on
                    // exactly two customers fitting.
                    var bench = Marker(asset, M.BenchObject);
                    Marker(bench, M.BenchAssHolder);
                    Marker(bench, M.BenchAssHolder);
                    break;
                case "kidscream":
                case "debris":
                case "hearts":
                case "roguenoise":
                case "teleport":
                case "poison":
                case "appearance":
                    // These effect assets need only a ParticleSystem.
                    asset.AddComponent<ParticleSystem>();
                    break;
                case "rogue":
                    Marker(asset, M.CustomerCollider);
                    Bot<RogueBehaviour>(asset);
                    break;
                case "debauchee":
                    // The debauchee gets a BoxCollider on his own object instead of a
                    // CustomerCollider marker.
                    asset.AddComponent<BoxCollider>();
                    Bot<DebaucheeBehaviour>(asset);
                    break;
                case "thief":
                    Bot<ThiefBehaviour>(asset);
                    break;
                default:
                    // The sixth character of a table asset's name gives its type. For example,
                    // table0 gets 2 chair containers and table1 gets 3, since 2 + '1' - '0' is 3.
                    // The name must have a character after "table", or the indexing throws.
                    if (name.StartsWith("table"))
                        for (int i = 0; i < 2 + name[5] - '0'; i++) Marker(asset, M.TableChairContainer);
                    else if (name.EndsWith("_m") || name.EndsWith("_f"))
                    {
                        // Any other asset whose name ends in _m or _f, such as peasant_m, is a
                        // customer look. It gets a collider marker and a CustomerBehaviour.
                        Marker(asset, M.CustomerCollider);
                        Bot<CustomerBehaviour>(asset);
                    }
                    break;
            }
        }

        /// <summary>A character of the art: its model with the Animation, and the behaviour with its serialized parts.</summary>
        public static T Bot<T>(GameObject go) where T : Component
        {
            // The Model child comes first, as for the room's cook and musician, and the behaviour
            // after it.
            Child(go, "Model").AddComponent<Animation>();
            var behaviour = go.AddComponent<T>();
            // T must declare a public instance field named AnimationsList. Without one, GetField
            // returns null and the next line throws.
            var list = typeof(T).GetField("AnimationsList");
            // The list is created empty from the field's own type, so one helper serves every
            // character's collector type.
            list.SetValue(behaviour, Activator.CreateInstance(list.FieldType));
            // Returns the behaviour after Ui.Fill has set its other serialized fields.
            return Ui.Fill(behaviour);
        }

        private static void ResourcesPrefabs()
        {
            // The customer's life viewer is loaded by its Resources path and registered, so its
            // children become assets too.
            var life = (GameObject)UnityEngine.Resources.Load("CustomerComponents/LifeViewer");
            Assets.Add(life);
            life.AddComponent<MeshCollider>();
            // The viewer's Collider is the MeshCollider added two lines above.
            var viewer = Ui.Fill(life.AddComponent<LifeViewer>());
            viewer.Collider = life.GetComponent<MeshCollider>();
            // The wish bubbles, one per bubble type.
            EachOf<BubbleType>(viewer.GetWishViewer(), "_bubblesList", (item, type, go) =>
            {
                // Each bubble item records its BubbleType and its own child object.
                item.GetField("BubbleType").SetValue(type.Item, type.Value);
                // The bubble object starts hidden.
                go.SetActive(false);
                item.GetField("BubbleGO").SetValue(type.Item, go);
            });
            foreach (var (path, type) in new[] { ("CustomerComponents/DebufViewer", typeof(DebufViewer)), ("CustomerComponents/GoldPayViewer", typeof(GoldPayViewer)),
                ("GameObjectComponents/RecoveryViewer", typeof(TavernGame.Scenes.GuiElements.RecoveryTimeView)) })
            {
                var go = (GameObject)UnityEngine.Resources.Load(path);
                Assets.Add(go);
                // The loop's type decides which component is added, so the DebufViewer case below
                // is picked by a type test.
                var component = Ui.Fill(go.AddComponent(type));
                // The modifier icons, a plus and a minus one per modifier type.
                if (component is DebufViewer)
                    EachOf<DebufTypes>(component, "_listOfDebufs", (item, type, icon) =>
                    {
                        item.GetField("Type").SetValue(type.Item, type.Value);
                        icon.AddComponent<SpriteRenderer>();
                        // Each debuff icon is its plus image, with a SpriteRenderer, and gets a
                        // Minus child with another SpriteRenderer for the minus image.
                        var minus = Child(icon, "Minus");
                        minus.AddComponent<SpriteRenderer>();
                        item.GetField("DbImgPlus").SetValue(type.Item, icon);
                        item.GetField("DbImgMinus").SetValue(type.Item, minus);
                    });
            }
        }

        /// <summary>A serialized list of the art with one item (and one child object) per value of the enum.</summary>
        private static void EachOf<E>(Component owner, string field, Action<Type, (object Item, E Value), GameObject> fill) where E : Enum
        {
            // The field is looked up as a private instance field only. A public field, or a
            // private one declared on a base class, is not found, and the next line would then
            // throw.
            var info = owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic);
            // The field's declared type must be a concrete list type with a parameterless
            // constructor, such as List<T>.
            var list = (IList)Activator.CreateInstance(info.FieldType);
            // The list's first generic argument is used as the item type.
            var itemType = info.FieldType.GetGenericArguments()[0];
            // Makes one item per enum value, in the order Enum.GetValues returns them, which is
            // sorted by the values' numbers.
            foreach (E value in Enum.GetValues(typeof(E)))
            {
                // The item is created through Activator, so its type needs a parameterless
                // constructor. A struct always has one.
                var item = (Item: Activator.CreateInstance(itemType), Value: value);
                // The child object takes the enum value's ToString as its name.
                fill(itemType, item, Child(owner.gameObject, value.ToString()));
                // The item is added after fill has run. For a struct item the list stores a copy
                // of the boxed value, so fields set afterwards would not reach it.
                list.Add(item.Item);
            }
            // The whole new list replaces whatever the field held before.
            info.SetValue(owner, list);
        }

        // ---- helpers ----

        /// <summary>A prefab asset of the scene (not in the scene itself).</summary>
        public static GameObject Prefab(string name)
        {
            // The counter makes every path unique: the first call loads under RoomTests/1/, the
            // next under RoomTests/2/, and so on. Two prefabs with the same name therefore never
            // share a path. The counter is static and keeps counting across tests.
            var go = (GameObject)UnityEngine.Resources.Load("RoomTests/" + ++_assets + "/" + name, typeof(GameObject));
            // The object takes the plain name asked for, without the path.
            go.name = name;
            // Registered so that Child treats it as an asset root.
            Assets.Add(go);
            return go;
        }

        private static int _assets;
        /// <summary>
        /// Holds the roots of everything that must stay out of the scene; Child checks a parent's
        /// root against it. The set is only ever added to.
        /// </summary>
        public static readonly HashSet<GameObject> Assets = new HashSet<GameObject>();

        /// <summary>A child object; a part of an asset stays out of the scene with it.</summary>
        public static GameObject Child(GameObject parent, string name)
        {
            // A parent that belongs to an asset gets an asset child from Prefab, so a prefab's
            // parts never appear in the scene. Any other parent gets an ordinary scene object.
            var go = Assets.Contains(parent.transform.root.gameObject) ? Prefab(name) : new GameObject(name);
            // The parent is set after creation in both cases, so Prefab's asset child joins its
            // parent's hierarchy.
            go.transform.parent = parent.transform;
            return go;
        }

        public static GameObject Marker(GameObject parent, M type)
        {
            // The marker object is named after its marker type.
            var go = Child(parent, type.ToString());
            go.AddComponent<BundleMarker3D>().MarkerType = type;
            // Marker types whose names end in Collider, such as Snacks_Collider or
            // CustomerCollider, also get a BoxCollider.
            if (type.ToString().EndsWith("Collider")) go.AddComponent<BoxCollider>();
            return go;
        }
    }

    public class RoomTests
    {
        /// <summary>
        /// Both Find methods return the first live object of the type, or null, which callers use
        /// as a wait condition.
        /// </summary>
        private static UnityEngine.Object Find(Type type) => UnityEngine.Object.FindObjectOfType(type);

        private static T Find<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectOfType<T>();
        }

        /// <summary>Runs frames until the condition holds (at most the given seconds).</summary>
        internal static bool RunUntil(Func<bool> done, float seconds)
        {
            // Steps at most seconds * 60 frames; for example, 10 s gives 600. No frame runs if the
            // condition holds at once.
            for (int i = 0; i < seconds * 60 && !done(); i++) Player.Step();
            // Returns the condition as it stands after the last frame, so a timeout gives false to
            // the Assert around the call.
            return done();
        }

        /// <summary>Customers of the level's data never mess, break chairs, want snacks or sweets.</summary>
        private static void CalmCustomers()
        {
            // The four chances are set to 0 on every customer in the level data. This removes the
            // random events that would pull customers out of the states the tests wait for.
            foreach (var c in GlobalParameters.Instance.CustomersData.Customers)
                c.MessChance = c.BreakTheChairChance = c.OrderSnaksChance = c.SweetsRequireChance = 0;
        }

        /// <summary>
        /// The player drags the first customer onto the first chair: the press and release reach the
        /// drag as the 3D raycaster sends them, and the customer is moved over the chair as the mouse
        /// would carry it (the stand-in's floor raycast hits nothing).
        /// </summary>
        private static CustomerController SeatCustomer(CustomerController customer = null, int chairId = 0)
        {
            // Without a given customer, the first one found waiting is used.
            customer ??= WaitingCustomer();
            var drag = customer.GetComponent<DragAndDrop3D>();
            // The press, the move and the release each get a frame of their own, so the drag sees
            // them one after another.
            drag.OnMouseButtonDown();
            Player.Step();
            // Takes the first chair with the given ID that is not marked AgreeToHoldRogueBoss, so
            // the rogue boss's chair is never chosen. First throws if no chair matches.
            var chair = UnityEngine.Object.FindObjectsOfType(typeof(ChairSittingZone)).Cast<ChairSittingZone>().First(c => c.ID == chairId && !c.AgreeToHoldRogueBoss);
            // Putting the customer on the chair's position places him over that chair when the
            // button is released.
            customer.transform.position = chair.transform.position;
            Player.Step();
            drag.OnMouseButtonUp();
            Player.Step();
            return customer;
        }

        private static CustomerController WaitingCustomer()
        {
            // Waits up to 10 s for any draggable customer to appear.
            Assert.True(RunUntil(() => Find<DragAndDrop3D>() != null, 10));
            return Find<DragAndDrop3D>().GetComponent<CustomerController>();
        }

        /// <summary>The level data of the peasant, the first customer of each layout but the castle's.</summary>
        private static Tavern.Core.Resources.XmlProtocols.Customer Peasant => GlobalParameters.Instance.CustomersData.Customers[0];

        /// <summary>
        /// Compares states by reference, since the waiter's states are objects and the expected one
        /// is read from the waiter itself. The limit is 20 s.
        /// </summary>
        private static bool WaiterIs(object state) => RunUntil(() => Room.Garcon.CurrentState == state, 20);

        /// <summary>A dish of food, not on the pet's heap (which keeps what is thrown on it until the pet's burn clip events arrive).</summary>
        private static Dish Food() => UnityEngine.Object.FindObjectsOfType(typeof(Dish)).Cast<Dish>().FirstOrDefault(d => !d.IsGarbageOnTheDish() && d.transform.parent.name != "_garbageContainer");

        /// <summary>Order taken and its slip left on the bar twister.</summary>
        private static void Order(CustomerController customer)
        {
            // Each click waits until the customer is in the state that click belongs to.
            var behaviour = customer.CustomerBehaviour;
            Assert.True(RunUntil(() => behaviour.CurrentState == behaviour.StateReadyToOrder, 10));
            // The click on a customer ready to order sends the waiter to take the order.
            customer.GetComponent<CustomerButton>().OnMouseButtonClick();
            Assert.True(RunUntil(() => behaviour.CurrentState == behaviour.StateWaitingForFood, 20));
            // Then the slip goes to the bar twister, and the waiter is idle with empty hands once
            // he has left it.
            Find<BarTwisterTool>().OnMouseButtonClick();
            Assert.True(WaiterIs(Room.Garcon.StateIdleEmpty), "the slip was not left on the twister");
        }

        /// <summary>Order taken, slip to the bar twister, dish from the cook taken to the customer.</summary>
        private static void Serve(CustomerController customer)
        {
            var behaviour = customer.CustomerBehaviour;
            Order(customer);
            // Gives the cook up to 30 s to put a dish on the bar.
            Assert.True(RunUntil(() => Food() != null, 30), "no dish came from the cook");
            Food().OnMouseButtonClick();
            // StateIdleRight means the dish is now in the waiter's right hand.
            Assert.True(RunUntil(() => Room.Garcon.CurrentState == Room.Garcon.StateIdleRight, 20), "the waiter did not take the dish");
            // The second click on the customer hands him the dish.
            customer.GetComponent<CustomerButton>().OnMouseButtonClick();
            Assert.True(RunUntil(() => behaviour.CurrentState == behaviour.StateEating, 30));
        }

        private static void Pay(CustomerController customer)
        {
            var behaviour = customer.CustomerBehaviour;
            // Allows up to 30 s for the meal to end.
            Assert.True(RunUntil(() => behaviour.CurrentState == behaviour.StateReadyToPay, 30));
            customer.GetComponent<CustomerButton>().OnMouseButtonClick();
            // Unity's == reports a destroyed component as null, so this waits for the customer's
            // object to be destroyed.
            Assert.True(RunUntil(() => behaviour == null, 20), "the customer did not leave");
        }

        /// <summary>The level's end window (a Resources prefab) with its texts.</summary>
        private static void EndWindowArt()
        {
            // Loaded from the path the notification table lists for LevelEnd.
            var endLevel = (TavernGame.Notifications.NotificationTypes.EndLevel)UnityEngine.Resources.Load(
                Tavern.Common.Notifications.NotificationCollection.NotificationsDic[Tavern.Common.Notifications.NotificationType.LevelEnd], typeof(TavernGame.Notifications.NotificationTypes.EndLevel));
            // Registered so that anything added under it through Child stays part of the asset.
            Room.Assets.Add(endLevel.gameObject);
            Ui.Fill(endLevel);
            // Every TextMesh gets a MeshRenderer, the component that draws its text.
            foreach (var text in endLevel.GetComponentsInChildren<TextMesh>(true)) text.gameObject.AddComponent<MeshRenderer>();
        }

        [Fact]
        public void TheLevelDataLoadsAndTheBuilderPlacesTablesAndChairs()
        {
            // Easy.xml is the first building's first level.
            Room.Enter("Easy.xml");

            var tables = UnityEngine.Object.FindObjectsOfType(typeof(Table)).Cast<Table>().ToList();
            // Easy.xml places two tables, the first at local position (-2, 0, 2).
            Assert.Equal(2, tables.Count);
            Assert.Equal(new Vector3(-2, 0, 2), tables[0].transform.localPosition);
            // Table types 0 and 1: two and three chair places in the table art.
            Assert.Equal(2 + 3, UnityEngine.Object.FindObjectsOfType(typeof(ChairSittingZone)).Length);
            // The drinks station, the broom and the heap also come from the layout.
            Assert.NotNull(Find<Drinks>());
            Assert.NotNull(Find<MessKiller>());
            Assert.NotNull(Find<GarbageCollector>());
        }

        [Fact]
        public void ACustomerIsSeatedServedAndPaysAndTheGoldReachesTheProfile()
        {
            Room.Enter("Easy.xml");
            CalmCustomers();
            var customer = SeatCustomer();
            var behaviour = customer.CustomerBehaviour;
            // A customer who has just sat down is reading the menu.
            Assert.Same(behaviour.StateReadingMenu, behaviour.CurrentState);
            Serve(customer);
            // Serve leaves him eating; he becomes ready to pay when the meal is over.
            Assert.True(RunUntil(() => behaviour.CurrentState == behaviour.StateReadyToPay, 20));

            // The click on a customer ready to pay takes the payment, and he leaves.
            customer.GetComponent<CustomerButton>().OnMouseButtonClick();
            Assert.True(RunUntil(() => behaviour == null, 20), "the customer did not leave");
            // The price, with half of it again for quick service (patience above 75%).
            Assert.Equal(15 + 7, ProfileManager.Instance.CurrentProfile.Gold);
        }

        [Fact]
        public void ACustomerDroppedAwayFromEveryChairGoesBackToItsWaitingSpot()
        {
            Room.Enter("Easy.xml");
            Assert.True(RunUntil(() => Find<CustomerController>() != null, 10));
            var customer = Find<CustomerController>();
            // The customer's waiting spot, recorded before the drag.
            var spot = customer.transform.position;
            var drag = customer.GetComponent<DragAndDrop3D>();
            drag.OnMouseButtonDown();
            Player.Step();
            // Moved to (20, 0, 20), a place with no chair under it.
            customer.transform.position = new Vector3(20, 0, 20);
            Player.Step();
            drag.OnMouseButtonUp();
            Player.Step();

            // Released there, he is put back exactly on his spot, still in the waiting zone and
            // still draggable.
            Assert.Equal(spot, customer.transform.position);
            Assert.Equal(TavernGame.Scenes.Room.RoomContainers.RoomContainerTypes.WaitingZone, customer.CurrentWaintgZone);
            Assert.NotNull(customer.GetComponent<DragAndDrop3D>());
        }

        [Fact]
        public void TheWaitersOrderReachesTheCookAndTheDishComesBackToTheBar()
        {
            Room.Enter("Easy.xml");
            CalmCustomers();
            var customer = SeatCustomer();
            var behaviour = customer.CustomerBehaviour;
            Assert.True(RunUntil(() => behaviour.CurrentState == behaviour.StateReadyToOrder, 10));
            customer.GetComponent<CustomerButton>().OnMouseButtonClick();
            // Until the twister step, the slip stays in the waiter's right hand.
            Assert.True(RunUntil(() => Room.Garcon.CurrentState == Room.Garcon.StateIdleRight, 20), "the waiter holds no order slip");

            // Leaving the slip on the twister hands the order to the cook.
            Find<BarTwisterTool>().OnMouseButtonClick();
            Assert.True(RunUntil(() => Room.Cook.CurrentState == Room.Cook.StateWork, 20), "the cook did not start");
            // By the time the cook is working, the waiter is empty-handed again.
            Assert.Same(Room.Garcon.StateIdleEmpty, Room.Garcon.CurrentState);
            Assert.True(RunUntil(() => Find<Dish>() != null, 30), "no dish came back");
            // Once the dish is on the bar, the cook is idle again.
            Assert.Same(Room.Cook.StateIdle, Room.Cook.CurrentState);
        }

        [Fact]
        public void AMessedTableIsCleanedWithTheBroom()
        {
            Room.Enter("Easy.xml");
            CalmCustomers();
            // Customers[0], the peasant, now always messes his table, with a chance of 100.
            GlobalParameters.Instance.CustomersData.Customers[0].MessChance = 100;
            var customer = SeatCustomer();
            Serve(customer);
            Assert.True(RunUntil(() => Find<TableMess>() != null, 20), "the customer left no mess");

            // The broom has to be taken first. Clicking the mess then sends the waiter to clean
            // it.
            Find<MessKiller>().OnMouseButtonClick();
            Assert.True(RunUntil(() => Room.Garcon.CurrentState == Room.Garcon.StateIdleBroom, 20), "the waiter did not take the broom");
            Find<TableMess>().OnMouseButtonClick();
            // The TableMess object is destroyed once the table is clean.
            Assert.True(RunUntil(() => Find<TableMess>() == null, 20), "the mess was not cleaned");
        }

        [Theory]
        [InlineData("Boss1.xml", typeof(RogueBehaviour))]
        [InlineData("Boss2.xml", typeof(DebaucheeBehaviour))]
        [InlineData("Boss3.xml", typeof(ThiefBehaviour))]
        public void EachBossIsCreatedFromItsBossLevelsData(string layout, Type boss)
        {
            // Each boss layout must create its own boss type. The 20 s wait covers a boss that
            // enters after the level starts.
            Room.Enter(layout);
            // A boss entering later is hidden until its time comes.
            Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType(boss) != null, 20), "the boss did not enter");
        }

        [Fact]
        public void TheStarsWatcherGivesAStarForEachGoldThresholdReached()
        {
            Room.Enter("Easy.xml");
            // The end window's art must exist before the level can end below.
            EndWindowArt();
            var profile = ProfileManager.Instance.CurrentProfile;
            // Easy.xml's thresholds are those of the first building's first level.
            var thresholds = Room.Map().Buildings[0].Levels[0].StarsRewards.GoldForTheStar;

            // Below the first threshold no star is lit; past the second, two are.
            profile.Gold += thresholds.FirstStar - 1;
            // After adding FirstStar - 1, which is 49 with a threshold of 50, the watcher's
            // private _starsCurrent shows no star.
            Assert.Equal(new[] { false, false, false }, Game.Get<bool[]>(Find<StarsRewardWatcher>(), "_starsCurrent"));
            // This brings the gold exactly to SecondStar: with Easy's 50 and 80, 49 + 31 = 80.
            profile.Gold += thresholds.SecondStar - thresholds.FirstStar + 1;
            // With every customer generated and the last one leaving happy, the level ends and
            // stores its stars.
            GlobalParameters.Instance.CustomersGenerationDone = 1;
            GlobalParameters.Instance.CustomerLeaveHappy = true;

            Assert.Equal(new[] { true, true, false }, profile.LevelStarsCollected[0]);
            // Star counts all stars won, which is two here.
            Assert.Equal(2, profile.Star);
        }
    
        [Fact]
        public void TheLevelBarFillsTowardEachThresholdTurnsEachBagReachedIntoAStarAndShowsTheLevelsGold()
        {
            // Gold set to 500 before the level starts is set aside in GoldReserv, as the check
            // below shows.
            Room.Enter("Easy.xml", p => p.Gold = 500);
            var profile = ProfileManager.Instance.CurrentProfile;
            var bar = TavernGame.Main.GuiElements.GetLevelProgressBar;
            // The containers are read through their private fields, _container1 to _container3.
            object Container(int n) => Game.Get<object>(bar, "_container" + n);
            TextMesh Scroll(int n) => Game.Get<TextMesh>(Game.Get<object>(Container(n), "_amountGoldViewer"), "_goldAmount");
            // Each bag shows its own threshold (50, 80, 110); the profile's gold is parked for the level.
            Assert.Equal(new[] { "50", "80", "110" }, new[] { 1, 2, 3 }.Select(n => Scroll(n).text));
            Assert.Equal(500, profile.GoldReserv);

            // Between the first and second thresholds: the second stretch half filled, the first bag a star.
            profile.Gold = 65;
            // 65 lies halfway between 50 and 80: (65 - 50) / (80 - 50) = 0.5.
            Room.RunSeconds(2);
            // The first stretch counts whole (0.33) plus half of the second (0.26 / 2), giving
            // 0.46, compared to three decimals.
            Assert.Equal(0.33f + 0.26f / 2, Game.Get<Transform>(bar, "_greenBar").localScale.x, 3);
            Assert.Equal("65", Game.Get<TextMesh>(Game.Get<object>(TavernGame.Main.GuiElements, "_golds"), "_textMesh").text);
            // The first bag's scroll is hidden once that bag has become a star; the other two
            // scrolls still show.
            Assert.Equal(new[] { false, true, true }, new[] { 1, 2, 3 }.Select(n => Scroll(n).gameObject.activeSelf));
            // The first container's first child is shrunk to zero and its second is at full size.
            Assert.Equal(new[] { Vector3.zero, Vector3.one }, ((Component)Container(1)).transform.Cast<Transform>().Select(t => t.localScale));
            profile.Gold = 110;
            // No frame runs between setting the gold to the last threshold, 110, and reading the
            // scale. The bar therefore follows the gold at once and is full.
            Assert.Equal(Vector3.one, Game.Get<Transform>(bar, "_greenBar").localScale);
        }

        [Fact]
        public void TheDebaucheeStandsBesideTheDishHePoisonsGoesBackToHisPlaceAndLeavesWhenHisTimeIsUp()
        {
            Room.Enter("Boss2.xml");
            CalmCustomers();
            // The peasant gets 100 s of peace, so he stays calm while the debauchee acts.
            Peasant.PeaceTime = 100;
            // The boss entry of type 2 is the one changed here, the same type the Boss2 layout's
            // debauchee uses in the second debauchee test.
            GlobalParameters.Instance.CustomersData.Bosses.Single(b => b.Type == 2).PoisonFoodFreq = 1;
            // The room protocol's boss ExitParam is set to 20; the final 25 s wait has to cover
            // the debauchee's exit.
            Game.Get<RoomProtocol>(Room.Builder, "_room").Boss.ExitParam = 20;
            Order(SeatCustomer());
            Assert.True(RunUntil(() => Find<DebaucheeBehaviour>()?.CurrentState is Tavern.Core.Bots.Peoples.Bosses.Debauchee.DebaucheeStates.DebaucheeAction, 30), "the debauchee went to no dish");
            var debauchee = Find<DebaucheeBehaviour>();
            // The dish he stands beside is poisoned.
            Assert.True(Food().PoisonedFood());
            // He must stand at a fixed offset from the dish, within a thousandth of a unit.
            Assert.True(Vector3.Distance(Food().transform.position + new Vector3(1.4494f, -2.4f, -1.430964f), debauchee.transform.position) < 0.001f, "he is not beside the dish");
            Assert.True(RunUntil(() => debauchee.CurrentState == debauchee.StateIdle, 5), "the debauchee did not come back");
            // Back at his place means local position zero under his parent.
            Assert.Equal(Vector3.zero, debauchee.transform.localPosition);
            Assert.True(RunUntil(() => debauchee == null, 25), "the debauchee did not leave");
        }

        /// <summary>Ends the level with the gold given, closes its end window with OK and runs until the map is built.</summary>
        private static void EndLevelToMap(int gold)
        {
            // The end window's art must exist before the level ends.
            EndWindowArt();
            // Gold added to the current profile is what the level has earned.
            ProfileManager.Instance.CurrentProfile.Gold += gold;
            GlobalParameters.Instance.CustomersGenerationDone = 1;
            GlobalParameters.Instance.CustomerLeaveHappy = true;
            // Ui.Head, the topmost notification, must become the end window within 5 s.
            Assert.True(RunUntil(() => Ui.Head is TavernGame.Notifications.NotificationTypes.EndLevel, 5), "the level's end did not show");
            var end = (TavernGame.Notifications.NotificationTypes.EndLevel)Ui.Head;
            Room.RunSeconds(3);
            // MapTests builds the Map scene when the game loads it.
            Player.SceneLoading = name => { if (name == "Map") MapTests.BuildMap(); };
            Ui.Click(Game.Get<Button2D>(end, "_btnOk"));
            // Application.loadedLevelName shows when the Map scene has loaded.
            Assert.True(RunUntil(() => Application.loadedLevelName == "Map", 5), "the level's end did not go back to the map");
            // Four more seconds run on the map before the checks.
            Room.RunSeconds(4);
        }

        /// <summary>
        /// Finds a map level object by its name, Level0, Level1 and so on. The ?. gives null when
        /// the object is absent.
        /// </summary>
        private static TavernGame.Scenes.GameMap.LevelItem MapLevel(int n) => GameObject.Find("Level" + n)?.GetComponent<TavernGame.Scenes.GameMap.LevelItem>();

        [Fact]
        public void AWonLevelsEndWindowGoesBackToTheMapWithTheNextLevelOpen()
        {
            // The first building was opened on the player's first visit to the map.
            Room.Enter("Easy.xml", user => user.BuildingsUnlocked.Add(true));
            var profile = ProfileManager.Instance.CurrentProfile;
            // Exactly the first star's gold, so one star is won.
            EndLevelToMap(Room.Map().Buildings[0].Levels[0].StarsRewards.GoldForTheStar.FirstStar);

            Assert.Equal(new[] { true, false, false }, profile.LevelStarsCollected[0]);
            // Last played level 0, the next level unlocked, and one star in all.
            Assert.Equal((0, 1, 1), (profile.LastGameLevel, profile.CurrentUnlockedLevel, profile.Star));
            Assert.NotNull(MapLevel(0).Btn3d);
            Assert.NotNull(MapLevel(1).Btn3d);
            // == is used instead of Assert.Null so that Unity's null for a missing or destroyed
            // component is honoured. Level 2 stays locked.
            Assert.True(MapLevel(2).Btn3d == null);
            // The marker has moved on to the next level, and the map takes clicks again.
            var map = TavernGame.Scenes.GameMap.Map.Instance();
            Assert.Equal(MapLevel(1).transform.position + new Vector3(0, 0.87f, 0), Game.Get<GameObject>(map, "_markerLevel").transform.position);
            // The map's blocking collider is off, so clicks reach the map again.
            Assert.False(Game.Get<Collider>(map, "_blockCollider").enabled);
        }

        [Fact]
        public void ALostLevelsEndWindowOffersOnlyTheMapWhereNothingNewIsOpen()
        {
            // Levels 0 to 2 won, the fourth entered with 500 gold.
            Room.Enter("Medium.xml", user => { user.LastGameLevel = 2; user.BuildingsUnlocked.Add(true); user.Gold = 500; });
            var profile = ProfileManager.Instance.CurrentProfile;
            // Levels 0 to 2 get their first star, matching LastGameLevel 2.
            for (int l = 0; l < 3; l++) profile.LevelStarsCollected[l][0] = true;
            // One gold short of the first star, so the level is lost.
            EndLevelToMap(Room.Map().Buildings[0].Levels[3].StarsRewards.GoldForTheStar.FirstStar - 1);

            Assert.Equal(new[] { false, false, false }, profile.LevelStarsCollected[3]);
            // LastGameLevel stays 2, level 3 stays the highest unlocked, and no star is won.
            Assert.Equal((2, 3, 0), (profile.LastGameLevel, profile.CurrentUnlockedLevel, profile.Star));
            Assert.NotNull(MapLevel(3).Btn3d);
            Assert.True(MapLevel(4).Btn3d == null);
            // The gold held back at the level's start comes back with what the level earned.
            Assert.Equal(500 + Room.Map().Buildings[0].Levels[3].StarsRewards.GoldForTheStar.FirstStar - 1, profile.Gold);
        }

        [Fact]
        public void TheRoomsPauseMenuContinuesOpensTheOptionsAndLeavesForTheMapEachTimeRestoringTheSpeed()
        {
            // 500 gold is set aside when the level starts.
            Room.Enter("Easy.xml", user => user.Gold = 500);
            // A camera tagged MainCamera, so that Camera.main finds one.
            new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            // The pause menu and options window prefabs are prepared for their notification types.
            Ui.Prefab<TavernGame.Notifications.NotificationTypes.MenuLinks>(Tavern.Common.Notifications.NotificationType.MenuLinks);
            Ui.Prefab<TavernGame.Notifications.NotificationTypes.Options.OptionsWindow>(Tavern.Common.Notifications.NotificationType.OptionsWindow);
            // Seven gold earned in the level.
            ProfileManager.Instance.CurrentProfile.Gold += 7;
            // Opens the pause menu through the given GUI button, checks that it is on top and that
            // time is stopped, then clicks the given choice.
            void Menu(string pause, string choice)
            {
                Ui.Click(Game.Get<Button2D>(TavernGame.Main.GuiElements, pause));
                Ui.Settle();
                Assert.IsType<TavernGame.Notifications.NotificationTypes.MenuLinks>(Ui.Head);
                Assert.Equal(0f, Time.timeScale);
                Ui.Click(Game.Get<Button2D>(Ui.Head, choice));
            }

            Menu("_pauseBtn", "_btnContinue");
            // Continue gives the speed back and closes the menu.
            Assert.Equal(1f, Time.timeScale);
            Assert.Null(Ui.Head);
            // The options window pauses in its turn, and its OK gives the speed back.
            Menu("_menuRoomBtn", "_btnOptions");
            Ui.Settle();
            Assert.IsType<TavernGame.Notifications.NotificationTypes.Options.OptionsWindow>(Ui.Head);
            Ui.Click(Game.Get<Button2D>(Ui.Head, "_btnOk"));
            Assert.Equal(1f, Time.timeScale);
            Assert.Null(Ui.Head);

            // Its fourth button leaves the room for the map: the gold held back at the start comes back with the level's.
            Player.SceneLoading = name => { if (name == "Map") MapTests.BuildMap(); };
            // _btnMainMenu is the button that leaves the room.
            Menu("_pauseBtn", "_btnMainMenu");
            Assert.True(RunUntil(() => Application.loadedLevelName == "Map", 5), "the pause menu did not go to the map");
            Assert.Equal(1f, Time.timeScale);
            // The 500 set aside plus the 7 earned gives 507.
            Assert.Equal(507, ProfileManager.Instance.CurrentProfile.Gold);
            // On the map the same button leads to the main menu.
            Room.RunSeconds(3);
            // On the map, the same two fields lead on to the main menu.
            Menu("_pauseBtn", "_btnMainMenu");
            Assert.True(RunUntil(() => Application.loadedLevelName == "MainMenu", 5), "the map's pause menu did not go to the main menu");
        }

        [Fact]
        public void ACustomerOnTheBenchWaitsWithoutLosingPatienceAndLaterTakesAChair()
        {
            Room.Enter("Medium.xml");
            CalmCustomers();
            // One second of peace, so he is angry within the five seconds allowed below.
            Peasant.PeaceTime = 1;
            var customer = WaitingCustomer();
            var drag = customer.GetComponent<DragAndDrop3D>();
            drag.OnMouseButtonDown();
            Player.Step();
            // The drag makes the bench a drop target; the ray caster tells it the customer is over it.
            Find<BenchObject>().OnMouseEnterObject();
            drag.OnMouseButtonUp();
            Player.Step();
            // CurrentWaintgZone names the zone the customer is in.
            Assert.Equal(RoomContainerTypes.BenchZone, customer.CurrentWaintgZone);
            // The seat is the BenchContainer he is now parented to.
            var seat = customer.transform.parent.GetComponent<BenchContainer>();
            Assert.False(seat.Empty);

            var behaviour = customer.CustomerBehaviour;
            Assert.True(RunUntil(() => behaviour.CurrentState == behaviour.StateAnger, 5));
            Room.RunSeconds(3);
            // On the bench his patience stays full even while he is angry.
            Assert.Equal(100, behaviour.LifeTimeRemain);

            // Dragged from the bench onto a chair, he frees the seat and starts reading the menu.
            SeatCustomer(customer);
            Assert.Equal(RoomContainerTypes.ChairZone, customer.CurrentWaintgZone);
            Assert.True(seat.Empty);
            Assert.Same(behaviour.StateReadingMenu, behaviour.CurrentState);
        }

        [Fact]
        public void AFullBenchTakesNoOneMoreAndABenchCustomerDroppedAwayGoesBackToHisSeat()
        {
            Room.Enter("Medium.xml");
            CalmCustomers();
            // A thousand seconds of peace keeps every customer calm for the whole test.
            foreach (var c in GlobalParameters.Instance.CustomersData.Customers) c.PeaceTime = 1000;
            // Twenty seconds let three customers come in.
            Room.RunSeconds(20);
            var customers = UnityEngine.Object.FindObjectsOfType(typeof(CustomerController)).Cast<CustomerController>().ToList();
            Assert.Equal(3, customers.Count);
            // The first two take the bench's two seats; for the third the drag offers no bench.
            foreach (var customer in customers)
            {
                var drag = customer.GetComponent<DragAndDrop3D>();
                drag.OnMouseButtonDown();
                Player.Step();
                // The ?. skips the call when no BenchObject is found.
                Find<BenchObject>()?.OnMouseEnterObject();
                drag.OnMouseButtonUp();
                Player.Step();
            }
            // The first two are on the bench, and the third stays in the waiting zone.
            Assert.Equal(new[] { RoomContainerTypes.BenchZone, RoomContainerTypes.BenchZone, RoomContainerTypes.WaitingZone }, customers.Select(c => c.CurrentWaintgZone));

            // Carried off the bench and dropped on no chair, he sits back on his seat.
            var seated = customers[0];
            // His seat is kept to check that he returns to it.
            var seat = seated.transform.parent.GetComponent<BenchContainer>();
            var back = seated.GetComponent<DragAndDrop3D>();
            back.OnMouseButtonDown();
            Player.Step();
            // Moved 3 units along x and z, away from any chair.
            seated.transform.position += new Vector3(3, 0, 3);
            back.OnMouseButtonUp();
            Player.Step();
            Assert.Equal(RoomContainerTypes.BenchZone, seated.CurrentWaintgZone);
            // He is back exactly on his seat's position, and the seat is still taken.
            Assert.Equal(seat.transform.position, seated.transform.position);
            Assert.False(seat.Empty);
        }

        [Fact]
        public void ACustomersWishForSweetsIsServedFromTheBasket()
        {
            Room.Enter("Medium.xml");
            CalmCustomers();
            // The peasant now always wishes for sweets.
            Peasant.SweetsRequireChance = 100;
            // While angry his patience does not drop, so he cannot leave during the long wait.
            Peasant.LoosingPatienceSpeedAngered = 0;
            var customer = SeatCustomer();
            var behaviour = customer.CustomerBehaviour;
            Order(customer);
            // Allows up to 60 s for the wish, which comes after the order.
            Assert.True(RunUntil(() => behaviour.CurrentState == behaviour.StateWishingCandies, 60), "no wish for sweets");

            // The basket hands the waiter a candy.
            Find<BasketWithCandies>().OnMouseButtonClick();
            Assert.True(WaiterIs(Room.Garcon.StateIdleRight), "the waiter took no candy");
            customer.GetComponent<CustomerButton>().OnMouseButtonClick();
            Assert.True(WaiterIs(Room.Garcon.StateIdleEmpty), "the candy was not given");
            // Once given the candy, he goes back to waiting for his food.
            Assert.Same(behaviour.StateWaitingForFood, behaviour.CurrentState);
        }

        [Fact]
        public void ACustomersWishForSnacksIsServedFromTheBarAndPaysHalfAgain()
        {
            Room.Enter("Hard.xml");
            CalmCustomers();
            // The peasant now always wants snacks after his meal.
            Peasant.OrderSnaksChance = 100;
            var customer = SeatCustomer();
            var behaviour = customer.CustomerBehaviour;
            Serve(customer);
            Assert.True(RunUntil(() => behaviour.CurrentState == behaviour.StateWishingSnacks, 20), "no wish for snacks");

            Find<Snacks>().OnMouseButtonClick();
            Assert.True(WaiterIs(Room.Garcon.StateIdleRight), "the waiter took no snacks");
            customer.GetComponent<CustomerButton>().OnMouseButtonClick();
            Assert.True(WaiterIs(Room.Garcon.StateIdleEmpty), "the snacks were not given");
            // Pay also waits for him to leave.
            Pay(customer);
            // The price 15, half of it again for the snacks (22), and half of that for quick service.
            Assert.Equal(22 + 11, ProfileManager.Instance.CurrentProfile.Gold);
        }

        [Fact]
        public void ADrinkRestoresPatienceAndTheStationRecoversBeforeTheNext()
        {
            Room.Enter("Easy.xml");
            CalmCustomers();
            var customer = SeatCustomer();
            var behaviour = customer.CustomerBehaviour;
            Order(customer);
            // Accessibility tells whether the station has a drink ready to take.
            var drinks = Find<Drinks>();
            // Still recovering: the waiter goes and comes back empty-handed.
            drinks.OnMouseButtonClick();
            // Four seconds for the waiter's walk there and back.
            Room.RunSeconds(4);
            Assert.Same(Room.Garcon.StateIdleEmpty, Room.Garcon.CurrentState);

            // Waits for his patience to fall below 80 while he is still waiting for food.
            Assert.True(RunUntil(() => behaviour.LifeTimeRemain < 80 && behaviour.CurrentState == behaviour.StateWaitingForFood, 30), "the customer kept its patience");
            // The station must be ready before a drink is taken.
            Assert.True(RunUntil(drinks.Accessibility, 20));
            drinks.OnMouseButtonClick();
            Assert.True(WaiterIs(Room.Garcon.StateIdleRight), "the waiter took no drink");
            float patience = behaviour.LifeTimeRemain;
            customer.GetComponent<CustomerButton>().OnMouseButtonClick();
            Assert.True(WaiterIs(Room.Garcon.StateIdleEmpty), "the drink was not given");
            // The drink adds 30% to the patience he had: for example, 50 becomes 65. Compared to
            // two decimals.
            Assert.Equal(patience * 1.3f, behaviour.LifeTimeRemain, 2);
            // Giving a drink starts the station's recovery, so it must become unavailable within
            // two seconds.
            Assert.True(RunUntil(() => !drinks.Accessibility(), 2));
            // And ready again within 22 s.
            Assert.True(RunUntil(drinks.Accessibility, 22), "the station did not recover");
        }

        [Fact]
        public void TheMusiciansSongKeepsAngryCustomersPatientUntilItEnds()
        {
            Room.Enter("Hard.xml");
            CalmCustomers();
            // Half a second of peace makes the waiting customer angry almost at once.
            Peasant.PeaceTime = 0.5f;
            var behaviour = WaitingCustomer().CustomerBehaviour;
            var musician = Find<MusicBehaviour>();
            // The music button starts the musician playing.
            Find<MusBtn>().OnMouseButtonClick();
            Assert.Same(musician.StatePlay, musician.CurrentState);
            Assert.True(RunUntil(() => behaviour.CurrentState == behaviour.StateAnger, 2));
            Room.RunSeconds(5);
            // While he plays, an angry customer's patience stays at 100.
            Assert.Equal(100, behaviour.LifeTimeRemain);

            // When the song ends, the musician's object is destroyed.
            Assert.True(RunUntil(() => musician == null, 15), "the musician did not finish and leave");
            // After that the patience falls again.
            Assert.True(RunUntil(() => behaviour.LifeTimeRemain < 100, 10));
        }

        [Fact]
        public void TheWaiterThrowsThePaidDishToThePetsHeap()
        {
            Room.Enter("Easy.xml");
            CalmCustomers();
            var customer = SeatCustomer();
            Serve(customer);
            Pay(customer);
            // The waiter carries the paid customer's dish away.
            Assert.Equal(GarconBehaviour.GarconOnPlateObjectTypes.Garbage, Room.Garcon.RHandPlateData.ObjectType);
            var dish = Room.Garcon.RHandPlateData.GOInHand;
            // The heap takes the garbage.
            Find<GarbageCollector>().OnMouseButtonClick();
            Assert.True(WaiterIs(Room.Garcon.StateIdleEmpty), "the waiter did not throw the garbage away");
            // In the pet's heap, which the pet clears when its burning clip's events arrive.
            var heap = dish.transform.parent;
            // The dish's parent is now the heap container named _garbageContainer.
            Assert.Equal("_garbageContainer", heap.name);
            var pet = Find<Tavern.Core.Bots.Pet.PetBehaviour>();
            // The PetFireOn and PetFireOff clip events alone leave the heap as it is.
            foreach (var clipEvent in new[] { "PetFireOn", "PetFireOff" })
                pet.SendMessage("AnimationTalk", new AnimationEvent { stringParameter = clipEvent });
            Player.Step();
            Assert.Equal(1, heap.childCount);
            // Only PetDoneBurning clears the heap.
            pet.SendMessage("AnimationTalk", new AnimationEvent { stringParameter = "PetDoneBurning" });
            Player.Step();
            // After one frame the heap is empty.
            Assert.Equal(0, heap.childCount);
        }

        [Fact]
        public void ACustomerNotServedInTimeLeavesUnpleasedAndTheLevelEndsWithTheLoss()
        {
            Room.Enter("Easy.xml");
            EndWindowArt();
            CalmCustomers();
            // Half a second of peace and an angered patience loss of 100 make him leave within
            // five seconds.
            Peasant.PeaceTime = 0.5f;
            Peasant.LoosingPatienceSpeedAngered = 100;
            var customer = WaitingCustomer();
            // With every customer generated, his leaving ends the level.
            GlobalParameters.Instance.CustomersGenerationDone = 1;
            Assert.True(RunUntil(() => customer == null, 5), "the customer did not leave");
            Room.RunSeconds(1);

            // The end window is the single EndLevel active in the hierarchy; Single fails if none
            // or several are active.
            var end = UnityEngine.Object.FindObjectsOfType(typeof(TavernGame.Notifications.NotificationTypes.EndLevel)).Cast<Component>().Single(c => c.gameObject.activeInHierarchy);
            // Its lost-customers text contains the count 1.
            Assert.Contains("1", Game.Get<TextMesh>(end, "_customersLoosedTxt").text);
            var profile = ProfileManager.Instance.CurrentProfile;
            Assert.Equal(0, profile.Gold);
            // The achievement counter for levels without a lost customer stays at 0.
            Assert.Equal(0, profile.Ach11_LevelsNoClientLose);
        }

        [Fact]
        public void TheCastleLevelPaysThePrincesImpressionAndEndsWhenHeIsWon()
        {
            Room.Enter("Castle.xml");
            // The castle has no musician, no bench zone and no stars watcher.
            Assert.Null(Find<MusicBehaviour>());
            Assert.Null(Find<TavernGame.Scenes.Room.RoomContainers.Bench.BenchZone>());
            Assert.Null(Find<StarsRewardWatcher>());
            CalmCustomers();
            var elite = GlobalParameters.Instance.CustomersData.Customers[2];
            // The prince's maximum impression is set to the third customer entry's pay, so one
            // such payment fills it.
            GlobalParameters.Instance.PrinceMaxImpress = elite.Paying;
            var customer = SeatCustomer();
            Serve(customer);
            Pay(customer);
            // The profile's gold stays 0, because the castle's pay goes into the impression.
            Assert.Equal(0, ProfileManager.Instance.CurrentProfile.Gold);
            // A full impression ends the game in the Titres scene.
            Assert.True(RunUntil(() => Application.loadedLevelName == "Titres", 5), "the prince's win did not end the game");
        }

        [Fact]
        public void TheRoguesNoiseAngersTheSeatedCustomersAndHePaysForEachDishServed()
        {
            Room.Enter("Boss1.xml");
            CalmCustomers();
            // The peasant stays calm, so only the rogue's noise can anger him.
            Peasant.PeaceTime = 100;
            var rogue = Find<RogueBehaviour>();
            var customer = SeatCustomer().CustomerBehaviour;
            // Left waiting for his order, the rogue rages, and his noise angers the seated customers.
            Assert.True(RunUntil(() => rogue.CurrentState == rogue.StateAnger, 20), "the rogue did not rage");
            // The rogue's rage angers the seated customer at once.
            Assert.Same(customer.StateAnger, customer.CurrentState);

            // Ordered and served, he eats, and pays his price when the waiter takes his plate.
            var button = rogue.GetComponent<RogueButton>();
            // The first click on the rogue sends the waiter for his order.
            button.OnMouseButtonClick();
            Assert.True(WaiterIs(Room.Garcon.StateIdleRight), "the waiter took no order");
            Find<BarTwisterTool>().OnMouseButtonClick();
            Assert.True(RunUntil(() => Food() != null, 30), "no dish came from the cook");
            Food().OnMouseButtonClick();
            Assert.True(WaiterIs(Room.Garcon.StateIdleRight), "the waiter did not take the dish");
            // The second click on the rogue serves him his dish.
            button.OnMouseButtonClick();
            Assert.True(RunUntil(() => rogue.CurrentState == rogue.StateEating, 20), "the rogue was not served");

            // He messes his table while eating and eats on once it is cleaned.
            Assert.True(RunUntil(() => rogue.CurrentState == rogue.StateWishingToCleanTheTable, 10), "the rogue left no mess");
            // His mess is cleaned with the broom, as any table's is.
            Find<MessKiller>().OnMouseButtonClick();
            Assert.True(WaiterIs(Room.Garcon.StateIdleBroom), "the waiter did not take the broom");
            Find<TableMess>().OnMouseButtonClick();
            Assert.True(RunUntil(() => rogue.CurrentState == rogue.StateWishingMenu, 20), "the rogue did not finish his dish");
            // Clicking him while he wishes for the menu makes the waiter take his plate, and he
            // reads the menu again.
            button.OnMouseButtonClick();
            Assert.True(RunUntil(() => rogue.CurrentState == rogue.StateReadingMenu, 20), "the waiter did not take the plate");
            // He pays 40 gold when his plate is taken.
            Assert.Equal(40, ProfileManager.Instance.CurrentProfile.Gold);
        }

        [Fact]
        public void ACustomersMessAtTheRoguesTableIsCleanedWhileHeWaitsForHisDishAndBothGoOn()
        {
            Room.Enter("Boss1.xml");
            CalmCustomers();
            Peasant.PeaceTime = 1000;
            // The peasant now always messes his table.
            Peasant.MessChance = 100;
            var rogue = Find<RogueBehaviour>();
            // Chair 0 is the other chair at the rogue's table (his own chair is none of the customers').
            var customer = SeatCustomer();
            var b = customer.CustomerBehaviour;
            // The rogue's order is taken first, then the customer's.
            Assert.True(RunUntil(() => rogue.CurrentState == rogue.StateReadyToOrder, 20));
            Click(rogue.GetComponent<RogueButton>());
            Assert.True(WaiterIs(Room.Garcon.StateIdleRight), "the waiter took no order");
            Click(Find<BarTwisterTool>());
            Order(customer);
            // DishOf picks the customer's own dish by its order's customer ID, since the rogue's
            // dish may be on the bar too.
            Assert.True(RunUntil(() => DishOf(customer) != null, 60), "no dish came from the cook");
            Click(DishOf(customer));
            Assert.True(WaiterIs(Room.Garcon.StateIdleRight));
            Click(customer.GetComponent<CustomerButton>());
            Assert.True(RunUntil(() => Find<TableMess>() != null, 30), "the customer left no mess");

            // The mess is cleaned while the rogue still waits for his dish: he waits on, his neighbour eats on.
            Click(Find<MessKiller>());
            Assert.True(WaiterIs(Room.Garcon.StateIdleBroom), "the waiter did not take the broom");
            Click(Find<TableMess>());
            Assert.True(RunUntil(() => b.CurrentState == b.StateEating, 20), "the customer does not eat on");
            // If the rogue happens to be angry at that moment, the state he was in before the
            // anger must be waiting for food.
            Assert.Same(rogue.StateWaitingForFood, rogue.CurrentState == rogue.StateAnger ? rogue.PreviousState : rogue.CurrentState);
        }

        [Fact]
        public void TheBroomTakenToTheRogueAngryAtHisMessCleansHisTableAndHeEatsOn()
        {
            Room.Enter("Boss1.xml");
            var g = Room.Garcon;
            var rogue = Find<RogueBehaviour>();
            var button = rogue.GetComponent<RogueButton>();
            Assert.True(RunUntil(() => rogue.CurrentState == rogue.StateReadyToOrder, 20));
            Click(button);
            Assert.True(WaiterIs(g.StateIdleRight), "the waiter took no order");
            Click(Find<BarTwisterTool>());
            Assert.True(RunUntil(() => Food() != null, 30), "no dish came from the cook");
            Click(Food());
            Assert.True(WaiterIs(g.StateIdleRight), "the waiter did not take the dish");
            Click(button);
            Assert.True(RunUntil(() => rogue.CurrentState == rogue.StateWishingToCleanTheTable, 20), "the rogue left no mess");
            Click(Find<MessKiller>());
            Assert.True(WaiterIs(g.StateIdleBroom), "the waiter did not take the broom");

            // Left too long he rages; the broom brought to him cleans his table, and he eats on.
            Assert.True(RunUntil(() => rogue.CurrentState == rogue.StateAnger, 20), "the rogue did not rage");
            Click(button);
            // Allows up to 7 s for his table to be cleaned and for him to eat again.
            Assert.True(RunUntil(() => rogue.CurrentState == rogue.StateEating, 7), "the rogue's table was not cleaned");
            // He went straight from anger back to eating.
            Assert.Same(rogue.StateAnger, rogue.PreviousState);
            Assert.Null(Find<TableMess>());
            Assert.True(WaiterIs(g.StateIdleEmpty), "the waiter kept the broom");
            Assert.True(RunUntil(() => rogue.CurrentState == rogue.StateWishingMenu, 10), "the rogue did not finish his dish");
        }

        [Fact]
        public void TheDebaucheePoisonsADishOnTheBarThatMustGoToTheHeapNotToTheCustomer()
        {
            Room.Enter("Boss2.xml");
            CalmCustomers();
            Peasant.PeaceTime = 100;
            // The change is made on the boss entry of type 2, as in the debauchee's other test.
            GlobalParameters.Instance.CustomersData.Bosses.Single(b => b.Type == 2).PoisonFoodFreq = 1;
            var customer = SeatCustomer();
            var behaviour = customer.CustomerBehaviour;
            Order(customer);
            // The ?. keeps the condition false while no dish is on the bar.
            Assert.True(RunUntil(() => Food()?.PoisonedFood() == true, 30), "the debauchee poisoned no dish");

            // Thrown on the heap, the poisoned dish takes the order with it: the customer orders again.
            Food().OnMouseButtonClick();
            Assert.True(WaiterIs(Room.Garcon.StateIdleRight), "the waiter did not take the dish");
            // The waiter's hand holds the dish typed as poisoned food.
            Assert.Equal(GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFoodPoisoned, Room.Garcon.RHandPlateData.ObjectType);
            Find<GarbageCollector>().OnMouseButtonClick();
            Assert.True(WaiterIs(Room.Garcon.StateIdleEmpty), "the dish was not thrown away");
            // Throwing the poisoned dish away cancels the order, so the customer is ready to order
            // again.
            Assert.Same(behaviour.StateReadyToOrder, behaviour.CurrentState);

            // Served, the next poisoned dish takes all the customer's patience: he leaves unpleased.
            Order(customer);
            Assert.True(RunUntil(() => Food()?.PoisonedFood() == true, 30), "the debauchee poisoned no dish");
            Food().OnMouseButtonClick();
            Assert.True(WaiterIs(Room.Garcon.StateIdleRight), "the waiter did not take the dish");
            customer.GetComponent<CustomerButton>().OnMouseButtonClick();
            Assert.True(RunUntil(() => behaviour.CurrentState == behaviour.StateEating, 20), "the dish was not served");
            // Either he has already left, or he is leaving unpleased.
            Assert.True(RunUntil(() => behaviour == null || behaviour.CurrentState == behaviour.StateLeavingUnpleased, 5), "the poison did not anger the customer");
            // No gold is earned.
            Assert.Equal(0, ProfileManager.Instance.CurrentProfile.Gold);
        }

        [Fact]
        public void TheThiefRobsACustomerLeftUnpaidAndPayingInTimeStopsHim()
        {
            Room.Enter("Boss3.xml");
            CalmCustomers();
            // Every customer gets 100 s of peace.
            foreach (var c in GlobalParameters.Instance.CustomersData.Customers) c.PeaceTime = 100;
            var customer = SeatCustomer();
            var behaviour = customer.CustomerBehaviour;
            Serve(customer);
            Assert.True(RunUntil(() => Find<ThiefBehaviour>() != null, 20), "the thief did not come");
            var thief = Find<ThiefBehaviour>();
            Assert.True(RunUntil(() => behaviour.CurrentState == behaviour.StateReadyToPay, 20));
            // Once the customer is ready to pay, the thief acts within 6 s.
            Assert.True(RunUntil(() => thief.CurrentState == thief.StateAction, 6), "the thief robbed no one");
            Assert.True(RunUntil(() => behaviour == null, 20), "the robbed customer did not leave");
            // The robbed customer leaves without paying anything.
            Assert.Equal(0, ProfileManager.Instance.CurrentProfile.Gold);
            // His plate is left as garbage, for the waiter to carry to the heap.
            Find<Dish>().OnMouseButtonClick();
            // The plate taken from his table is garbage.
            Assert.True(WaiterIs(Room.Garcon.StateIdleRight), "the waiter did not take the plate");
            Find<GarbageCollector>().OnMouseButtonClick();
            Assert.True(WaiterIs(Room.Garcon.StateIdleEmpty), "the plate held no garbage");

            // The next customer, at a table free of the thief and of the robbed dish, pays before the delay.
            var chairs = UnityEngine.Object.FindObjectsOfType(typeof(ChairSittingZone)).Cast<ChairSittingZone>().ToList();
            // Picks a chair such that every chair at its position, meaning every chair of its
            // table, is empty, and passes that chair's ID to SeatCustomer.
            customer = SeatCustomer(chairId: chairs.First(c => chairs.Where(o => o.transform.position == c.transform.position).All(o => o.GetComponentInChildren<ChairContainer>().Empty)).ID);
            Serve(customer);
            Pay(customer);
            // The usual 15, plus 7 for quick service.
            Assert.Equal(15 + 7, ProfileManager.Instance.CurrentProfile.Gold);
        }

        [Fact]
        public void TheThiefJumpsToAnotherChairInHisTimeAndLeavesWhenHisTimeIsUpFreeingHisChair()
        {
            // Boss3.xml: the thief comes at 15 s, jumps every 12 s (Customers.xml) and leaves at 90 s.
            Room.Enter("Boss3.xml");
            CalmCustomers();
            foreach (var c in GlobalParameters.Instance.CustomersData.Customers) c.PeaceTime = 1000;
            Assert.True(RunUntil(() => Find<ThiefBehaviour>() != null, 20), "the thief did not come");
            var thief = Find<ThiefBehaviour>();
            // The thief's seat is the ChairContainer he is parented to.
            ChairContainer Seat() => thief.transform.parent.GetComponent<ChairContainer>();
            var first = Seat();
            Assert.False(first.Empty);
            // Eleven seconds in, before his 12 s jump, he still sits on his first chair.
            Room.RunSeconds(11);
            Assert.Same(first, Seat());
            // Within two more seconds he moves to another chair.
            Assert.True(RunUntil(() => Seat() != first, 2), "the thief did not jump");
            Assert.True(first.Empty);
            // Seventy more seconds bring him close to his 90 s exit.
            Room.RunSeconds(70);
            ChairContainer last = null;
            // The chair he sat on until he left.
            Assert.True(RunUntil(() => { if (thief == null) return true; last = Seat(); return false; }, 10), "the thief did not leave");
            // The last chair he sat on is free once he has gone.
            Assert.True(last.Empty);
        }

        [Fact]
        public void ARobbingThiefWhoseOtherFreeChairIsTakenMeanwhileSitsBackOnHisOwn()
        {
            Room.Enter("Boss3.xml");
            CalmCustomers();
            foreach (var c in GlobalParameters.Instance.CustomersData.Customers) c.PeaceTime = 1000;
            Assert.True(RunUntil(() => Find<ThiefBehaviour>() != null, 20), "the thief did not come");
            var thief = Find<ThiefBehaviour>();
            // His robbery's clip lasts a second, as the art's does.
            thief.GetComponentsInChildren<Animation>(true)[0]["Action"].length = 1f;
            var chairs = UnityEngine.Object.FindObjectsOfType(typeof(ChairSittingZone)).Cast<ChairSittingZone>().ToList();
            // Free lists the chairs whose container is empty, and recomputes the list on every
            // call.
            ChairSittingZone[] Free() => chairs.Where(c => c.GetComponentInChildren<ChairContainer>().Empty).ToArray();
            // A table's chairs stand apart, as in the art, for a customer to be dropped on each.
            foreach (var c in chairs) c.transform.position += new Vector3(0.1f * c.ID, 0, 0);
            // Eleven chairs: the thief and nine customers leave one free, and the tenth waits.
            var robbed = SeatCustomer(chairId: Free()[0].ID);
            while (Free().Length > 1) SeatCustomer(chairId: Free()[0].ID);
            // The first customer seated is served so that the thief robs him.
            Serve(robbed);
            Assert.True(RunUntil(() => thief.CurrentState == thief.StateAction, 30), "the thief robbed no one");
            // His own chair, which he leaves in order to rob.
            var own = thief.transform.parent.GetComponent<ChairContainer>();
            // Meanwhile the other free chair is taken, leaving only his own.
            SeatCustomer(chairId: Free().First(c => c.GetComponentInChildren<ChairContainer>() != own).ID);
            // The frames run on a thread of their own, so that a search for a chair that never ends fails the test rather than hangs it.
            var back = false;
            // Three seconds of frames run on a background thread, which does not keep the process
            // alive.
            var frames = new System.Threading.Thread(() => back = RunUntil(() => thief.CurrentState == thief.StateIdle, 3)) { IsBackground = true };
            frames.Start();
            // Join waits at most 60 s of real time. Both the thread's end and its result are
            // required.
            Assert.True(frames.Join(TimeSpan.FromSeconds(60)) && back, "the thief found no chair to go back to");
            // He is back on his own chair, which is taken again.
            Assert.Same(own, thief.transform.parent.GetComponent<ChairContainer>());
            Assert.False(own.Empty);
        }

        [Fact]
        public void AFullWaitingZoneHoldsTheNextCustomerUntilASpotFrees()
        {
            Room.Enter("Hard.xml");
            CalmCustomers();
            foreach (var c in GlobalParameters.Instance.CustomersData.Customers) c.PeaceTime = 1000;
            // Counts every customer object in the scene.
            int Count() => UnityEngine.Object.FindObjectsOfType(typeof(CustomerController)).Length;
            // Twelve customers, one every 6 s; the ten spots are full after 56 s and the eleventh waits.
            Room.RunSeconds(75);
            // Ten customers, one on each spot.
            Assert.Equal(10, Count());
            // A waiting customer's spot, which frees up when he is seated.
            var spot = WaitingCustomer().transform.position;
            SeatCustomer();
            // The eleventh customer comes in within 2 s.
            Assert.True(RunUntil(() => Count() == 11, 2), "the next customer did not come in");
            // The newcomer is expected as the last CustomerController listed, standing on the
            // freed spot.
            Assert.Equal(spot, UnityEngine.Object.FindObjectsOfType(typeof(CustomerController)).Cast<CustomerController>().Last().transform.position);
        }

        [Fact]
        public void TheLayoutsCustomersComeInItsOrderEachAtItsTimeAfterTheLastWithItsLookAndTheLevelEndsWhenAllHaveLeftBossAside()
        {
            Room.Enter("Boss1.xml");
            EndWindowArt();
            // Every customer gets half a second of peace and an angered patience loss of 100, so
            // each leaves soon after coming in.
            foreach (var c in GlobalParameters.Instance.CustomersData.Customers) (c.PeaceTime, c.LoosingPatienceSpeedAngered) = (0.5f, 100);
            var arrivals = new List<(float Time, string Look)>();
            // Time of the last arrival, starting from the level's start.
            float last = Time.time;
            // Each arrival records the seconds since the previous one and the behaviour's object
            // name.
            Tavern.Common.EventSystem.Streams.GameStream.AddEventListener(Tavern.Common.EventSystem.Streams.GameStreamEvent.Announcement_newCustomerEnter, e =>
            {
                // Only events whose data is a CustomerController are counted.
                if (((Tavern.Common.EventSystem.Streams.StreamEvent)e).Data is CustomerController c)
                    (arrivals, last) = (arrivals.Append((Time.time - last, c.CustomerBehaviour.name)).ToList(), Time.time);
            });
            // Each leaves unpleased before the next comes; the rogue of the layout is not one of its customers.
            Assert.True(RunUntil(() => Ui.Head is TavernGame.Notifications.NotificationTypes.EndLevel, 80), "the level did not end");
            // The looks carry (Clone), the suffix Unity gives to instantiated copies.
            Assert.Equal(new[] { "peasant_m", "peasant_f", "kid_f", "peasant_f", "knight_m", "peasant_f", "kid_f", "peasant_f" }.Select(l => l + "(Clone)"), arrivals.Select(a => a.Look));
            // The first comes 2 s after the start and each other 7 s after the one before. Each
            // may be up to 0.05 s late, never early.
            Assert.All(arrivals.Select((a, i) => a.Time - (i == 0 ? 2 : 7)), d => Assert.InRange(d, 0, 0.05f));
            // Eight customers lost.
            Assert.Contains("8", Game.Get<TextMesh>(Ui.Head, "_customersLoosedTxt").text);
        }

        [Fact]
        public void TheCookPreparesEachFoodInItsTypesTimeLessTheUpgradedBarsShare()
        {
            // The first room's bar counter is marked as bought before the level starts.
            Room.Enter("Easy.xml", user => user.RoomUpgrades[0][UpgradableObjects.Bar] = true);
            CalmCustomers();
            var customer = SeatCustomer();
            Assert.True(RunUntil(() => customer.CustomerBehaviour.CurrentState == customer.CustomerBehaviour.StateReadyToOrder, 10));
            customer.GetComponent<CustomerButton>().OnMouseButtonClick();
            Assert.True(WaiterIs(Room.Garcon.StateIdleRight), "the waiter took no order");
            Find<BarTwisterTool>().OnMouseButtonClick();
            Assert.True(RunUntil(() => Room.Cook.CurrentState == Room.Cook.StateWork, 20), "the cook did not start");
            // The food type of the order the cook is working on, read from its private
            // _customerOrder.
            int type = Game.Get<CustomerOrder?>(Room.Cook, "_customerOrder").Value.FoodType, frames = 0;
            // Counts frames while the cook works, up to 900 (15 s). For example, a 5 s food should
            // take 4 s, or 240 frames, with the upgrade.
            for (; Room.Cook.CurrentState == Room.Cook.StateWork && frames < 900; frames++) Player.Step();
            // The room type's time for that food, less the upgraded bar counter's 20%.
            Assert.Equal(GlobalParameters.Instance.RoomTypeContent[0].FoodProps.Single(f => f.Type == type).TimePreparing * 0.8f, frames / 60f, 1);
        }

        [Fact]
        public void OnlyTheUpgradesOwnedLengthenTheCustomersPatience()
        {
            Room.Enter("Easy.xml");
            // The windows (3 s) and the entrance (4 s) give the waiting customer's patience; only the windows are bought.
            ProfileManager.Instance.CurrentProfile.RoomUpgrades[0][UpgradableObjects.Window] = true;
            // The timing starts once a customer is waiting.
            var behaviour = WaitingCustomer().CustomerBehaviour;
            // Just under PeaceTime plus the windows' 3 s, he is still waiting.
            Room.RunSeconds(Peasant.PeaceTime + 3 - 0.1f);
            Assert.Same(behaviour.StateWaitingNotAtTheTable, behaviour.CurrentState);
            // Two tenths of a second later he is angry, so the entrance's 4 s were not added.
            Room.RunSeconds(0.2f);
            Assert.Same(behaviour.StateAnger, behaviour.CurrentState);
        }

        /// <summary>
        /// Like Food, but only the dish whose order carries the given customer's ID.
        /// </summary>
        private static Dish DishOf(CustomerController c) => UnityEngine.Object.FindObjectsOfType(typeof(Dish)).Cast<Dish>().FirstOrDefault(d => !d.IsGarbageOnTheDish() && d.transform.parent.name != "_garbageContainer" && d.CustomerOrder()?.CustomerID == c.CustomerBehaviour.ID);

        /// <summary>
        /// The component must derive from _AButton3D; otherwise the cast throws.
        /// </summary>
        private static void Click(Component c) => ((Tavern.Core.HighlightingSystem.View3D._AButton3D)c).OnMouseButtonClick();

        /// <summary>Patient customers seated at two tables (a table's chairs stand at its place in the blank art).</summary>
        private static (CustomerController, CustomerController) SeatTwo()
        {
            CalmCustomers();
            // A thousand seconds of peace keeps both customers patient.
            foreach (var c in GlobalParameters.Instance.CustomersData.Customers) c.PeaceTime = 1000;
            var a = SeatCustomer();
            // Chairs of one table share its position, so a chair at another position belongs to
            // another table.
            var chairs = UnityEngine.Object.FindObjectsOfType(typeof(ChairSittingZone)).Cast<ChairSittingZone>();
            return (a, SeatCustomer(chairId: chairs.First(c => c.transform.position != a.transform.position).ID));
        }

        /// <summary>Both orders taken in one walk: a's slip in the right hand, b's in the left; the twister (one slot in the art) takes the right one.</summary>
        private static (CustomerController, CustomerController) TwoSlipsOneOnTheTwister()
        {
            var (a, b) = SeatTwo();
            var g = Room.Garcon;
            // Both customers must be ready to order before the clicks, so one walk takes both
            // orders.
            Assert.True(RunUntil(() => a.CustomerBehaviour.CurrentState == a.CustomerBehaviour.StateReadyToOrder && b.CustomerBehaviour.CurrentState == b.CustomerBehaviour.StateReadyToOrder, 20));
            // The first click fills the right hand and the second the left.
            Click(a.GetComponent<CustomerButton>());
            Click(b.GetComponent<CustomerButton>());
            Assert.True(WaiterIs(g.StateIdleRightLeft), "the waiter holds no two slips");
            // a's slip is in the right hand and b's in the left.
            Assert.Equal((a.CustomerBehaviour.ID, b.CustomerBehaviour.ID), (g.RHandPlateData.CustomerOrder.Value.CustomerID, g.LHandPlateData.CustomerOrder.Value.CustomerID));
            Click(Find<BarTwisterTool>());
            // After the twister, the waiter holds only the left slip.
            Assert.True(WaiterIs(g.StateIdleLeft), "the right slip was not left on the twister");
            return (a, b);
        }

        [Fact]
        public void TheWaiterCarriesTwoOrdersAndTwoDishesAtOnceAndEachReachesItsOwnCustomer()
        {
            Room.Enter("Easy.xml");
            var g = Room.Garcon;
            var (a, b) = TwoSlipsOneOnTheTwister();
            // The left slip goes once the cook has taken the first.
            Assert.True(RunUntil(() => Room.Cook.CurrentState == Room.Cook.StateWork, 20), "the cook did not start");
            // The twister takes the left slip once the cook has taken the first.
            Click(Find<BarTwisterTool>());
            Assert.True(WaiterIs(g.StateIdleEmpty), "the left slip was not left on the twister");
            // Both dishes taken from the bar, b's in the right hand and a's in the left, then given in one walk.
            Assert.True(RunUntil(() => DishOf(a) != null && DishOf(b) != null, 60), "the cook did not make both dishes");
            // b's dish is taken first, into the right hand; a's goes to the left.
            Click(DishOf(b));
            Click(DishOf(a));
            Assert.True(WaiterIs(g.StateIdleRightLeft), "the waiter does not hold two dishes");
            Click(b.GetComponent<CustomerButton>());
            Click(a.GetComponent<CustomerButton>());
            Assert.True(RunUntil(() => a.CustomerBehaviour.CurrentState == a.CustomerBehaviour.StateEating && b.CustomerBehaviour.CurrentState == b.CustomerBehaviour.StateEating, 30), "a dish did not reach its customer");
            Assert.Same(g.StateIdleEmpty, g.CurrentState);
        }

        [Fact]
        public void AWaiterWithOnlyHisLeftHandFullStillHoldsItWhenHisTargetHasNothingForHimOrLeaves()
        {
            // The rogue reads his menu all along.
            Room.Enter("Boss1.xml", _ => GlobalParameters.Instance.CustomersData.Bosses.Single(b => b.Type == 1).OrderTime = 1000);
            var g = Room.Garcon;
            var (a, _) = TwoSlipsOneOnTheTwister();
            // On his way to a, a's patience ends in a noise (as the rogue's rage makes one) and he leaves.
            Click(a.GetComponent<CustomerButton>());
            // a's patience is set to zero and a noise is sent, which makes him leave.
            a.CustomerBehaviour.LifeTimeProp = 0;
            Tavern.Common.EventSystem.Streams.GameStream.DispatchEvent(Tavern.Common.EventSystem.Streams.GameStreamEvent.GreatNoise, null);
            Assert.True(RunUntil(() => a == null, 1), "a did not leave");
            // The waiter keeps the left slip when his target leaves.
            Assert.Same(g.StateIdleLeft, g.CurrentState);
            // The rogue is still reading his menu, so the waiter comes back from him unchanged.
            Click(Find<RogueBehaviour>().GetComponent<RogueButton>());
            Assert.True(WaiterIs(g.StateIdleLeft), "back from the rogue, the waiter does not hold the left slip");
            // a's slip is gone from the twister, which takes the left one.
            Click(Find<BarTwisterTool>());
            Assert.True(WaiterIs(g.StateIdleEmpty), "the left slip was not left on the twister");
        }

        [Fact]
        public void TheWaiterThrowsAPaidPlateAwayWhileHoldingADishAndServesItAfter()
        {
            Room.Enter("Easy.xml");
            var g = Room.Garcon;
            var (a, b) = SeatTwo();
            Serve(a);
            Order(b);
            // Waits for b's dish to be on the bar and for a to be ready to pay.
            Assert.True(RunUntil(() => DishOf(b) != null && a.CustomerBehaviour.CurrentState == a.CustomerBehaviour.StateReadyToPay, 60));
            // b's dish in the right hand, a's plate in the left once he has paid.
            Click(DishOf(b));
            // Clicking a takes his payment and puts his plate in the left hand.
            Click(a.GetComponent<CustomerButton>());
            Assert.True(WaiterIs(g.StateIdleRightLeft), "the waiter does not hold the dish and the plate");
            // The plate in the left hand is typed as Garbage.
            Assert.Equal(GarconBehaviour.GarconOnPlateObjectTypes.Garbage, g.LHandPlateData.ObjectType);
            // Only the plate goes to the heap; the dish stays in hand for b.
            Click(Find<GarbageCollector>());
            // After the heap, only the right hand holds anything.
            Assert.True(WaiterIs(g.StateIdleRight), "the plate was not thrown away");
            Assert.Equal(GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFood, g.RHandPlateData.ObjectType);
            Click(b.GetComponent<CustomerButton>());
            Assert.True(RunUntil(() => b.CustomerBehaviour.CurrentState == b.CustomerBehaviour.StateEating, 20), "the dish did not reach b");
        }
    
        /// <summary>The window of a collection piece won (a Resources prefab) with the eleven collections' art.</summary>
        private static void CollectionWindowArt()
        {
            // The prefab of the collection piece window, completed with the eleven collections'
            // art.
            Ui.Collections(Ui.Prefab<TavernGame.Notifications.NotificationTypes.Collections.GettingCollectionItem>(Tavern.Common.Notifications.NotificationType.OnCollectionPiece));
        }

        [Fact]
        public void ABossLevelWonWithNoLossCountsItsStarsAndTheBossAndTheCheatWinsEveryStarWithThePiece()
        {
            // Boss1.xml is the sixth level: its three stars, no customer lost, a boss beaten.
            Room.Enter("Boss1.xml", user => user.BuildingsUnlocked.Add(true));
            // The profile from this Enter, before the cheat loop enters again.
            var profile = ProfileManager.Instance.CurrentProfile;
            // The window must be ready before the piece's notification can show.
            CollectionWindowArt();
            // The third star's gold of the sixth level, which is index 5.
            profile.Gold += Room.Map().Buildings[0].Levels[5].StarsRewards.GoldForTheStar.ThirdStar;
            // The piece's window comes up, and its OK closes it.
            Ui.Settle(90);
            Ui.Click(Game.Get<Button2D>(Ui.Head, "_btnOk"));
            // No more gold is added; the level ends and returns to the map.
            EndLevelToMap(0);
            Assert.Equal(new[] { true, true, true }, profile.LevelStarsCollected[5]);
            // LastGameLevel 5, 3 stars, a star achievement of 3, one boss beaten, and one level
            // without a lost customer.
            Assert.Equal((5, 3, 3, 1, 1), (profile.LastGameLevel, profile.Star, profile.Ach6_Stars, profile.Ach1_Bosses, profile.Ach11_LevelsNoClientLose));

            // The cheat wins a level's three stars, and a collection level's piece, which stays the player's.
            foreach (var (layout, level) in new[] { ("Easy.xml", 0), ("Medium.xml", 3) })
            {
                // Each Enter resets the world, so the profile is read again.
                Room.Enter(layout);
                profile = ProfileManager.Instance.CurrentProfile;
                CollectionWindowArt();
                Player.SceneLoading = name => { if (name == "Map") MapTests.BuildMap(); };
                // The level-winning cheat event.
                Tavern.Common.EventSystem.Streams.GameStream.DispatchEvent(Tavern.Common.EventSystem.Streams.GameStreamEvent.Cheats_WinLevel);
                // The piece's window stops the time, and the way to the map with it, until its OK.
                Ui.Settle(90);
                // Only level 3 gives a collection piece, whose window must be closed with OK.
                // Level 0 goes to the map at once.
                if (level > 0) Ui.Click(Game.Get<Button2D>(Ui.Head, "_btnOk"));
                Assert.True(RunUntil(() => Application.loadedLevelName == "Map", 5), "the cheat did not go to the map");
                Assert.Equal(new[] { true, true, true }, profile.LevelStarsCollected[level]);
                Assert.Equal((level, 3), (profile.LastGameLevel, profile.Star));
                // Level 3 adds one collection of type 1; level 0 adds none.
                Assert.Equal(level > 0 ? new[] { 1 } : new int[0], profile.Collections.Values.Select(c => c.CollectionType));
            }
        }

        [Fact]
        public void ACustomerJoiningATableGivesTheOthersThereTheBuffOrDebuffOfTheirTypesRuleAndItsViewerShowsIt()
        {
            // Peasant, elite and child, in the order they come, at the second table's three chairs.
            Room.Enter("Hard.xml");
            CalmCustomers();
            foreach (var c in GlobalParameters.Instance.CustomersData.Customers) c.PeaceTime = 1000;
            // The art sets a table's chairs apart: the blank one has them all at its place.
            foreach (var chair in UnityEngine.Object.FindObjectsOfType(typeof(ChairSittingZone)).Cast<ChairSittingZone>().Where(c => c.ID == 3 || c.ID == 4))
                chair.transform.parent.position += new Vector3(0, 0, 1.5f * (chair.ID - 2));
            // Chairs 2, 3 and 4 are the second table's three.
            var (p, e) = (SeatCustomer(chairId: 2), SeatCustomer(chairId: 3));
            var (peasant, elite) = (p.CustomerBehaviour, e.CustomerBehaviour);
            // A peasant has no rule for an elite.
            Assert.Null(Find<DebufViewer>());
            // The elite's peace time before the child joins.
            float peace = Game.Get<float>(elite.StateReadyToOrder, "_timeOfPeace");
            var child = SeatCustomer(chairId: 4);
            // Types 0, 2 and 1: the peasant, the elite and the child.
            Assert.Equal((0, 2, 1), (p.CustomerType, e.CustomerType, child.CustomerType));

            var buffs = GlobalParameters.Instance.CustomersData.Buffs;
            // The peasant gets the child-to-peasant buff as an extra money percent.
            Assert.Equal(buffs.ChildToPeasant, Game.Get<float>(peasant, "_aditionalMoneyPercent"));
            // The elite's peace time changes by the child-to-elite percentage, compared to three
            // decimals.
            Assert.Equal(peace * (1 + buffs.ChildToElite / 100), Game.Get<float>(elite.StateReadyToOrder, "_timeOfPeace"), 3);
            // Each viewer shows its sign: a plus of the money for the peasant, a minus for the elite.
            Assert.Equal(new[] { "Minus(Clone)", "MoneyForFood(Clone)" }, UnityEngine.Object.FindObjectsOfType(typeof(DebufViewer)).Cast<DebufViewer>()
                .Select(v => v.transform.Cast<Transform>().Last().name).OrderBy(n => n));
        }

        /// <summary>The carnival's end window (a Resources prefab) with its hearts and texts.</summary>
        private static void CarnivalEndArt()
        {
            // The carnival end window prefab for the CarnivalEnd notification.
            var end = Ui.Prefab<TavernGame.src.Notifications.NotificationTypes.EndCarnival>(Tavern.Common.Notifications.NotificationType.CarnivalEnd);
            Room.Assets.Add(end.gameObject);
            // Three heart transforms and three heart texts, made under the window.
            Player.SetField(end, "_hearts", new[] { 1, 2, 3 }.Select(i => Ui.Asset<Transform>(end.transform)).ToArray());
            Player.SetField(end, "_heartsTxt", new[] { 1, 2, 3 }.Select(i => Ui.Asset<TextMesh>(end.transform)).ToArray());
            // Every TextMesh gets a MeshRenderer, the component that draws its text.
            foreach (var text in end.GetComponentsInChildren<TextMesh>(true)) text.gameObject.AddComponent<MeshRenderer>();
        }

        /// <summary>The carnival's end window once it has appeared; its OK closes it.</summary>
        private static void CloseCarnivalEnd()
        {
            // Allows up to 5 s for the end window to come up.
            Assert.True(RunUntil(() => Ui.Head is TavernGame.src.Notifications.NotificationTypes.EndCarnival, 5), "the carnival's end did not show");
            Room.RunSeconds(3);
            Ui.Click(Game.Get<Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton.ThreeStates_Button>(Ui.Head, "_btnOk"));
            // The carnival ends in the main menu.
            Assert.True(RunUntil(() => Application.loadedLevelName == "MainMenu", 5), "the carnival did not go back to the main menu");
        }

        [Fact]
        public void ACarnivalServedToTheLastGuestPaysItsThreeHeartsAndUnlocksTheNextLevel()
        {
            // Carnival level 1 is unlocked and entered.
            Room.EnterCarnival(1);
            CarnivalEndArt();
            // Patient guests, so that they can be served one after another.
            foreach (var c in GlobalParameters.Instance.CustomersData.Customers) c.PeaceTime = 1000;
            // Ten guests are served one after another.
            for (int i = 0; i < 10; i++)
            {
                // Each guest is seated, wants one of the three foods, and the waiter brings it from its machine.
                var customer = SeatCustomer();
                var behaviour = customer.CustomerBehaviour;
                Assert.True(RunUntil(() => behaviour.CurrentState == behaviour.StateWaitingForFood, 20));
                // FoodTypeExpected indexes the machine types: 0 is meat, 1 honey and 2 popcorn.
                var machine = (Tavern.Core.HighlightingSystem.View3D._AButton3D)Find(new[] { typeof(MeatMachine), typeof(HoneyMachine), typeof(PopcornMachine) }[behaviour.FoodTypeExpected]);
                machine.OnMouseButtonClick();
                // The first click starts the machine cooking. The loop waits until the waiter is
                // back empty-handed and the machine reports its food done.
                Assert.True(RunUntil(() => Room.Garcon.CurrentState == Room.Garcon.StateIdleEmpty && ((dynamic)machine).IsFoodDone(), 20), "the food was not cooked");
                // The second click on the machine makes the waiter take the food.
                machine.OnMouseButtonClick();
                Assert.True(RunUntil(() => Room.Garcon.CurrentState == Room.Garcon.StateIdleRight, 20), "the waiter did not take the food");
                customer.GetComponent<CustomerButton>().OnMouseButtonClick();
                Pay(customer);
                // The waiter throws the leftovers away.
                Find<GarbageCollector>().OnMouseButtonClick();
                Assert.True(WaiterIs(Room.Garcon.StateIdleEmpty), "the waiter did not throw the leftovers away");
            }
            // All ten guests served.
            Assert.Equal(10, GlobalParameters.Instance.CarnivalClientsServed);
            var profile = ProfileManager.Instance.CurrentProfile;
            CloseCarnivalEnd();
            // All three hearts kept for level 1.
            Assert.Equal(3, profile.CarnavalLevelHearts[1]);
            // The next carnival level is unlocked.
            Assert.Equal(2, profile.CarnavalLevelUnlocked);
            // 75 + 150 + 225 = 450, the same three values passed to the end window below.
            Assert.Equal(75 + 150 + 225, profile.Gold);

            // Ending level 1 again, with level 3 open by then, keeps level 3 open.
            profile.CarnavalLevelUnlocked = 3;
            // Shows the end window again for level 1 with the same values.
            TavernGame.Main.Notifications.Show(Tavern.Common.Notifications.NotificationType.CarnivalEnd, new eSavca.Observer.Pack { Parameters = new object[] { new[] { 75, 150, 225 }, 1 } }, () => { }, false);
            Assert.True(RunUntil(() => Ui.Head is TavernGame.src.Notifications.NotificationTypes.EndCarnival, 5), "the carnival's end did not show");
            Room.RunSeconds(3);
            // Ending level 1 does not lower the unlocked level of 3.
            Assert.Equal(3, profile.CarnavalLevelUnlocked);
        }

        [Fact]
        public void EachCarnivalGuestLeftUnservedBreaksAHeartAndTheThirdEndsTheLevelWithNone()
        {
            Room.EnterCarnival(1);
            CarnivalEndArt();
            Peasant.PeaceTime = 0.5f;
            var hearts = UnityEngine.Object.FindObjectsOfType(typeof(HeartLife)).Cast<HeartLife>().ToList();
            Assert.Equal(3, hearts.Count);
            // The first unserved guest breaks one heart, shown by that heart's _empty sprite.
            Assert.True(RunUntil(() => hearts.Count(h => Game.Get<SpriteRenderer>(h, "_empty").enabled) == 1, 30), "an unserved guest broke no heart");
            Assert.True(RunUntil(() => hearts.All(h => Game.Get<SpriteRenderer>(h, "_empty").enabled), 60), "three unserved guests did not break the three hearts");
            var profile = ProfileManager.Instance.CurrentProfile;
            CloseCarnivalEnd();
            // No hearts kept, the next level stays locked, and no gold is earned.
            Assert.Equal(0, profile.CarnavalLevelHearts[1]);
            Assert.Equal(1, profile.CarnavalLevelUnlocked);
            Assert.Equal(0, profile.Gold);
        }

        [Fact]
        public void AnAngryCustomerIsServedAndGoesBackToWhatHeWasDoing()
        {
            Room.Enter("Easy.xml");
            CalmCustomers();
            Peasant.PeaceTime = 1;
            // While angry his patience does not drop.
            Peasant.LoosingPatienceSpeedAngered = 0;
            var customer = SeatCustomer();
            var b = customer.CustomerBehaviour;
            Order(customer);
            // Out of patience while waiting, angry for a while, then waiting again.
            Assert.True(RunUntil(() => b.CurrentState == b.StateAnger, 5));
            // Within 8 s the anger passes and he waits again.
            Assert.True(RunUntil(() => b.CurrentState != b.StateAnger, 8));
            Assert.Same(b.StateWaitingForFood, b.CurrentState);
            // Given his dish while angry, he eats; a noise angers him and he eats on after it.
            Assert.True(RunUntil(() => Food() != null, 30), "no dish came from the cook");
            Click(Food());
            Assert.True(WaiterIs(Room.Garcon.StateIdleRight));
            // He is angry when the dish arrives and is still served.
            Assert.True(RunUntil(() => b.CurrentState == b.StateAnger, 5));
            Click(customer.GetComponent<CustomerButton>());
            Assert.True(RunUntil(() => b.CurrentState == b.StateEating, 5), "the angry customer was not served");
            Tavern.Common.EventSystem.Streams.GameStream.DispatchEvent(Tavern.Common.EventSystem.Streams.GameStreamEvent.GreatNoise, null);
            // The noise angers him at once, in the same frame.
            Assert.Same(b.StateAnger, b.CurrentState);
            Assert.True(RunUntil(() => b.CurrentState != b.StateAnger, 8));
            // After the anger he goes back to eating.
            Assert.Same(b.StateEating, b.CurrentState);
        }

        [Fact]
        public void ACustomerLeavingInAngerBreaksHisChairWhenHisClipHitsItAndTheTableLetsItGo()
        {
            Room.Enter("Easy.xml");
            CalmCustomers();
            // The peasant now always breaks his chair when he leaves angry.
            Peasant.BreakTheChairChance = 100;
            Peasant.PeaceTime = 0.5f;
            Peasant.LoosingPatienceSpeedAngered = 100;
            var customer = SeatCustomer();
            var b = customer.CustomerBehaviour;
            var chair = customer.GetComponentInParent<ChairSittingZone>();
            // The private chair list of the one table that holds the customer's chair.
            var tableChairs = UnityEngine.Object.FindObjectsOfType(typeof(Table)).Select(t => Game.Get<List<ChairSittingZone>>(t, "_chairs")).Single(c => c.Contains(chair));
            Assert.True(RunUntil(() => b.CurrentState == b.StateLeavingUnpleased, 10), "the customer did not leave in anger");
            // The HitChair clip event, sent by hand, breaks the chair.
            b.SendMessage("AnimationTalk", new AnimationEvent { stringParameter = "HitChair" });
            Player.Step();
            // Unity's == shows the chair has been destroyed.
            Assert.True(chair == null, "the chair was not broken");
            // And the table no longer lists it.
            Assert.DoesNotContain(chair, tableChairs);
        }

        [Fact]
        public void ACustomerServedAtAMessedTableWaitsForTheBroomEvenWhenAngryAndThenEats()
        {
            Room.Enter("Easy.xml");
            CalmCustomers();
            // Two seconds of peace each, and no patience lost while angry.
            foreach (var c in GlobalParameters.Instance.CustomersData.Customers) { c.PeaceTime = 2; c.LoosingPatienceSpeedAngered = 0; }
            Peasant.MessChance = 100;
            // a and b at one table: a messes it while eating, then b is given his dish.
            var a = SeatCustomer();
            // The table's other chair stands aside, as in its art (in the blank art every chair stands at the table's place).
            var chair = UnityEngine.Object.FindObjectsOfType(typeof(ChairSittingZone)).Cast<ChairSittingZone>().First(c => c.ID != 0 && c.transform.position == a.transform.position);
            // The chair is moved 0.6 along x from the table's place.
            chair.transform.position += new Vector3(0.6f, 0, 0);
            var b = SeatCustomer(chairId: chair.ID);
            var bb = b.CustomerBehaviour;
            Serve(a);
            Order(b);
            // Waits for both a's mess and b's dish.
            Assert.True(RunUntil(() => Find<TableMess>() != null && DishOf(b) != null, 60), "no mess or no dish for b");
            Click(DishOf(b));
            Assert.True(WaiterIs(Room.Garcon.StateIdleRight));
            Click(b.GetComponent<CustomerButton>());
            // b waits for the broom instead of eating.
            Assert.True(RunUntil(() => bb.CurrentState == bb.StateWishingToCleanTheTable, 10), "b ate at the messed table");
            // Out of patience, angry for a while, then wishing again.
            Assert.True(RunUntil(() => bb.CurrentState == bb.StateWishingToCleanTheTable && bb.PreviousState == bb.StateAnger, 12));
            Click(Find<MessKiller>());
            Assert.True(WaiterIs(Room.Garcon.StateIdleBroom), "the waiter did not take the broom");
            Click(Find<TableMess>());
            // Once the table is clean, both customers eat.
            Assert.True(RunUntil(() => bb.CurrentState == bb.StateEating && a.CustomerBehaviour.CurrentState == a.CustomerBehaviour.StateEating, 20), "the cleaned table's customers do not eat");
        }

        [Fact]
        public void AnotherCustomersDishIsRefusedAndTheWaiterKeepsItForItsOwner()
        {
            Room.Enter("Easy.xml");
            var g = Room.Garcon;
            var (a, b) = SeatTwo();
            Order(a);
            Assert.True(RunUntil(() => DishOf(a) != null, 30), "no dish came from the cook");
            Order(b);
            Click(DishOf(a));
            Assert.True(WaiterIs(g.StateIdleRight));
            // b refuses a dish that is not his.
            Click(b.GetComponent<CustomerButton>());
            // The waiter walks over and comes back still holding the dish.
            Assert.True(RunUntil(() => g.CurrentState == g.StateWalkRight, 1) && WaiterIs(g.StateIdleRight));
            Assert.Same(b.CustomerBehaviour.StateWaitingForFood, b.CustomerBehaviour.CurrentState);
            // The dish still belongs to a.
            Assert.Equal(a.CustomerBehaviour.ID, g.RHandPlateData.CustomerOrder.Value.CustomerID);
            Click(a.GetComponent<CustomerButton>());
            Assert.True(RunUntil(() => a.CustomerBehaviour.CurrentState == a.CustomerBehaviour.StateEating, 20), "the dish did not reach its owner");
        }

        [Fact]
        public void AKidWishingForSweetsTakesHisOwnDishAndEatsItOnceGivenTheCandy()
        {
            Room.Enter("Medium.xml");
            CalmCustomers();
            Peasant.SweetsRequireChance = 100;
            Peasant.LoosingPatienceSpeedAngered = 0;
            var g = Room.Garcon;
            var customer = SeatCustomer();
            var b = customer.CustomerBehaviour;
            Order(customer);
            Assert.True(RunUntil(() => b.CurrentState == b.StateWishingCandies && Food() != null, 60), "no wish for sweets or no dish");
            Click(Food());
            Assert.True(WaiterIs(g.StateIdleRight));
            // The dish leaves the waiter's right hand; the kid keeps wishing until the candy comes.
            Click(customer.GetComponent<CustomerButton>());
            // The kid takes his dish, which empties the waiter's right hand.
            Assert.True(RunUntil(() => g.CurrentState == g.StateWalkRight, 1) && WaiterIs(g.StateIdleEmpty), "the kid did not take his dish");
            Assert.Equal(GarconBehaviour.GarconOnPlateObjectTypes.Empty, g.RHandPlateData.ObjectType);
            Assert.Same(b.StateWishingCandies, b.CurrentState);
            Click(Find<BasketWithCandies>());
            Assert.True(WaiterIs(g.StateIdleRight), "the waiter took no candy");
            Click(customer.GetComponent<CustomerButton>());
            Assert.True(RunUntil(() => b.CurrentState == b.StateEating, 10), "given the candy, the kid does not eat");
        }

        [Fact]
        public void TheTwisterAndTheHeapLeaveADishInHandAndASlipWhoseCustomerLeavesOnTheWayIsDropped()
        {
            Room.Enter("Easy.xml");
            var g = Room.Garcon;
            var (a, b) = SeatTwo();
            Order(a);
            Assert.True(RunUntil(() => DishOf(a) != null, 30), "no dish came from the cook");
            Click(DishOf(a));
            Assert.True(WaiterIs(g.StateIdleRight));
            // Neither the twister (no slip) nor the heap of the ordinary room (no garbage) takes the dish.
            foreach (Component target in new Component[] { Find<BarTwisterTool>(), Find<GarbageCollector>() })
            {
                // Neither click may change what the waiter holds.
                Click(target);
                Assert.True(RunUntil(() => g.CurrentState == g.StateWalkRight, 1) && WaiterIs(g.StateIdleRight), target.name + " changed the waiter's state");
                Assert.Equal((GarconBehaviour.GarconOnPlateObjectTypes.CustomerOrderFood, a.CustomerBehaviour.ID), (g.RHandPlateData.ObjectType, g.RHandPlateData.CustomerOrder.Value.CustomerID));
            }
            Click(a.GetComponent<CustomerButton>());
            Assert.True(WaiterIs(g.StateIdleEmpty));
            // b's slip on its way to the twister: b leaves, the slip is dropped and the walk ends.
            Assert.True(RunUntil(() => b.CustomerBehaviour.CurrentState == b.CustomerBehaviour.StateReadyToOrder, 20));
            Click(b.GetComponent<CustomerButton>());
            Assert.True(WaiterIs(g.StateIdleRight), "the waiter took no slip");
            Click(Find<BarTwisterTool>());
            Assert.Same(g.StateWalkRight, g.CurrentState);
            // b's patience is set to zero and a noise is sent, so he leaves.
            b.CustomerBehaviour.LifeTimeProp = 0;
            Tavern.Common.EventSystem.Streams.GameStream.DispatchEvent(Tavern.Common.EventSystem.Streams.GameStreamEvent.GreatNoise, null);
            Assert.True(RunUntil(() => b == null, 1), "b did not leave");
            // The waiter stops at once, empty-handed.
            Assert.Same(g.StateIdleEmpty, g.CurrentState);
            // Right hand empty, no marks left, and canMove false.
            Assert.Equal((GarconBehaviour.GarconOnPlateObjectTypes.Empty, 0, false), (g.RHandPlateData.ObjectType, g.GetNrMarks(), g.canMove));
        }
    }
}
