/*
 * Casts a 2D ray each time the base camera asks and drives _AButton2D hover and click calls from
 * what it hits. It keeps the hovered button and the button that took the last left press. Hover
 * enter and exit fire only when the hovered button changes. A click fires only when the release
 * happens over the button that got the press. The class subscribes to the hovered button's events
 * so its references are dropped when that button reports being destroyed.
 */
using eSavca.Observer;
using Tavern.Common.Unity.Utils.Tutorial;
using UnityEngine;

namespace Tavern.Core.HighlightingSystem.View2D
{
    public class RayCast2D : _ACamera
    {
        /// <summary>
        /// Hovered button; OnEventHandler stays subscribed to it for as long as it is held here.
        /// </summary>
        _AButton2D _remLastButton;
        /// <summary>
        /// Button that received the last left press, compared on release to decide whether to
        /// click.
        /// </summary>
        _AButton2D _remLastPressedButton;

        protected override void CastRay(Ray ray, float distance, int layerMask, bool tutorialPointerOnly)
        {
            RaycastHit2D _hit = Physics2D.GetRayIntersection(ray, distance, layerMask);
            if (_hit.collider != null)
                OnRayHit(_hit.collider.transform, tutorialPointerOnly);
            else
                MightBeMouseOut();
        }

        protected override void OnAwake()
        {
        }

        protected override void MightBeMouseOut(bool releaaseIReleasable = false)
        {
            // Calls ExitObject and unsubscribes before clearing both references, so a press does
            // not carry over to another button.
            if (_remLastButton != null)
            {
                _remLastButton.ExitObject();
                _remLastButton.RemoveEventListener(OnEventHandler);
                _remLastButton = null;
                _remLastPressedButton = null;
            }
        }

        private void OnRayHit(Transform target, bool tutorialPointerOnly)
        {
            _AButton2D _button = target.GetComponent<_AButton2D>();

            // In tutorial mode, buttons without a TutorialPointer are ignored and the previous
            // hover is kept.
            if (tutorialPointerOnly && _button != null && _button.GetComponent<TutorialPointer>() == null)
                return;

            if (_button != null)
            {
                // Called on every hit frame, unlike EnterObject, which runs only when the hovered
                // button changes.
                _button.OnMouseOverObject();
                if (_remLastButton != _button)
                {
                    MightBeMouseOut();
                    _remLastButton = _button;
                    _remLastButton.AddEventListener(OnEventHandler);
                    _button.EnterObject();
                }
                if (_remLastButton == null)
                {
                    _remLastButton = _button;
                    _remLastButton.AddEventListener(OnEventHandler);
                    _button.EnterObject();
                }
                if (Input.GetMouseButtonDown(0))
                {
                    _remLastPressedButton = _button;
                    _button.OnMouseButtonDown();
                }
                if (Input.GetMouseButtonUp(0))
                {
                    // Example: press on A, move to B, release: leaving A cleared the pressed
                    // button, so B gets no click.
                    if (_button == _remLastPressedButton)
                    {
                        _button.OnMouseButtonClick();
                    }
                    else
                    {
                        _remLastPressedButton = null;
                    }
                }
            }
        }

        private void OnEventHandler(object sender, ERespond e)
        {
            string itemName = e.Type;
            switch (itemName)
            {
                // Destroyed
                case "_AButton2D:OnDestroy":
                    // Drops the destroyed button's references so no later call reaches it.
                    MightBeMouseOut();
                    break;
            }
        }
    }
}
