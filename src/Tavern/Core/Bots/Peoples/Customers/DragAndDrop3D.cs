using eSavca.Observer;
using Tavern.Core.HighlightingSystem.View3D;
using UnityEngine;

namespace Tavern.Core.Bots.Peoples.Customers
{
    /// <summary>
    /// Lets the player carry a customer: a press starts the drag ("DragStart"), the customer
    /// follows the mouse over the floor (the LayerDrag layers under the RoomCamera) while
    /// FollowMouse is on, and the release ends it ("DragStop").
    /// </summary>
    public class DragAndDrop3D : _AButton3D, IRelease
    {
        public Camera RoomCamera;
        public LayerMask LayerDrag;
        public bool FollowMouse = true;

        private bool _dragging;

        public override void Init_AButton3D()
        {
        }

        public override void OnMouseButtonDown()
        {
            _dragging = true;
            DispatchEvent(new ERespond("DragStart"));
        }

        public void OnMouseButtonUp()
        {
            if (!_dragging) return;
            _dragging = false;
            DispatchEvent(new ERespond("DragStop"));
        }

        public override void OnMouseButtonClick()
        {
            OnMouseButtonUp();
        }

        public override void OnMouseOverObject()
        {
        }

        public override void OnMouseEnterObject()
        {
            DispatchEvent(new ERespond("DragAndDrop:MouseEnter"));
        }

        public override void OnMouseExitObject()
        {
            DispatchEvent(new ERespond("DragAndDrop:MouseExit"));
        }

        protected override void OnEventHandler(object sender, ERespond e)
        {
        }

        private void Update()
        {
            if (!_dragging || !FollowMouse) return;
            RaycastHit hit;
            Ray ray = RoomCamera.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray.origin, ray.direction, out hit, Mathf.Infinity, LayerDrag.value))
                transform.position = new Vector3(hit.point.x, transform.position.y, hit.point.z);
        }
    }
}
