using System;
using System.Linq;
using Tavern.Common.Links;
using Tavern.Common.Notifications;
using Tavern.Common.Unity.Utils.Tutorial;
using Tavern.Core.Bots.Peoples.Cook;
using Tavern.Core.Bots.Peoples.Customers;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using Tavern.Core.Profiler;
using Tavern.Core.Profiler.Data;
using TavernGame;
using TavernGame.Scenes.GuiElements.Buttons;
using TavernGame.Scenes.Shop;
using TavernGame.Scenes.Shop.Modules;
using TavernGame.Scenes.Shop.Shelf;
using TavernGame.Notifications.NotificationTypes.Info;
using TavernGame.Notifications.NotificationTypes.Tutorial;
using TavernGame.Scenes.Room.AdditionalElements;
using TavernGame.Scenes.Room.Customers;
using TavernGame.Scenes.Room.RoomContainers.Chair;
using UnityEngine;
using Xunit;

namespace Tavern.Tests
{
    public class TutorialTests
    {
        static int Step => Links.Instance.TutorialManager.GetRealIndex;

        static bool RunUntil(Func<bool> done, float seconds) => RoomTests.RunUntil(done, seconds);

        static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

        /// <summary>
        /// A new player's first level: the room as the scene holds it plus the cook's button (a
        /// child of the cook), the tutorial windows and the arrow prefab, whose bouncing arrow is a
        /// child of the prefab's root.
        /// </summary>
        static void EnterFirstLevel()
        {
            Room.Enter("Easy.xml", profile =>
            {
                profile.TutorialCurrentIndex = 1;
                var build = Player.SceneLoading;
                Player.SceneLoading = name =>
                {
                    build(name);
                    if (name != "Room") return;
                    var btn = Room.Child(Room.Cook.gameObject, "CookBtn");
                    Room.Child(btn, "Collider").AddComponent<BoxCollider>();
                    Player.SetField(Ui.Fill(btn.AddComponent<CookBtn>()), "_cook", Room.Cook);
                };
                Ui.Prefab<TutorialNonStandardWindow>(NotificationType.TutorialNonStandardWindow);
                Ui.Prefab<TutorialStandardWindow>(NotificationType.TutorialStandardWindow);
                var arrow = (GameObject)Resources.Load("Tutorial/TutorialArrow");
                Room.Assets.Add(arrow);
                var bounce = Room.Child(arrow, "Arrow").AddComponent<TutorialArrow>();
                Player.SetField(bounce, "_to", new Vector3(0, 1, 0));
                Player.SetField(bounce, "_timeIn", 0.5f);
                Player.SetField(bounce, "_timeOut", 0.5f);
            });
        }

        /// <summary>The open tutorial window closes on a click anywhere, a second after it opened.</summary>
        static void ClickAway()
        {
            Assert.True(RunUntil(() => Ui.Head is TutorialStandardWindow || Ui.Head is TutorialNonStandardWindow, 10), "no tutorial window at step " + Step);
            Player.Run(70);
            Input.SetMouseButtonUp(0);
            Player.Run(2);
        }

        /// <summary>The step's window points at the object with the task, and its click ends the step.</summary>
        static void Pointed<T>(T target, Action act) where T : Component
        {
            int step = Step;
            Assert.True(RunUntil(() => target.GetComponent<TutorialPointer>() != null, 20), "no pointer on " + typeof(T).Name + " at step " + step);
            Assert.IsType<TutorialNonStandardWindow>(Ui.Head);
            act();
            Player.Step();
            Assert.Equal(step + 1, Step);
            Assert.Null(target.GetComponent<TutorialPointer>());
        }

