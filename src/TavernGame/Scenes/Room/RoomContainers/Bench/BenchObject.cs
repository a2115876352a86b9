/*
 * Temporary drop target put on the bench during a drag. Mouse enter and exit go out as events
 * whose exact strings BenchZone.OnEventHandler matches, the other mouse hooks do nothing, and
 * Start lights the waiting-zone highlight.
 */
using eSavca.Observer;
using Tavern.Core.HighlightingSystem.View3D;

namespace TavernGame.Scenes.Room.RoomContainers.Bench
{
    public class BenchObject : _AButton3D
    {
        public override void OnMouseButtonDown(){ }
        public override void OnMouseButtonClick() { }
        public override void OnMouseOverObject() { }
        public override void Init_AButton3D() { }

        public override void OnMouseEnterObject() {
            DispatchEvent(new ERespond("A customer has enter the bench by mouse drag", null));
        }

        public void OnEnter() {
        }

        public void OnExit() {
        }

        public override void OnMouseExitObject() {
            DispatchEvent(new ERespond("A customer has leave the bench by mouse drag", null));
        }

        void Start() {
            ConstantOn(Tavern.Core.Settings.WaitingZoneObjectsColor);
        }
    }
}
