using System;
using System.Linq;
using Tavern.Common.Links;
using Tavern.Common.Notifications;
using Tavern.Common.Unity.Utils.Tutorial;
using Tavern.Core.Bots.Peoples.Cook;
using Tavern.Core.Bots.Peoples.Customers;
using Tavern.Core.Profiler;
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
