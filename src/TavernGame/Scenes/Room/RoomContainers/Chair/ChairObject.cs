/*
 * Chair mouse target whose hooks all do nothing, so unlike BenchObject it sends no events and
 * lights no highlight in Start.
 */
using Tavern.Core.HighlightingSystem.View3D;

namespace TavernGame.Scenes.Room.RoomContainers.Chair
{
    public class ChairObject : _AButton3D
    {
        public override void OnMouseButtonDown(){ }
        public override void OnMouseButtonClick() { }
        public override void OnMouseOverObject() { }
        public override void Init_AButton3D() { }


        public override void OnMouseEnterObject() {
            
        }

        public override void OnMouseExitObject() {
            
        }


        void Start() {
            
        }
    }
}
