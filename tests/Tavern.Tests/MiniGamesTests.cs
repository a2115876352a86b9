/*
 * Plays each mini-game through a whole round. Enter sets the parameters a map building passes,
 * loads the scene and lets a builder make the scene's root. The builders put the components
 * together by hand, and Filled gives every empty serialized component or GameObject field a child
 * object, recursively, so the game's code finds its references. Helpers then act as the player by
 * calling the game's own hover, click and drag handlers. CloseEndWindow waits for the end window,
 * presses OK and follows the return. The asserts check on-screen counters, the gold or food
 * written to the profile, and the building's sleep timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MiniGames.Dragons;
using MiniGames.Dragons.Components;
using MiniGames.Dragons.Components.Collisions;
using MiniGames.Dragons.Components.Dragon;
using MiniGames.Dragons.Components.Gun;
using MiniGames.Klondike.GrabElements;
using MiniGames.Klondike.Wagon;
using Tavern.Common.Notifications;
using Tavern.Core.Profiler;
using Tavern.Core.Resources;
using TavernGame;
using TavernGame.Notifications.NotificationTypes;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using DragonsTimer = MiniGames.Dragons.Components.Timer.TimerComponent;
using FarmItem = MiniGames.Farm.Components.ItemFieldButton;
using FarmCollector = MiniGames.Farm.Components.VegetablesCollector;
using PaddockItem = MiniGames.Paddock.Components.ItemFieldButton;
using Dish = MiniGames.Kitchen.src.Components.Dish;
using Board = System.Collections.Generic.Dictionary<(int, int), MiniGames.Paddock.Components.ItemFieldButton>;

namespace Tavern.Tests
{
    /// <summary>
    /// The five mini-games, each entered as the map's building does (GlobalParameters set, scene
    /// loaded through ScenesManager), its scene objects built as the engine would load them, the
    /// player's moves sent to the game's own components, and the round ended by its timer into
    /// its end window and back to the map. The 3-D buttons (mouse zone, board pieces, dishes, the
    /// mine's zone) get hover and clicks called as the project's RayCast3D would send them.
    /// </summary>
    public class MiniGamesTests
    {
        // ---------------------------------------------------------------- scene building

        private static int _prefabs;

        /// <summary>A prefab asset: an object outside the scene, as Resources gives it.</summary>
        private static GameObject Prefab(string name, Transform parent = null)
        {
            // The running counter in the path keeps any two calls from asking for the same path.
            // The object's name is then set back to the plain name given.
            var go = (GameObject)Resources.Load("MiniGamesTests/" + _prefabs++ + "/" + name, typeof(GameObject));
            go.name = name;
            if (parent != null) go.transform.parent = parent;
            go.transform.localPosition = Vector3.zero;
            return go;
        }

        private static GameObject Obj(string name, Object parent)
        {
            var go = new GameObject(name);
            // parent must be a GameObject or a Component, and anything else fails the cast.
            go.transform.parent = parent is GameObject p ? p.transform : ((Component)parent).transform;
            go.transform.localPosition = Vector3.zero;
            return go;
        }

        /// <summary>
        /// Gives every empty serialized field of the component that holds a component or a
        /// GameObject a child object (a component's child filled the same way; a GameObject child
        /// with a sprite), as the scene's or prefab's hierarchy would.
        /// </summary>
        private static T Filled<T>(T component, bool prefab = false) where T : Component
        {
            // Walks from the concrete type up to, but not including, MonoBehaviour, taking each
            // level's own fields so that private fields of base classes are reached too. For types
            // such as Transform, which do not derive from MonoBehaviour, the walk ends at null.
            for (var type = component.GetType(); type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // A field counts as serialized when it is public or marked SerializeField.
                    // Abstract component types are skipped because they cannot be added. Fields
                    // already set are left alone, so values assigned before the call survive.
                    bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField));
                    bool isComponent = typeof(Component).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract;
                    if (!serialized || !(isComponent || field.FieldType == typeof(GameObject)) || field.GetValue(component) != null) continue;
                    // The child is named after the field with leading underscores trimmed, so
                    // _timerMesh becomes timerMesh.
                    var name = field.Name.TrimStart('_');
                    // In prefab mode the child comes from Prefab, parented under the component,
                    // rather than from a new scene object.
                    var child = prefab ? Prefab(name, component.transform) : Obj(name, component);
                    if (field.FieldType == typeof(GameObject)) child.AddComponent<SpriteRenderer>();
                    // A GameObject field gets the child itself, which carries a SpriteRenderer. A
                    // Transform field gets the child's transform. Any other type is added to the
                    // child and filled in turn, so the recursion follows the chain of fields.
                    field.SetValue(component, field.FieldType == typeof(GameObject) ? child
                        : field.FieldType == typeof(Transform) ? child.transform
                        : (object)Filled(child.AddComponent(field.FieldType), prefab));
                }
            return component;
        }

        /// <summary>
        /// A fresh game with a profile, the parameters the map's building sets (win gold, level
        /// time, sleep time, building, level prizes), or for a bonus run what the bonus window's
        /// mini-games tab sets (its flag and { 0, 120, 0, 0 }), and the mini-game scene loaded;
        /// build makes the scene's root (inactive) and the scene load wakes it.
        /// </summary>
        private static void Enter(string scene, int building, int levelTime, int[] prizes, Func<GameObject> build, bool bonus = false)
        {
            Game.Start(300);
            ProfileManager.Instance.SwitchToProfile("Tester");
            ProfileManager.Instance.CurrentProfile.BonusMiniGameTrigger = bonus;
            // A normal run passes { 100, levelTime, SleepTime, building, prizes }. The bonus array
            // has four slots and no prizes.
            GlobalParameters.Instance.Parameters = bonus ? new object[] { 0, 120, 0, 0 } : new object[] { 100, levelTime, SleepTime, building, prizes };
            Player.SceneLoading = name =>
            {
                // Only the scene under test is answered. Its root, built inactive, is activated
                // here so the game's components wake with their fields set.
                if (name == scene) build().SetActive(true);
            };
            Main.ScenesManager.LoadScene(scene);
            Player.Run(60);
            Assert.Equal(scene, Application.loadedLevelName);
        }

        private const int SleepTime = 300;

        /// <summary>
        /// Steps until done holds or the budget runs out, then checks done once more. A condition
        /// met on the last step still passes, and one never met fails with the budget in the
        /// message.
        /// </summary>
        private static void RunUntil(Func<bool> done, int frames)
        {
            for (int i = 0; i < frames && !done(); i++) Player.Step();
            Assert.True(done(), "not reached in " + frames + " frames");
        }

        /// <summary>The end window's prefab, as its art holds it (texts, OK button, icons).</summary>
        private static T EndWindowPrefab<T>(NotificationType type) where T : Component
        {
            // The window's component is loaded as an asset from the path the notification table
            // keeps for its type, then filled in prefab mode. The tests call this before play so
            // the end window has its texts and OK button.
            return Filled((T)Resources.Load(NotificationCollection.NotificationsDic[type], typeof(T)), true);
        }

        /// <summary>Waits for the end window, presses its OK and follows the game back to the map (or the given scene).</summary>
        private static T CloseEndWindow<T>(int frames, string scene = "Map") where T : Component
        {
            T window = null;
            // The lambda stores what it finds in window as it checks, so the window is at hand
            // once RunUntil returns.
            RunUntil(() => (window = Object.FindObjectOfType<T>()) != null, frames);
            Player.Run(40);
            Game.Get<Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton.ThreeStates_Button>(window, "_btnOk").OnMouseButtonClick();
            RunUntil(() => Application.loadedLevelName == scene, 60);
            return window;
        }

        /// <summary>The building sleeps for the time the map gave (the game's tick has begun counting it down).</summary>
        private static void AssertAsleep(int building)
        {
            // The sleep counter must lie between 295 and 300, within 5 of the SleepTime of 300
            // passed in.
            Assert.InRange(ProfileManager.Instance.CurrentProfile.AdditionalBuildingsSleepTime[building], SleepTime - 5, SleepTime);
        }

        // ---------------------------------------------------------------- Dragons

        private const int DragonsBuilding = 5;
        private static readonly Vector3 Hill = new Vector3(-14f, -3f, -3.5f); // the front line's scenery, away from the heads' slots
        private const int NoHit = 8; // the mouse zone's layer, left out of the gun's targeting mask

        private static GameObject BuildDragons()
        {
            var root = new GameObject("Dragons");
            root.SetActive(false);
            var game = root.AddComponent<Dragons>();

            var head = Prefab("Dragon");
            var sprite = head.AddComponent<SpriteRenderer>();
            // The head carries the sprite that its face's collision points at through
            // _dragonSprite.
            Filled(head.AddComponent<DragonObject>(), true);
            var face = Prefab("Face", head.transform);
            face.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 0.5f);
            var collision = face.AddComponent<CollisionObject>();
            // The face's collision has ID -1 and the hill's has ID 0. The tests expect a shot at a
            // head to score and a shot at the hill to score nothing.
            collision.ID = -1;
            Player.SetField(collision, "_dragonSprite", sprite);
            var manager = Obj("DragonsManager", root).AddComponent<DragonsManager>();
            Player.SetField(manager, "_dragonPrefab", head);
            Player.SetField(game, "_dragonsManager", manager);

            var timer = Filled(Obj("Timer", root).AddComponent<DragonsTimer>());
            timer.GameLifeTime = 10;
            Player.SetField(timer, "_fromMaxToMin", new Vector2(1f, 0f));
            Player.SetField(game, "_timerComponent", timer);
            Filled(game);

            var gun = Obj("Gun", root).AddComponent<GunObject>();
            // The gun sits below and in front at z -20. Its shots pass the zone's plane at z -5 on
            // the way to the hill at z -3.5.
            gun.transform.position = new Vector3(0f, -6f, -20f);
            var splat = Prefab("Splat").AddComponent<TomatoSplat>();
            Player.SetField(gun, "_splatTomatoBg", Filled(splat, true).gameObject);
            // Every layer except NoHit is targeted, so the zone's 30 by 20 collider in front of
            // the scene does not stop the shot.
            Player.SetField(gun, "_targetingLayerMask", (LayerMask)~(1 << NoHit));
            Filled(gun);
            var fire = Obj("Fire", gun).AddComponent<FireObject>();
            // The gun plays a clip named Fire, half a unit long. Its end event is sent by hand in
            // Shoot.
            fire.gameObject.AddComponent<Animation>().AddClip(new AnimationClip { length = 0.5f }, "Fire");
            Player.SetField(fire, "_gun", gun);
            Filled(fire);

            var zone = Obj("MouseZone", root).AddComponent<MouseZone>();
            zone.gameObject.layer = NoHit;
            zone.transform.position = new Vector3(0f, 0f, -5f);
            zone.gameObject.AddComponent<BoxCollider>().size = new Vector3(30f, 20f, 0.1f);
            Player.SetField(zone, "_gun", gun);

            var hill = Obj("Hill", root);
            hill.transform.position = Hill;
            hill.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 0.5f);
            hill.AddComponent<CollisionObject>().ID = 0;
            return root;
        }

        /// <summary>
        /// The player points at the target through the mouse zone (where the 3-D ray meets it) and
        /// clicks; the fire animation's end event launches the tomato.
        /// </summary>
        private static void Shoot(Vector3 target)
        {
            var zone = Object.FindObjectOfType<MouseZone>();
            var muzzle = Object.FindObjectOfType<GunObject>().transform.position;
            float z = zone.transform.position.z;
            // Projects the target onto the zone's plane along the line from the muzzle, where (z -
            // muzzle.z) / (target.z - muzzle.z) is the fraction of the way along that line. For
            // the hill the fraction is 15 / 16.5, about 0.909, which gives roughly (-12.73, -3.27,
            // -5). A target at the muzzle's own depth would divide by zero.
            zone.OverObject(muzzle + (target - muzzle) * ((z - muzzle.z) / (target.z - muzzle.z)));
            zone.OnMouseButtonClick();
            Player.Run(30);
            Object.FindObjectOfType<FireObject>().gameObject.SendMessage("EndAnimation");
            Player.Run(60);
        }

        private static DragonObject RisenHead()
        {
            // A head counts as risen once its private _timeLife passes 1. FirstOrDefault gives
            // null while none has, and RunUntil waits through that.
            return Object.FindObjectsOfType(typeof(DragonObject)).Cast<DragonObject>().FirstOrDefault(d => Game.Get<float>(d, "_timeLife") > 1f);
        }

        [Fact]
        public void DragonsAHeadHitScoresItsPrizeAndTheTimersEndPaysTheGoldAndGoesBackToTheMap()
        {
            Enter("Dragons", DragonsBuilding, 90, null, BuildDragons);
            var window = EndWindowPrefab<MGEnd>(NotificationType.MGEnd);
            int gold = ProfileManager.Instance.CurrentProfile.Gold;
            var counter = Game.Get<TextMesh>(Object.FindObjectOfType<Dragons>(), "_hitCounter");

            DragonObject head = null;
            RunUntil(() => (head = RisenHead()) != null, 300);
            Shoot(head.transform.position);

            // One hit shows 1. After the round, the end window prices it at 5 and the profile
            // gains exactly 5 gold.
            Assert.Equal("1", counter.text);
            var shown = CloseEndWindow<MGEnd>(600);
            Assert.Equal("5", Game.Get<TextMesh>(shown, "_levelPrice").text);
            Assert.Equal(gold + 5, ProfileManager.Instance.CurrentProfile.Gold);
            AssertAsleep(DragonsBuilding);
        }

        [Fact]
        public void DragonsAShotThatStrikesTheSceneryScoresNothingAndItsSplatFades()
        {
            Enter("Dragons", DragonsBuilding, 90, null, BuildDragons);
            var counter = Game.Get<TextMesh>(Object.FindObjectOfType<Dragons>(), "_hitCounter");

            Shoot(Hill);

            var splat = Object.FindObjectOfType<TomatoSplat>();
            // The splat draws at sorting order 13. Sixty steps later it has been destroyed, which
            // Unity's null comparison detects.
            Assert.Equal(13, Game.Get<SpriteRenderer>(splat, "_sprite").sortingOrder);
            Assert.Equal("0", counter.text);
            Player.Run(60);
            Assert.True(splat == null);
        }

        [Fact]
        public void DragonsTheBackButtonMidGameLeavesForTheMapAndSavesNothing()
        {
            Enter("Dragons", DragonsBuilding, 90, null, BuildDragons);
            EndWindowPrefab<MGEnd>(NotificationType.MGEnd);
            var dragons = Object.FindObjectOfType<Dragons>();
            DragonObject head = null;
            RunUntil(() => (head = RisenHead()) != null, 300);
            Shoot(head.transform.position);
            Assert.Equal("1", Game.Get<TextMesh>(dragons, "_hitCounter").text);

            Game.Get<Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton.ThreeStates_Button>(dragons, "_btnBack").OnMouseButtonClick();
            RunUntil(() => Application.loadedLevelName == "Map", 60);
            Player.Run(900); // past the round's ten seconds

            // Leaving by the back button shows no end window, keeps the profile's gold at 0 and
            // sets no sleep time for the building.
            Assert.True(Object.FindObjectOfType<MGEnd>() == null);
            Assert.Equal(0, ProfileManager.Instance.CurrentProfile.Gold);
            Assert.Equal(0, ProfileManager.Instance.CurrentProfile.AdditionalBuildingsSleepTime[DragonsBuilding]);
        }

        // ---------------------------------------------------------------- Farm and Paddock

        /// <summary>A board piece's prefab: the button with its collider, its graphic (holding a sprite) and its burst.</summary>
        private static GameObject ItemPrefab<T>(int id) where T : Component
        {
            var item = Prefab("Item" + id);
            item.AddComponent<BoxCollider>();
            var button = Filled(item.AddComponent<T>(), true);
            // _graphic is a GameObject that Filled has already created. The sprite goes into a
            // prefab child under it.
            Prefab("Sprite", Game.Get<GameObject>(button, "_graphic").transform).AddComponent<SpriteRenderer>();
            return item;
        }

        private static GameObject BuildMatch3<TGame, TItem>(string name) where TGame : Component where TItem : Component
        {
            var root = new GameObject(name);
            root.SetActive(false);
            var game = root.AddComponent<TGame>();
            // The five piece prefabs are set before Filled so they are not replaced by empty
            // children. The columns Filled creates are then spaced on x, column i at x = 3i.
            for (int i = 1; i <= 5; i++) Player.SetField(game, "_item" + i, ItemPrefab<TItem>(i));
            Filled(game);
            for (int i = 1; i <= 5; i++) Game.Get<Component>(game, "_column" + i).transform.position = new Vector3(i * 3f, 0f, 0f);
            return root;
        }

        /// <summary>The live pieces on the board by (column, row).</summary>
        private static Dictionary<(int, int), FarmItem> FarmBoard()
        {
            // Only pieces with an enabled collider count. Keys are (column, row), and ToDictionary
            // throws if two of these pieces share a cell.
            return Object.FindObjectsOfType(typeof(FarmItem)).Cast<FarmItem>().Where(i => i.GetComponent<Collider>().enabled)
                .ToDictionary(i => (i.ColumnId, i.Pos));
        }

        /// <summary>The player presses on the first piece, drags over the others and lets go.</summary>
        private static void Trace(params FarmItem[] path)
        {
            // A drag: press on the first piece, hover each following piece at its own position,
            // then release button 0. One step lets the release be seen, and 40 more let the board
            // settle.
            path[0].OnMouseButtonDown();
            foreach (var item in path.Skip(1)) item.OverObject(item.transform.position);
            Input.SetMouseButtonUp(0);
            Player.Step();
            Player.Run(40);
        }

        /// <summary>The longest trace of one vegetable (ids 1 to 3) on the board, any trace of three if none.</summary>
        private static FarmItem[] LongestTrace(Dictionary<(int, int), FarmItem> board)
        {
            FarmItem[] vegetables = new FarmItem[0], any = new FarmItem[0];
            // A depth-first search over orthogonal neighbours with the same id. It never reuses a
            // piece already in the path and stops at six pieces.
            void Walk(List<FarmItem> path)
            {
                var last = path[path.Count - 1];
                // All pieces in a path share one id, so the last piece's id is the path's. The
                // longest path with an id up to 3 is kept as vegetables, and the first path of
                // three of any id as the fallback.
                if (path.Count >= 3 && last.Id <= 3 && path.Count > vegetables.Length) vegetables = path.ToArray();
                if (path.Count >= 3 && any.Length == 0) any = path.ToArray();
                if (path.Count == 6) return;
                foreach (var (dc, dp) in new[] { (0, 1), (0, -1), (1, 0), (-1, 0) })
                    if (board.TryGetValue((last.ColumnId + dc, last.Pos + dp), out var next) && next.Id == last.Id && !path.Contains(next))
                    {
                        path.Add(next);
                        Walk(path);
                        path.RemoveAt(path.Count - 1);
                    }
            }
            foreach (var start in board.Values) Walk(new List<FarmItem> { start });
            // Gives an empty array when the board has no path of three at all.
            return vegetables.Length > 0 ? vegetables : any;
        }

        private const int FarmBuilding = 1;

        [Fact]
        public void FarmATraceOfThreeClearsAndCountsAndTheTimersEndPaysTheVegetablesAndGoesBackToTheMap()
        {
            Enter("Farm", FarmBuilding, 25, null, () => BuildMatch3<MiniGames.Farm.Farm, FarmItem>("Farm"));
            EndWindowPrefab<MGEndVegetables>(NotificationType.MGEndVegetables);
            var farm = Object.FindObjectOfType<MiniGames.Farm.Farm>();
            var corn = Game.Get<FarmCollector>(farm, "_cornCollector");
            var board = FarmBoard();

            // The board's fixed start: corn (2) at column 3 rows 1 and 2, and column 4 row 2.
            Trace(board[(3, 1)], board[(3, 2)], board[(4, 2)]);

            // Three corn reach the corn collector. The board is full again with 25 pieces, and the
            // first traced piece has been destroyed.
            Assert.Equal(3, Game.Get<int>(corn, "_count"));
            Assert.Equal(25, FarmBoard().Count);
            Assert.True(board[(3, 1)] == null);
            // The player goes on until a collector has filled ten and given whole vegetables.
            for (int move = 0; move < 30 && Game.Get<int>(farm, "_tomato") + Game.Get<int>(farm, "_corn") + Game.Get<int>(farm, "_carrots") == 0; move++)
                Trace(LongestTrace(FarmBoard()));
            // Read after the loop, once a collector has turned pieces into whole vegetables.
            int tomato = Game.Get<int>(farm, "_tomato"), cornWon = Game.Get<int>(farm, "_corn"), carrots = Game.Get<int>(farm, "_carrots");
            Assert.True(tomato + cornWon + carrots > 0);

            var window = CloseEndWindow<MGEndVegetables>(1800);
            // The window shows tomato, corn and carrots as v1 to v3. The profile receives the same
            // counts, and eggs stay at 0.
            Assert.Equal(new[] { tomato, cornWon, carrots }, new[] { Game.Get<int>(window, "_v1Value"), Game.Get<int>(window, "_v2Value"), Game.Get<int>(window, "_v3Value") });
            var profile = ProfileManager.Instance.CurrentProfile;
            Assert.Equal(new[] { tomato, cornWon, carrots, 0 }, new[] { profile.Tomato, profile.Corn, profile.Carrots, profile.Egg });
            AssertAsleep(FarmBuilding);
        }

        [Fact]
        public void FarmATraceOfTwoOrOneBrokenByAnotherPieceClearsNothing()
        {
            Enter("Farm", FarmBuilding, 25, null, () => BuildMatch3<MiniGames.Farm.Farm, FarmItem>("Farm"));
            var corn = Game.Get<FarmCollector>(Object.FindObjectOfType<MiniGames.Farm.Farm>(), "_cornCollector");
            var board = FarmBoard();

            // Corn, corn, then a cactus (4) at column 3 row 3: the trace breaks there.
            Trace(board[(3, 1)], board[(3, 2)], board[(3, 3)], board[(4, 2)]);
            // A trace of two corn clears nothing either. The board must hold the same objects
            // afterwards.
            Trace(board[(3, 1)], board[(3, 2)]);

            Assert.Equal(0, Game.Get<int>(corn, "_count"));
            Assert.Equal(board.Values, FarmBoard().Values);
        }

        [Fact]
        public void FarmADiagonalOrSkippingStepIsRefusedAndALongerTraceCountsEachPieceAndTheColumnsDropAndRefill()
        {
            Enter("Farm", FarmBuilding, 60, null, () => BuildMatch3<MiniGames.Farm.Farm, FarmItem>("Farm"));
            var farm = Object.FindObjectOfType<MiniGames.Farm.Farm>();
            var board = FarmBoard();

            // Corn (2) up a diagonal; flowers (5) two rows down in column 2, two columns across in row 0.
            Trace(board[(3, 1)], board[(4, 2)], board[(3, 2)]);
            Trace(board[(2, 2)], board[(2, 0)], board[(2, 1)]);
            Trace(board[(2, 0)], board[(4, 0)], board[(5, 0)]);
            Assert.Equal(board.Values, FarmBoard().Values);

            // The player plays on until a trace of four or more of one vegetable lies on the board.
            FarmItem[] path;
            // Plays the longest path each move until one of four or more of a vegetable (id up to
            // 3) is on the board, within 40 moves.
            for (int move = 0; (path = LongestTrace(FarmBoard())).Length < 4 || path[0].Id > 3; move++)
            {
                Assert.True(move < 40, "no trace of four vegetables");
                Trace(path);
            }
            // Indexed by id: 1 carrots, 2 corn, 3 tomato. Slot 0 is unused because vegetable ids
            // start at 1.
            var collector = Game.Get<FarmCollector>(farm, new[] { "", "_carrotsCollector", "_cornCollector", "_tomatoCollector" }[path[0].Id]);
            // A collector's running total counts each sent vegetable as ten pieces plus the
            // current count, so 1 sent and 4 counted gives 14.
            int Total() => Game.Get<int>(collector, "_countVegSended") * 10 + Game.Get<int>(collector, "_count");
            int before = Total();
            var cleared = path.Select(i => (i.ColumnId, i.Pos)).ToList();
            // The pieces outside the path, grouped by column and ordered by row, so the check
            // below can see that the survivors fell in their old order.
            var kept = FarmBoard().Where(p => !cleared.Contains(p.Key)).OrderBy(p => p.Key.Item2).ToLookup(p => p.Key.Item1, p => p.Value);

            Trace(path);

            // Each piece of the path adds one to the total, so a path of five raises it by five.
            Assert.Equal(before + path.Length, Total());
            var now = FarmBoard();
            var ids = Game.Get<Dictionary<Vector2, int>>(Object.FindObjectOfType<MiniGames.Farm.Components.Tracert>(), "_dicItemsIds");
            for (int column = 1; column <= 5; column++)
            {
                // Survivors fill rows 0 upward in their old order, with refills above them. Every
                // cell's id matches Tracert's record, and row pos sits at local y 1.35 + 2.75·pos,
                // so row 2 is at 6.85.
                Assert.Equal(kept[column], Enumerable.Range(0, kept[column].Count()).Select(pos => now[(column, pos)]));
                for (int pos = 0; pos < 5; pos++)
                {
                    Assert.Equal(ids[new Vector2(column, pos)], now[(column, pos)].Id);
                    Assert.Equal(1.35f + 2.75f * pos, now[(column, pos)].transform.localPosition.y, 3);
                }
            }
        }

        private const int PaddockBuilding = 4;

        private static Board PaddockBoard()
        {
            // Unlike FarmBoard, every piece is taken whether or not its collider is enabled.
            return Object.FindObjectsOfType(typeof(PaddockItem)).Cast<PaddockItem>().ToDictionary(i => (i.ColumnId, i.Pos));
        }

        /// <summary>The player clicks two neighbours; the board settles (its pieces clickable again).</summary>
        private static void Swap(PaddockItem a, PaddockItem b)
        {
            // Two clicks select and swap. The wait ends when 25 pieces are present with all
            // colliders enabled, within 600 steps.
            a.OnMouseButtonClick();
            b.OnMouseButtonClick();
            Player.Run(30);
            RunUntil(() =>
            {
                var pieces = Object.FindObjectsOfType(typeof(PaddockItem)).Cast<PaddockItem>().ToList();
                return pieces.Count == 25 && pieces.All(i => i.GetComponent<Collider>().enabled);
            }, 600);
        }

        /// <summary>Whether the piece at the cell stands in a line of three or more of its kind.</summary>
        private static bool InLine(Dictionary<(int, int), int> ids, (int, int) at)
        {
            // Run counts same-id cells going one way from the cell, not counting the cell itself.
            // Two opposite runs that add up to 2, such as one to the left and one to the right,
            // make a line of three.
            int Run(int dc, int dp)
            {
                int n = 0;
                for (var c = (at.Item1 + dc, at.Item2 + dp); ids.TryGetValue(c, out var id) && id == ids[at]; c = (c.Item1 + dc, c.Item2 + dp)) n++;
                return n;
            }
            return Run(1, 0) + Run(-1, 0) >= 2 || Run(0, 1) + Run(0, -1) >= 2;
        }

        /// <summary>A swap that lines up three pieces, food (ids 1 to 3) first.</summary>
        private static (PaddockItem, PaddockItem) MatchingSwap(Board board)
        {
            (PaddockItem, PaddockItem) any = default;
            // Tries each pair with the right-hand and upper neighbour once, swapping ids in a
            // fresh copy rather than on the board. A line of food (ids up to 3) returns at once.
            // Otherwise the first other line is kept, and a pair of nulls comes back if there is
            // none.
            foreach (var a in board.Keys)
                foreach (var b in new[] { (a.Item1 + 1, a.Item2), (a.Item1, a.Item2 + 1) }.Where(board.ContainsKey))
                {
                    var ids = board.ToDictionary(p => p.Key, p => p.Value.Id);
                    (ids[a], ids[b]) = (ids[b], ids[a]);
                    foreach (var at in new[] { a, b })
                        if (InLine(ids, at))
                        {
                            if (ids[at] <= 3) return (board[a], board[b]);
                            if (any.Item1 == null) any = (board[a], board[b]);
                        }
                }
            return any;
        }

        [Fact]
        public void PaddockASwapThatLinesUpThreeClearsAndCountsAndTheTimersEndPaysTheFoodAndGoesBackToTheMap()
        {
            Enter("Paddock", PaddockBuilding, 30, null, () => BuildMatch3<MiniGames.Paddock.Paddock, PaddockItem>("Paddock"));
            EndWindowPrefab<MGEndVegetables>(NotificationType.MGEndVegetables);
            var paddock = Object.FindObjectOfType<MiniGames.Paddock.Paddock>();
            var cheese = Game.Get<MiniGames.Paddock.Components.FoodCollector>(paddock, "_cheeseCollector");
            var board = PaddockBoard();

            // The board's fixed start: swapping column 3 row 1 (1) with column 4 row 1 (2) lines
            // up cheese (2) in row 1 over columns 1 to 3.
            Swap(board[(3, 1)], board[(4, 1)]);

            // At least three cheese, since a cascade may add more. The piece that began at column
            // 4 is one of those cleared, because it moved into column 3.
            Assert.True(Game.Get<int>(cheese, "_count") >= 3);
            Assert.True(board[(1, 1)] == null && board[(2, 1)] == null && board[(4, 1)] == null);
            // The player goes on until a collector has filled ten and given whole food.
            for (int move = 0; move < 30 && Game.Get<int>(paddock, "_egg") + Game.Get<int>(paddock, "_cheese") + Game.Get<int>(paddock, "_meat") == 0; move++)
            {
                var (a, b) = MatchingSwap(PaddockBoard());
                Swap(a, b);
            }
            int egg = Game.Get<int>(paddock, "_egg"), cheeseWon = Game.Get<int>(paddock, "_cheese"), meat = Game.Get<int>(paddock, "_meat");
            Assert.True(egg + cheeseWon + meat > 0);

            var window = CloseEndWindow<MGEndVegetables>(1800);
            // The window shows egg, cheese and meat as v1 to v3. The profile receives the same
            // counts, and tomato stays at 0.
            Assert.Equal(new[] { egg, cheeseWon, meat }, new[] { Game.Get<int>(window, "_v1Value"), Game.Get<int>(window, "_v2Value"), Game.Get<int>(window, "_v3Value") });
            var profile = ProfileManager.Instance.CurrentProfile;
            Assert.Equal(new[] { egg, cheeseWon, meat, 0 }, new[] { profile.Egg, profile.Cheese, profile.Meat, profile.Tomato });
            AssertAsleep(PaddockBuilding);
        }

        [Fact]
        public void PaddockASwapThatLinesUpNothingIsTurnedBack()
        {
            Enter("Paddock", PaddockBuilding, 30, null, () => BuildMatch3<MiniGames.Paddock.Paddock, PaddockItem>("Paddock"));
            var board = PaddockBoard();
            // Positions are recorded before the swap so the swap back can be checked to leave
            // every piece where it was.
            var places = board.ToDictionary(p => p.Key, p => p.Value.transform.position);

            // Column 1 row 0 (2) and column 2 row 0 (4): no line of three either way.
            Swap(board[(1, 0)], board[(2, 0)]);

            Assert.Equal(board, PaddockBoard());
            Assert.All(board, p => Assert.Equal(places[p.Key], p.Value.transform.position));
            // Tracert's record still has id 2 at column 1, row 0.
            Assert.Equal(2, Game.Get<Dictionary<Vector2, int>>(Object.FindObjectOfType<MiniGames.Paddock.Components.Tracert>(), "_dicItemsIds")[new Vector2(1, 0)]);
        }

        [Fact]
        public void PaddockAfterIdleTheHintShowsASwapThatClearsAndEveryDropSettlesWithNoLineLeft()
        {
            Enter("Paddock", PaddockBuilding, 60, null, () => BuildMatch3<MiniGames.Paddock.Paddock, PaddockItem>("Paddock"));
            var tracert = Object.FindObjectOfType<MiniGames.Paddock.Components.Tracert>();
            var hint = Game.Get<MiniGames.Paddock.Components.Hint>(tracert, "_hint");
            Object.Destroy(Game.Get<GameObject>(hint, "_hintGraphic")); // the arrow is a prefab, not the hint's child
            Player.SetField(hint, "_hintGraphic", Prefab("HintArrow"));
            Player.Step();

            for (int round = 0; round < 3; round++)
            {
                var board = PaddockBoard();
                if (round > 0)
                {
                    // From the second round on, 150 idle steps must pass with the hint still
                    // hidden. It must then appear within 200 steps.
                    Player.Run(150);
                    Assert.Equal(0, hint.transform.childCount);
                }
                RunUntil(() => hint.transform.childCount > 0, 200);
                // Tracert keeps the hinted cells as Vector2 (column, row), which are mapped to the
                // board's pieces.
                var pair = new[] { "_hintItem1", "_hintItem2" }.Select(f => Game.Get<Vector2>(tracert, f)).Select(v => board[((int)v.x, (int)v.y)]).ToArray();
                Vector3 a = pair[0].transform.position, b = pair[1].transform.position, shown = hint.transform.GetChild(0).position;
                // The arrow must lie on the segment between the two pieces. Only a point on it
                // makes a-to-shown plus shown-to-b equal a-to-b, to two decimals.
                Assert.Equal(Vector3.Distance(a, b), Vector3.Distance(a, shown) + Vector3.Distance(shown, b), 2);

                Swap(pair[0], pair[1]);

                Assert.Equal(0, hint.transform.childCount);
                // The hinted swap must clear, so at least one of the pair is destroyed and the
                // hint is gone.
                Assert.True(pair[0] == null || pair[1] == null);
                var ids = PaddockBoard().ToDictionary(p => p.Key, p => p.Value.Id);
                var record = Game.Get<Dictionary<Vector2, int>>(tracert, "_dicItemsIds");
                // The ids record, sorted by column·10 + row, matches the live board, and no cell
                // is left in a line of three.
                Assert.Equal(record.OrderBy(p => p.Key.x * 10 + p.Key.y).Select(p => p.Value), ids.OrderBy(p => p.Key.Item1 * 10 + p.Key.Item2).Select(p => p.Value));
                Assert.DoesNotContain(ids.Keys, at => InLine(ids, at));
            }
        }

        // ---------------------------------------------------------------- Kitchen

        private const int KitchenBuilding = 3;
        private static readonly int[] KitchenPrizes = { 0, 50, 100, 150, 200, 250 };

        private static GameObject BuildKitchen()
        {
            var root = new GameObject("Kitchen");
            root.SetActive(false);
            var kitchen = root.AddComponent<MiniGames.Kitchen.Kitchen>();
            var dish = Prefab("Dish");
            dish.AddComponent<BoxCollider>();
            // Ten food graphics under the dish, all inactive. A dish's Type() indexes into these
            // _components.
            var foods = Enumerable.Range(0, 10).Select(i => Prefab("Food" + i, dish.transform)).ToArray();
            foreach (var food in foods)
            {
                food.AddComponent<SpriteRenderer>();
                food.SetActive(false);
            }
            Player.SetField(Filled(dish.AddComponent<Dish>(), true), "_components", foods);
            Player.SetField(kitchen, "_dishPrefab", dish);
            Player.SetField(kitchen, "_dishPositions", Enumerable.Range(0, 20).Select(i =>
            {
                var place = Obj("Place" + i, root).transform;
                // Twenty places on a 5 by 4 grid with 3-unit spacing: place i sits at (3·(i%5),
                // 3·(i/5)), so place 7 is at (6, 3).
                place.position = new Vector3(i % 5 * 3f, i / 5 * 3f, 0f);
                return place;
            }).ToArray());
            Filled(kitchen);
            Game.Get<TextMesh>(kitchen, "_goldView").text = "0";
            return root;
        }

        private static Dish[] Dishes()
        {
            return Object.FindObjectsOfType(typeof(Dish)).Cast<Dish>().ToArray();
        }

        /// <summary>The player clicks a dish and waits for its cap to rise (or fall back).</summary>
        private static void Open(Dish dish)
        {
            dish.OnMouseButtonClick();
            Player.Run(70);
        }

        [Fact]
        public void KitchenServedPairsClearTheLevelAndTheTimersEndPaysItsGoldAndGoesBackToTheMap()
        {
            Enter("Kitchen", KitchenBuilding, 12, KitchenPrizes, BuildKitchen);
            EndWindowPrefab<MGEnd>(NotificationType.MGEnd);
            var kitchen = Object.FindObjectOfType<MiniGames.Kitchen.Kitchen>();
            int gold = ProfileManager.Instance.CurrentProfile.Gold;
            var dishes = Dishes();
            // The first level lays out 4 dishes, two of each of two types.
            Assert.Equal(4, dishes.Length);

            foreach (var pair in dishes.GroupBy(d => d.Type()))
            {
                // The food of the pair's type is taken before opening, so its destruction can be
                // seen once both dishes are open.
                var food = Game.Get<GameObject[]>(pair.First(), "_components")[pair.Key];
                Open(pair.First());
                Open(pair.Last());
                Player.Run(70);
                Assert.True(food == null);
            }
            Player.Run(120);

            // Clearing both pairs moves to level 2 with 8 dishes and shows 50 gold, which is
            // KitchenPrizes[1]. The end window prices the round at 50, and the profile gains
            // exactly that.
            Assert.Equal("2", Game.Get<TextMesh>(kitchen, "_levelNum").text);
            Assert.Equal("50", Game.Get<TextMesh>(kitchen, "_goldView").text);
            Assert.Equal(8, Dishes().Length);
            var window = CloseEndWindow<MGEnd>(600);
            Assert.Equal("50", Game.Get<TextMesh>(window, "_levelPrice").text);
            Assert.Equal(gold + 50, ProfileManager.Instance.CurrentProfile.Gold);
            AssertAsleep(KitchenBuilding);
        }

        [Fact]
        public void KitchenTwoDifferentDishesCloseAgainAndServeNothing()
        {
            Enter("Kitchen", KitchenBuilding, 12, KitchenPrizes, BuildKitchen);
            var dishes = Dishes();
            var a = dishes.First(d => d.Type() == 0);
            var b = dishes.First(d => d.Type() == 1);
            // Cap heights are recorded so the test can show that a mismatch lowers both caps back
            // to where they began.
            var capY = new[] { a, b }.ToDictionary(d => d, d => Game.Get<GameObject>(d, "_cap").transform.position.y);

            Open(a);
            Open(b);
            Player.Run(70);

            Assert.All(new[] { a, b }, d =>
            {
                Assert.Equal(capY[d], Game.Get<GameObject>(d, "_cap").transform.position.y);
                Assert.True(d.GetComponent<Collider>().enabled);
                Assert.True(Game.Get<GameObject[]>(d, "_components")[d.Type()].activeSelf);
            });
            // The dishes stay clickable with their food shown, and the win counter stays at 0.
            Assert.Equal(0, Game.Get<int>(Object.FindObjectOfType<MiniGames.Kitchen.Kitchen>(), "_winCounter"));
        }

        [Fact]
        public void KitchenABonusRunKeepsItsOwnPrizesAndEndsAtTheMainMenuPayingNothing()
        {
            // A bonus run passes building 0 and no prizes. Its end window is the alert window, not
            // MGEnd.
            Enter("Kitchen", 0, 0, null, BuildKitchen, bonus: true);
            EndWindowPrefab<AlertWindow>(NotificationType.AlertWindow);
            var kitchen = Object.FindObjectOfType<MiniGames.Kitchen.Kitchen>();
            var profile = ProfileManager.Instance.CurrentProfile;
            // The sleep timers are copied so the test can show that the bonus run sets none.
            var sleep = new Dictionary<int, int>(profile.AdditionalBuildingsSleepTime);

            foreach (var pair in Dishes().GroupBy(d => d.Type()))
            {
                Open(pair.First());
                Open(pair.Last());
                Player.Run(70); // the food flies to the bowl
            }
            Player.Run(120);
            Assert.Equal("100", Game.Get<TextMesh>(kitchen, "_goldView").text); // the tab gives no prizes: the kitchen's own

            // The alert window leads to the main menu within 7500 steps. No resource is paid, and
            // all seven stay at 0.
            CloseEndWindow<AlertWindow>(7500, "MainMenu");
            Assert.True(Object.FindObjectOfType<MGEnd>() == null);
            Assert.Equal(new[] { 0, 0, 0, 0, 0, 0, 0 }, new[] { profile.Gold, profile.Tomato, profile.Corn, profile.Carrots, profile.Egg, profile.Cheese, profile.Meat });
            Assert.Equal(sleep, profile.AdditionalBuildingsSleepTime);
        }

        // ---------------------------------------------------------------- Klondike

        private const int KlondikeBuilding = 2;

        private static GameObject GrabPrefab(string name, bool bomb, float speed, int gold)
        {
            var item = Prefab(name);
            item.AddComponent<SpriteRenderer>();
            item.AddComponent<CircleCollider2D>();
            item.AddComponent<Rigidbody2D>();
            var grab = item.AddComponent<GrabObject>();
            grab.Bomb = bomb;
            grab.SpeedGrab = speed;
            grab.GoldHold = gold;
            // Bombs are typed Trash and other items MiddleGold.
            grab.eType = bomb ? ElementType.Trash : ElementType.MiddleGold;
            return item;
        }

        /// <summary>
        /// The mine: the hook hangs one unit under its pivot (0, 5) over the items of the given
        /// lines (each line its prefab and its cells), the cart under the mouse at the screen's centre.
        /// </summary>
        private static Func<GameObject> BuildKlondike(params (GameObject prefab, Vector3[] cells)[] lines)
        {
            return () =>
            {
                var root = new GameObject("Klondike");
                root.SetActive(false);
                var klondike = root.AddComponent<MiniGames.Klondike.Klondike>();
                var hook = Obj("Hook", root).AddComponent<Hook>();
                var wave = Prefab("Wave");
                wave.AddComponent<CircleCollider2D>().radius = 0f;
                Player.SetField(hook, "_bombHitWave", wave.AddComponent<HitWave>());
                Player.SetField(hook, "_holesPrefebs", new List<GameObject> { Prefab("Hole") });
                Filled(hook);
                // The hook's head is the DistanceJoint2D that Filled created. It gets a body and
                // hangs at (0, 4) from the anchor at (0, 5), which is also where the hook aims. It
                // carries the grab container so caught items travel with it.
                var head = Game.Get<DistanceJoint2D>(hook, "_dJoin");
                head.gameObject.AddComponent<Rigidbody2D>();
                head.transform.position = new Vector3(0f, 4f, 0f);
                head.connectedAnchor = new Vector2(0f, 5f);
                Game.Get<Transform>(hook, "_lookAt").position = new Vector3(0f, 5f, 0f);
                Game.Get<Transform>(hook, "_grabContainer").parent = head.transform;
                Player.SetField(klondike, "_hookObject", hook);
                Filled(klondike);

                var wagon = Obj("Wagon", root).AddComponent<Wagon>();
                Player.SetField(wagon, "_hook", hook);
                Player.SetField(wagon, "_minMaxXDist", new Vector2(-8f, 8f));
                Filled(wagon);
                Game.Get<Camera>(wagon, "_camera").transform.position = new Vector3(0f, 0f, -10f);
                Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);

                foreach (var (prefab, cells) in lines)
                {
                    var line = Obj("Line", root).AddComponent<LineContainers>();
                    Player.SetField(line, "_hook", hook);
                    // Each line gets a one-item GrabObjList and its cell positions. The tests
                    // expect one item at each cell.
                    line.GrabObjList = new List<GrabObject> { prefab.GetComponent<GrabObject>() };
                    line.CellsPos = cells.ToList();
                }
                return root;
            };
        }

        private static GrabObject[] GrabObjects()
        {
            return Object.FindObjectsOfType(typeof(GrabObject)).Cast<GrabObject>().ToArray();
        }

        /// <summary>The player clicks the mine: the hook drops, and comes back.</summary>
        private static void DropHook()
        {
            // Pressing the mine's MDownZone drops the hook, and 120 steps cover its drop and
            // return.
            Object.FindObjectOfType<MDownZone>().OnMouseButtonDown();
            Player.Run(120);
        }

        [Fact]
        public void KlondikeAGrabbedNuggetPaysItsGoldAndTheTimersEndPaysTheMineAndGoesBackToTheMap()
        {
            Enter("Klondike", KlondikeBuilding, 8, null, BuildKlondike((GrabPrefab("Nugget", false, 5f, 30), new[] { Vector3.zero, new Vector3(5f, 0f, 0f) })));
            EndWindowPrefab<MGEnd>(NotificationType.MGEnd);
            int gold = ProfileManager.Instance.CurrentProfile.Gold;

            DropHook();

            // The hook hanging straight down takes the nugget at x 0, worth 30, so only the one at
            // x 5 is left.
            Assert.Equal("30", Game.Get<TextMesh>(Object.FindObjectOfType<MiniGames.Klondike.Klondike>(), "_goldTextMesh").text);
            Assert.Equal(new[] { 5f }, GrabObjects().Select(g => g.transform.position.x));
            var window = CloseEndWindow<MGEnd>(600);
            Assert.Equal("30", Game.Get<TextMesh>(window, "_levelPrice").text);
            Assert.Equal(gold + 30, ProfileManager.Instance.CurrentProfile.Gold);
            AssertAsleep(KlondikeBuilding);
        }

        [Fact]
        public void KlondikeAHookedBombExplodesAndItsWaveTakesTheNuggetsAroundItWithoutPaying()
        {
            Enter("Klondike", KlondikeBuilding, 8, null, BuildKlondike(
                (GrabPrefab("Bomb", true, 0f, 0), new[] { Vector3.zero }),
                (GrabPrefab("Nugget", false, 5f, 30), new[] { new Vector3(-1.5f, 0f, 0f), new Vector3(1.5f, 0f, 0f), new Vector3(6f, 0f, 0f) })));

            DropHook();

            // The bomb at x 0 is hooked. Its blast removes the nuggets 1.5 units to either side
            // but not the one at 6, and a fireExplosion(Clone) object appears. The gold label
            // stays at 0 while the hook's _logicGold holds 30.
            Assert.Equal(new[] { 6f }, GrabObjects().Select(g => g.transform.position.x));
            Assert.NotNull(GameObject.Find("fireExplosion(Clone)"));
            Assert.Equal("0", Game.Get<TextMesh>(Object.FindObjectOfType<MiniGames.Klondike.Klondike>(), "_goldTextMesh").text);
            Assert.Equal(30, Game.Get<int>(Object.FindObjectOfType<Hook>(), "_logicGold"));
        }
    }
}