        [Fact]
        public void ANewPlayersFirstLevelAdvancesTheTutorialFromSeatingToThrowingTheGarbageAway()
        {
            EnterFirstLevel();
            var profile = ProfileManager.Instance.CurrentProfile;
            ClickAway();
            Assert.Equal(3, Step);

            // The customer is dragged to a chair.
            Assert.True(RunUntil(() => Find<DragAndDrop3D>() != null, 20), "no customer came");
            var drag = Find<DragAndDrop3D>();
            var customer = drag.GetComponent<CustomerController>();
            var behaviour = customer.CustomerBehaviour;
            Pointed(drag, () =>
            {
                // The arrow stands over the customer and bounces on its way.
                var arrow = Game.Get<GameObject>(drag.GetComponent<TutorialPointer>(), "_tutorialArrow").transform;
                Assert.Equal(drag.transform.position + new Vector3(0, 0, 4.5f), arrow.position);
                Player.Run(15);
                Assert.InRange(arrow.GetChild(0).localPosition.y, 0.1f, 0.9f);
                drag.OnMouseButtonDown();
                Player.Step();
                customer.transform.position = UnityEngine.Object.FindObjectsOfType(typeof(ChairSittingZone)).Cast<ChairSittingZone>().First().transform.position;
                Player.Step();
                drag.OnMouseButtonUp();
            });
            // The order is taken, and the cook is told.
            var button = customer.GetComponent<CustomerButton>();
            Pointed(button, button.OnMouseButtonClick);
            var cook = Find<CookBtn>();
            Pointed(cook, cook.OnMouseButtonClick);
            ClickAway();
            Assert.Equal(7, Step);
            // The dish is taken to the customer, who eats.
            Assert.True(RunUntil(() => Find<Dish>() != null, 20), "no dish came from the cook");
            var dish = Find<Dish>();
            Pointed(dish, dish.OnMouseButtonClick);
            Assert.True(RunUntil(() => Room.Garcon.CurrentState == Room.Garcon.StateIdleRight, 20), "the waiter did not take the dish");
            button.OnMouseButtonClick();
            ClickAway();
            Assert.Equal(9, Step);
            // The customer pays and the waiter throws the plate away.
            Pointed(button, button.OnMouseButtonClick);
            var garbage = Find<GarbageCollector>();
            Pointed(garbage, garbage.OnMouseButtonClick);
            ClickAway();
            ClickAway();
            Assert.Equal(13, profile.TutorialCurrentIndex);

            // The level won with its first star, the map moves the marker on and points at the shop.
            profile.LastGameLevel = 0;
            profile.LevelStarsCollected[0][0] = true;
            var shop = GameObject.Find("ShopBtn").GetComponent<TavernGame.Scenes.GuiElements.Buttons.ShopBtn>();
            MapTests.OpenMap();
            Pointed(shop, () => Ui.Click(shop));
            Assert.Equal(14, Step);
        }

        static ShopBtn ShopButton => GameObject.Find("ShopBtn").GetComponent<ShopBtn>();

        /// <summary>
        /// A player back on the map after the first level (step 13), with the map, the shop (its
        /// buttons named as the scene names them) and the tutorial windows, follows the pointer to
        /// the shop.
        /// </summary>
        static User EnterTheShop()
        {
            Ui.Start();
            var profile = ProfileManager.Instance.CurrentProfile;
            profile.TutorialCurrentIndex = 13;
            profile.Gold = 200;
            profile.Star = 1;
            profile.LastGameLevel = 0;
            for (int l = 0; l < 2; l++) profile.LevelStarsCollected.Add(l, new System.Collections.Generic.List<bool> { true, false, false });
            Ui.Prefab<TutorialNonStandardWindow>(NotificationType.TutorialNonStandardWindow);
            Ui.Prefab<TutorialStandardWindow>(NotificationType.TutorialStandardWindow);
            Player.SceneLoading = name =>
            {
                if (name == "Map") MapTests.BuildMap();
                if (name != "Shop") return;
                ShopTests.BuildShop();
                var buying = Find<BuyingModule>();
                Game.Get<ThreeStates_Button>(buying, "_btnPlus").name = "Btn+";
                Game.Get<ThreeStates_Button>(buying, "_btnBuy").name = "Btn_buy";
                Game.Get<ThreeStates_Button>(Find<ShopManager>(), "_backBtn").name = "Btn_back";
            };
            Main.ScenesManager.LoadScene("Map");
            Pointed(ShopButton, () => Ui.Click(ShopButton));
            return profile;
        }

