/*
 * Turns each ray cast by CastRay into hover, press and click calls on the _AButton3D found among
 * the parents of the hit collider. Three remembered references link the frames: the hovered
 * button, the button the press began on, and the IRelease taken at press time. A click fires only
 * when the release happens over the button that was pressed. The release always reaches the
 * IRelease, even when the ray no longer hits it.
 */
using eSavca.Observer;
using Tavern.Common.Unity.Utils.Tutorial;
using UnityEngine;

namespace Tavern.Core.HighlightingSystem.View3D
{
    /// <summary>
    /// The 3D twin of RayCast2D: hovers, presses and clicks the _AButton3D whose collider is under
    /// the mouse, and hands the mouse release to the IRelease object that was pressed (a dragged
    /// customer), wherever the mouse then is.
    /// </summary>
    public class RayCast3D : _ACamera
    {
        _AButton3D _remLastButton;
        _AButton3D _remLastPressedButton;
        IRelease _remReleasable;

        protected override void CastRay(Ray ray, float distance, int layerMask, bool tutorialPointerOnly)
        {
            RaycastHit hit;
            if (Physics.Raycast(ray.origin, ray.direction, out hit, distance, layerMask))
                OnRayHit(hit, tutorialPointerOnly);
            else
                MightBeMouseOut();

            // Runs after the hit handling, so on the release frame the button's click comes first
            // and the IRelease is told and forgotten afterwards.
            if (Input.GetMouseButtonUp(0)) MightBeMouseOut(true);
        }

        protected override void OnAwake()
        {
        }

        protected override void MightBeMouseOut(bool releaaseIReleasable = false)
        {
            if (releaaseIReleasable)
            {
                if (_remReleasable != null) _remReleasable.OnMouseButtonUp();
                _remReleasable = null;
                return;
            }
            if (_remLastButton != null)
            {
                _remLastButton.ExitObject();
                _remLastButton.RemoveEventListener(OnEventHandler);
                _remLastButton = null;
                // Leaving a button also forgets the press, so moving off and back onto a button
                // before releasing gives no click.
                _remLastPressedButton = null;
            }
        }

        private void OnRayHit(RaycastHit hit, bool tutorialPointerOnly)
        {
            _AButton3D button = hit.collider.GetComponentInParent<_AButton3D>();

            // A button without TutorialPointer is then ignored outright: the early return keeps
            // any current hover in place instead of leaving it.
            if (tutorialPointerOnly && button != null && button.GetComponent<TutorialPointer>() == null)
                return;

            if (button == null)
            {
                MightBeMouseOut();
                return;
            }
            if (_remLastButton != button)
            {
                MightBeMouseOut();
                _remLastButton = button;
                _remLastButton.AddEventListener(OnEventHandler);
                button.EnterObject();
            }
            button.OverObject(hit.point);
            if (Input.GetMouseButtonDown(0))
            {
                _remLastPressedButton = button;
                _remReleasable = button as IRelease;
                button.OnMouseButtonDown();
            }
            if (Input.GetMouseButtonUp(0) && button == _remLastPressedButton)
                button.OnMouseButtonClick();
        }

        private void OnEventHandler(object sender, ERespond e)
        {
            if (e.Type == "OnDestroy") MightBeMouseOut();
        }
    }
}
