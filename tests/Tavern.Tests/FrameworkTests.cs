/*
 * Covers four framework behaviours: the global parameters' change event, a 2-D button clicked
 * through the camera's 2-D ray, a bench told of the mouse through the 3-D ray, and the game
 * stream's highlight request. The scene tests first call Player.Reset, then drive input by setting
 * the mouse position and button state between Player.Step calls. Click wraps the three steps that
 * one press needs.
 */
using System.Collections.Generic;
using eSavca.Observer;
using HighlightingSystem;
using Tavern.Common.EventSystem.Streams;
using Tavern.Core.Bots.Garcon;
using Tavern.Core.HighlightingSystem.View2D;
using Tavern.Core.HighlightingSystem.View3D;
using TavernGame.Scenes.Room.RoomContainers.Bench;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using Tavern.Core.Resources;
using TavernGame.Scenes.Room.AdditionalElements;
using UnityEngine;
using Xunit;

namespace Tavern.Tests
{
    public class FrameworkTests
    {
        [Fact]
        public void FullScreenOnDispatchesOnlyWhenTheValueChanges()
        {
            var parameters = GlobalParameters.Instance;
            int changes = 0;
            // Only FullScreenChanged events are counted, so other events raised on the same
            // instance do not change the total.
            ChangedEventHandler count = (sender, e) => { if (e.Type == "FullScreenChanged") changes++; };
            parameters.AddEventListener(count);
            bool start = parameters.FullScreenOn;

            // Writing the current value must raise nothing. The next two writes change the value
            // once and then repeat it, so a total of exactly 1 checks both the change path and the
            // no-change path.
            parameters.FullScreenOn = start;
            parameters.FullScreenOn = !start;
            parameters.FullScreenOn = !start;
            // The listener is removed before the assert so it does not stay attached to the
            // instance after the test.
            parameters.RemoveEventListener(count);

            Assert.Equal(1, changes);
        }

        [Fact]
        public void AButtonClickedUnderTheMouseReachesItsListenerUnlessBlocked()
        {
            Player.Reset();
            var camera = new GameObject("Camera");
            // The camera sits ten units back on z. The screen-centre mouse position below then
            // points at the origin, where the button's unit-radius collider lies.
            camera.transform.position = new Vector3(0, 0, -10);
            camera.AddComponent<RayCast2D>();
            var button = new GameObject("Button").AddComponent<ThreeStates_Button>();
            button.gameObject.AddComponent<CircleCollider2D>().radius = 1;
            var senders = new List<object>();
            button.AddEventListener((sender, e) => { if (e.Type == ERespond.Clicked) senders.Add(sender); });
            Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);

            // The first click must reach the listener and the blocked second click must not, so
            // senders ends holding the button once.
            Click();
            button.BlockBtn(true);
            Click();

            Assert.Equal(new object[] { button }, senders);
        }

        [Fact]
        public void TheRoomCameraTellsABenchWhenTheMouseComesOverItAndLeaves()
        {
            Player.Reset();
            var camera = new GameObject("Camera");
            camera.transform.position = new Vector3(0, 0, -10);
            camera.AddComponent<RayCast3D>();
            var bench = new GameObject("Bench").AddComponent<BenchObject>();
            bench.gameObject.AddComponent<BoxCollider>().size = Vector3.one;
            var events = new List<string>();
            bench.AddEventListener((sender, e) => events.Add(e.Type));

            // The screen centre is over the bench at the origin, and the corner at zero is off it.
            // This gives one enter event followed by one leave event.
            Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            Player.Step();
            Input.mousePosition = Vector3.zero;
            Player.Step();

            Assert.Equal(new[] { "A customer has enter the bench by mouse drag", "A customer has leave the bench by mouse drag" }, events);
        }

        /// <summary>
        /// A press as the ray sees it: one step with the mouse at rest, one with button 0 going
        /// down, and one with it coming up.
        /// </summary>
        private static void Click()
        {
            Player.Step();
            Input.SetMouseButtonDown(0);
            Player.Step();
            Input.SetMouseButtonUp(0);
            Player.Step();
        }

        [Fact]
        public void TheBroomStationAnswersAMessRequestDuringTheDispatchAndLightsUp()
        {
            Player.Reset();
            var station = new GameObject("MessKiller").AddComponent<MessKiller>();
            station.Init_AButton3D();

            // The first request names another type, so the station must stay unlit or have no
            // Highlighter. The second names the broom type and must light it within the dispatch
            // itself, since it is checked with no step in between.
            GameStream.DispatchEvent(GameStreamEvent.HighlightSecondaryObjects, new Pack { Parameters = new object[] { typeof(IGCook) } });
            bool litForTheCook = station.GetComponent<Highlighter>() != null && station.GetComponent<Highlighter>().IsOn;
            GameStream.DispatchEvent(GameStreamEvent.HighlightSecondaryObjects, new Pack { Parameters = new object[] { typeof(IGBroomIterator) } });

            Assert.False(litForTheCook);
            Assert.True(station.GetComponent<Highlighter>().IsOn);
        }
    }
}