        static ThreeStates_Button Named(string name) => GameObject.Find(name).GetComponent<ThreeStates_Button>();

        [Fact]
        public void TheShopStepsAdvanceAsThePlayerBuysAndTheTutorialEndsBackOnTheMap()
        {
            var profile = EnterTheShop();
            ClickAway();
            Assert.Equal(15, Step);

            // Tomatoes are chosen, one more is added, bought, and the player goes back.
            var tomato = GameObject.Find("Item_Tomato").GetComponent<ShelfItem>().ItemBtn;
            Pointed(tomato, tomato.OnMouseButtonDown);
            foreach (var name in new[] { "Btn+", "Btn_buy", "Btn_back" })
            {
                var button = Named(name);
                Pointed(button, () => Ui.Click(button));
            }
            Assert.Equal(2, profile.Tomato);
            Assert.Equal(19, profile.TutorialCurrentIndex);
            Player.Run(240);
            Assert.Null(Ui.Head);

            // The second level won, the map points at the shop again, and the shop at the chair.
            profile.LastGameLevel = 1;
            Main.ScenesManager.LoadScene("Map");
            Pointed(ShopButton, () => Ui.Click(ShopButton));
            ClickAway();
            Assert.Equal(21, profile.TutorialCurrentIndex);
            ShopTests.Buy("B1Chair");
            Assert.True(profile.RoomUpgrades[0][UpgradableObjects.Chair]);
            Ui.Click(Named("Btn_back"));
            ClickAway();
            Assert.Equal(-1, profile.TutorialCurrentIndex);

            // The chest notice the pointed shop step put off shows on the next level won.
            Ui.Prefab<InfoChest>(NotificationType.InfoChest);
            profile.LastGameLevel = 2;
            profile.LevelStarsCollected[2][0] = true;
            Main.ScenesManager.LoadScene("Map");
            Assert.True(RunUntil(() => Ui.Head is InfoChest, 10), "no chest notice");
        }

        [Fact]
        public void TheSkipBoxTickedInAHintKeepsItOpenAndItsCloseEndsTheTutorial()
        {
            var profile = EnterTheShop();
            Assert.True(RunUntil(() => Ui.Head is TutorialStandardWindow, 10), "no shop hint");
            var hint = Ui.Head;
            Player.Run(70);
            Input.SetMouseButtonUp(0);
            Ui.Click(Game.Get<ThreeStates_Button>(Game.Get<SkipTutorCheckBox>(hint, "_checkBox"), "_checkBoxBtn"));
            Player.Run(2);
            Assert.Same(hint, Ui.Head);

            ClickAway();
            Assert.Equal(-1, profile.TutorialCurrentIndex);
            Player.Run(120);
            Assert.Null(Ui.Head);
            Assert.Null(GameObject.Find("Item_Tomato").GetComponent<ShelfItem>().ItemBtn.GetComponent<TutorialPointer>());
        }

        [Fact]
        public void ACustomerDroppedAwayFromTheChairsBringsTheDragHintBack()
        {
            EnterFirstLevel();
            ClickAway();
            Assert.True(RunUntil(() => Find<DragAndDrop3D>()?.GetComponent<TutorialPointer>() != null, 20), "no drag hint");
            var drag = Find<DragAndDrop3D>();
            drag.OnMouseButtonDown();
            Player.Step();
            drag.transform.position = new Vector3(20, 0, 20);
            Player.Step();
            drag.OnMouseButtonUp();
            Player.Step();

            Assert.Equal(3, Step);
            Assert.IsType<TutorialNonStandardWindow>(Ui.Head);
            Assert.NotNull(drag.GetComponent<TutorialPointer>());
        }
    }
}
