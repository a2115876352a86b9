using eSavca.Observer;
using eSavca.Observer.Unity;
using Tavern.Core.HighlightingSystem.View3D;
using UnityEngine;

namespace Tavern.Core.Bots.Peoples.Customers
{
    /// <summary>
    /// Lets the player carry a customer: a press starts the drag ("DragStart"), the customer
    /// follows the mouse over the floor (the LayerDrag layers under the RoomCamera) while
    /// FollowMouse is on, and the release ends it ("DragStop"). The room's zones hear the drag
    /// through the customer (its ICustomerLinker): "OnDragCustomerStart" at the press,
    /// "OnDragCustomerStop" at the release, and near an empty chair the customer sits on it
    /// ("DragAndDrop:SitChair", which pauses the drag) until it is carried away again
    /// ("DragAndDrop:StandChair").
    /// </summary>
    public class DragAndDrop3D : _AButton3D, IRelease
    {
        public Camera RoomCamera;
        public LayerMask LayerDrag;
        public bool FollowMouse = true;

        private const float ChairDistance = 1f;

        private bool _dragging;
        private int _chairId = -1;
        private Vector3 _chairPosition;

        private EMonoObject Customer
        {
            get { return (EMonoObject)GetComponent<ICustomerLinker>(); }
        }

        public override void Init_AButton3D()
        {
        }

        public override void OnMouseButtonDown()
        {
            _dragging = true;
            // A new drag follows the mouse again, also after a drop on the bench paused it.
            FollowMouse = true;
            DispatchEvent(new ERespond("DragStart"));
            Customer.DispatchEvent(new ERespond("OnDragCustomerStart"));
        }

        public void OnMouseButtonUp()
        {
            if (!_dragging) return;
            _dragging = false;
            _chairId = -1;
            // The drop is the drag's click: the tutorial's pointer on the drag ends on it, before
            // DragStop checks the step the drop leaves.
            DispatchEvent(new ERespond("OnMouseButtonClick"));
            Customer.DispatchEvent(new ERespond("OnDragCustomerStop"));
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
            if (!_dragging) return;
            RaycastHit hit;
            Ray ray = RoomCamera.ScreenPointToRay(Input.mousePosition);
            bool overFloor = Physics.Raycast(ray.origin, ray.direction, out hit, Mathf.Infinity, LayerDrag.value);

            if (!FollowMouse)
            {
                // Sitting on a chair for now: carried away from it, the customer stands up again.
                if (_chairId >= 0 && overFloor && Distance(hit.point, _chairPosition) > ChairDistance)
                {
                    int id = _chairId;
                    _chairId = -1;
                    Customer.DispatchEvent(new ERespond("DragAndDrop:StandChair", id));
                }
                return;
            }

            if (overFloor)
                transform.position = new Vector3(hit.point.x, transform.position.y, hit.point.z);
            SitOnNearChair();
        }

        private void SitOnNearChair()
        {
            int nearest = -1;
            Vector3 nearestPosition = Vector3.zero;
            Customer.DispatchEvent(new ERespond(chair =>
            {
                var parameters = ((Pack)chair).Parameters;
                var position = (Vector3)parameters[1];
                if (Distance(transform.position, position) <= ChairDistance &&
                    (nearest < 0 || Distance(transform.position, position) < Distance(transform.position, nearestPosition)))
                {
                    nearest = (int)parameters[0];
                    nearestPosition = position;
                }
            }, "DragAndDrop:GetChair"));
            if (nearest < 0) return;

            bool empty = false;
            Customer.DispatchEvent(new ERespond(isEmpty => empty = (bool)isEmpty, nearest, "DragAndDrop:IsChairEmpty"));
            if (!empty) return;

            _chairId = nearest;
            _chairPosition = nearestPosition;
            Customer.DispatchEvent(new ERespond("DragAndDrop:SitChair", nearest));
        }

        private static float Distance(Vector3 a, Vector3 b)
        {
            return new Vector2(a.x - b.x, a.z - b.z).magnitude;
        }
    }
}
