/*
 * Follows the map's mini-game buildings from the click to the mini-game scene. Open prepares the
 * current profile: the last level reached, gold, the kitchen's sleep timer and which building's
 * entry trigger is off. It then registers the cost and alert windows and opens the map. The tests
 * click a building's ButtonMG3D directly and check the window shown, the gold paid, the marker's
 * place, and the parameters handed to the loaded mini-game.
 */
using System.Linq;
using Tavern.Common.Notifications;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using Tavern.Core.Profiler;
using Tavern.Core.Profiler.Data;
using Tavern.Core.Resources;
using TavernGame.Notifications.NotificationTypes;
using TavernGame.Scenes.GameMap;
using UnityEngine;
using Xunit;

namespace Tavern.Tests
{
    /// <summary>The map's mini-game buildings: from the click to the mini-game's scene.</summary>
    public class MapBuildingTests
    {
        const int Kitchen = 3; // Map.xml: entry 100 gold, 120 s, sleeps 400 s, prizes 0..250

        /// <summary>
        /// Buildings are found by the scene name AdditionalBuilding_ followed by the type number,
        /// and the button is taken from among the building's children.
        /// </summary>
        static ButtonMG3D Button(int type) => GameObject.Find("AdditionalBuilding_" + type).GetComponentInChildren<ButtonMG3D>();

        /// <summary>A profile past the building's level, the map opened, the windows' prefabs filled.</summary>
        static User Open(int lastLevel, int sleeping = 0, int entering = 0, int gold = 500)
        {
            Ui.Start();
            var p = ProfileManager.Instance.CurrentProfile;
            p.LastGameLevel = lastLevel;
            p.TutorialCurrentIndex = -1;
            p.Gold = gold;
            // A sleep time of 0 means the kitchen is open when the map starts.
            p.AdditionalBuildingsSleepTime[Kitchen] = sleeping;
            p.InfoChest = p.InfoBonus = true; // no chest or bonus notice after the marker moves
            // Every key of MGEnterTrigger becomes true except the one equal to entering, which
            // becomes false. The test for a building reached for the first time passes 1.
            foreach (var t in p.MGEnterTrigger.Keys.ToArray()) p.MGEnterTrigger[t] = t != entering;
            Ui.Prefab<MGCost>(NotificationType.MGCost);
            Ui.Prefab<AlertWindow>(NotificationType.AlertWindow);
            MapTests.OpenMap();
            Player.SetField(Button(Kitchen), "_levelName", "Kitchen"); // the prefab's serialized scene
            return p;
        }

        [Fact]
        public void ASleepingBuildingRefusesUntilItsTimerEndsThenItsCostIsPaidAndItsMiniGameLoadsWithItsParameters()
        {
            var p = Open(20, sleeping: 100);
            var timer = Game.Get<TextMesh>(Button(Kitchen).transform.parent.GetComponentInChildren<AdditionalBuildingSleepTimer>(), "_timerMesh");
            int left = p.AdditionalBuildingsSleepTime[Kitchen]; // the game's tick counts it down
            // Starting from 100, the timer has counted down a few seconds by the time the map is
            // open. The label shows minutes and seconds, so 95 left reads 1:35.
            Assert.InRange(left, 90, 99);
            Assert.Equal($"1:{left - 60:00}", timer.text);
            Assert.Null(Ui.Head);

            Button(Kitchen).OnMouseButtonClick();
            Ui.Settle();
            // A click on a sleeping building opens a window whose description begins with the
            // resting text. Its OK closes it without charging anything.
            Assert.StartsWith("Everyone here is resting.", Game.Get<TextMesh>(Ui.Head, "_descriptionMess").text);
            Ui.Click(Game.Get<ThreeStates_Button>(Ui.Head, "_btnOk"));
            Ui.Settle();

            // Set to one second so the 70 steps run it out. The timer's object is then destroyed,
            // which Unity's == null detects, and the stored time reaches 0.
            p.AdditionalBuildingsSleepTime[Kitchen] = 1;
            Player.Run(70);
            Assert.True(timer == null);
            Assert.Equal(0, p.AdditionalBuildingsSleepTime[Kitchen]);

            Button(Kitchen).OnMouseButtonClick();
            Ui.Settle();
            Assert.IsType<MGCost>(Ui.Head);
            Assert.Equal("Price: 100 gold", Game.Get<TextMesh>(Ui.Head, "_levelPrice").text);
            Ui.Click(Game.Get<ThreeStates_Button>(Ui.Head, "_btnOk"));
            Player.Run(120);

            // 500 gold at the start less the 100-gold entry.
            Assert.Equal(400, p.Gold);
            Assert.Equal("Kitchen", Application.loadedLevelName);
            // What the mini-games read: [1] level time, [2] sleep time, [3] building, [4] the kitchen's prizes.
            Assert.Equal(new object[] { 150, 120, 400, Kitchen, new[] { 0, 50, 100, 150, 200, 250 } }, GlobalParameters.Instance.Parameters);
        }

        [Fact]
        public void TheFirstTimeABuildingIsReachedTheMarkerGoesToItAndItsCostWindowRefusesTooLittleGold()
        {
            var p = Open(3, entering: 1, gold: 40); // the farm opens after level 4 for 50 gold
            Player.Run(120);
            var marker = Game.Get<GameObject>(TavernGame.Scenes.GameMap.Map.Instance(), "_markerLevel").transform;

            // The marker rests 0.87 units above whatever it points at: first the farm's button,
            // then Level4 after the cancel.
            Assert.Equal(Button(1).transform.position + new Vector3(0, 0.87f, 0), marker.position);
            Assert.IsType<MGCost>(Ui.Head);
            Ui.Click(Game.Get<ThreeStates_Button>(Ui.Head, "_btnOk"));
            Player.Run(60);
            // With 40 gold the 50-gold entry is refused: gold is unchanged, the scene stays on the
            // map and a window stays open for the cancel below.
            Assert.Equal(40, p.Gold);
            Assert.Equal("Map", Application.loadedLevelName);

            Ui.Click(Game.Get<ThreeStates_Button>(Ui.Head, "_btnCancel"));
            Player.Run(240);
            Assert.Null(Ui.Head);
            Assert.Equal(GameObject.Find("Level4").transform.position + new Vector3(0, 0.87f, 0), marker.position);
        }
    }
}
