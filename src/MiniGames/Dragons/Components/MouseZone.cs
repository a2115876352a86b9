using Tavern.Core.HighlightingSystem.View3D;

using UnityEngine;

using eSavca.Observer;

namespace MiniGames.Dragons.Components
{
    /// <summary>
    /// Mouse zone is controlling the Gun.
    /// Using the BoxCollider to determine the behind borders.
    /// </summary>
	class MouseZone : _AButton3DRoom
    {
        /// <summary>
        /// Angle limit per Y.
        /// </summary>
        [SerializeField]
        Vector2 _minMaxAngleY = Vector2.zero;
        /// <summary>
        /// Angle limit per X.
        /// </summary>
        [SerializeField]
        Vector2 _minMaxAngleX = Vector2.zero;

        /// <summary>
        /// Gun object.
        /// </summary>
        [SerializeField]
        Gun.GunObject _gun;

        // behind borders related to the mouse motion
        Vector2 _dX = Vector2.zero;
        /// <summary>
        /// Half-extents of the collider, used as the zero points of the mouse range.
        /// </summary>
        Vector2 _dY = Vector2.zero;

        /// <summary>
        /// BoxCollider size.
        /// </summary>
        Vector2 _collSize = Vector2.zero;

        // coordinate remembering end of the Gun fire point
        Vector3 _remPoint;

        protected override void OnEventHandler(object sender, ERespond e)
        {
            switch (e.Type)
            {
                // Answers the gun's request with the last mouse point over the zone.
                case "GunObject:PointReq":

                    ((System.Action<object>)e.MethOut)(_remPoint);

                    break;
            }
        }

        void Start()
        {
            var bc = this.GetComponent<BoxCollider>();

            _collSize = bc.size;

            _dX = new Vector2(-1f * _collSize.x * 0.5f, _collSize.x * 0.5f);
            // Y edges run from top (+half) to bottom (-half), so Y angles go from min at the top
            // to max at the bottom.
            _dY = new Vector2(_collSize.y * 0.5f, -1f * _collSize.y * 0.5f);

            // Listening to the gun is how this zone answers the aim-point request.
            _gun.AddEventListener(this.OnEventHandler);
        }

        void OnDestroy()
        {
            _gun.RemoveEventListener(this.OnEventHandler);
        }

        public override void OnMouseButtonDown()
        {

        }

        /// <summary>
        /// A click only starts the fire animation; the tomato leaves when that animation ends.
        /// </summary>
        public override void OnMouseButtonClick()
        {
            _gun.LaunchFire();
        }

        public override void OnMouseOverObject()
        {

        }

        public override void OnMouseEnterObject()
        {

        }

        public override void OnMouseExitObject()
        {

        }


        /// <summary>
        /// Maps the mouse point linearly onto the angle limits. Example: limits (-10, 10) and width
        /// 4 map x = 0 to 0 degrees and x = 2 to 10 degrees. Points outside the collider are not
        /// clamped.
        /// </summary>
        protected override void PointRayIntersect(Vector3 point)
        {
            // mouse motions
            float x = point.x;
            float y = point.y;

            // we keep on mind what Gun is always above the stage, only rotation along its own axes is allowed
            // any mouse point from the Gun centre is generating a rotation angle along the both axes

            // rotation angle X
            float angY = _minMaxAngleX.x + ((_minMaxAngleX.y - _minMaxAngleX.x) * (_dY.x - y)) / _collSize.y;

            // rotation angle Y
            float angX = _minMaxAngleY.x + ((_minMaxAngleY.y - _minMaxAngleY.x) * (x - _dX.x)) / _collSize.x;

            // Only pitch and yaw are set; roll stays 0.
            _gun.transform.eulerAngles = new Vector3(angY, angX, 0);

            // Kept so a later shot flies to where the mouse was last seen.
            _remPoint = point;
        }

        public override void Init_AButton3D()
        {
        }
    }
}
