/*
 * Turns mouse drags on a pin into a scroll value between 0 and 1 along one axis, and lets
 * subclasses place the pin from such a value. Awake subscribes to the pin and the optional arrow
 * buttons and caches the pin's starting position. A press on the pin sets a flag. While it is set,
 * Update follows the mouse every frame, clamps the pin between the two borders, dispatches the
 * value and passes its complement to UpdateBarValue. Releasing the left mouse button ends the
 * drag, and SetPinToPosition runs the same mapping in reverse.
 */
using eSavca.Observer;
using eSavca.Observer.Unity;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using UnityEngine;

namespace Tavern.Components.Scroller.Controller
{
    public abstract class _AScrollerController : EMonoObject
    {
        public const string PinValue = "PinValue";
        public const string PinReleased = "PinReleased";

        /// <summary>
        /// x is the upper limit and y the lower limit of the pin on the chosen axis. The mapping
        /// needs x to be greater than y so that the distance computed in Awake is positive.
        /// </summary>
        [SerializeField]
        private Vector2 _pinBorder = Vector2.zero;
        [SerializeField]
        private ThreeStates_Button _btnScrollUp, _btnScrollDown, _scrollerPin;
        [SerializeField]
        private bool _vertical;

        private bool _pinPressed;
        private float _distEdges;

        /// <summary>
        /// The pin's position at Awake. Its off-axis coordinate and z are reused on every move, so
        /// the pin only slides along one axis.
        /// </summary>
        private Vector3 _remPosPin = Vector3.zero;
        /// <summary>
        /// Offset from the pin to the mouse's world point at the moment of pressing. It is
        /// subtracted during the drag so the pin keeps the point where it was grabbed instead of
        /// jumping to the cursor.
        /// </summary>
        private Vector3 _remDistMP = Vector3.zero;

        #region MONO

        private void Awake()
        {
            if (_btnScrollDown != null)
            {
                _btnScrollDown.AddEventListener(OnEventHandler);
            }

            if (_btnScrollUp != null)
            {
                _btnScrollUp.AddEventListener(OnEventHandler);
            }

            // Unlike the arrow buttons, the pin is required, since it is subscribed here without a
            // null check.
            _scrollerPin.AddEventListener(OnEventHandler);
            _remPosPin = _scrollerPin.transform.position;

            _distEdges = _pinBorder.x - _pinBorder.y;
        }

        private void Update()
        {
            if (_pinPressed)
            {
                var mos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                var move = mos - _remDistMP;
                move.z = _remPosPin.z;
                var resultVal = 0f;

                if (_vertical)
                {
                    move.x = _remPosPin.x;
                    move.y = move.y < _pinBorder.y ? _pinBorder.y : move.y;
                    move.y = move.y > _pinBorder.x ? _pinBorder.x : move.y;

                    // The top border gives 0 and the bottom gives 1. With borders (2, -2) the
                    // distance is 4, and a pin at y = 1 gives (2 - 1) / 4 = 0.25.
                    resultVal = (_pinBorder.x - move.y) / _distEdges;
                }
                else
                {
                    move.y = _remPosPin.y;
                    move.x = move.x < _pinBorder.y ? _pinBorder.y : move.x;
                    move.x = move.x > _pinBorder.x ? _pinBorder.x : move.x;

                    resultVal = (_pinBorder.x - move.x) / _distEdges;
                }

                _scrollerPin.transform.position = move;

                DispatchEvent(new ERespond("PinValue", resultVal));
                // Subclasses receive the complement, so the 0.25 from the example reaches
                // UpdateBarValue as 0.75.
                UpdateBarValue(1 - resultVal);

                // The release check runs after the move, so the last frame's position and value
                // are still applied and dispatched before the drag ends.
                if (Input.GetMouseButtonUp(0))
                {
                    _pinPressed = false;
                    _scrollerPin.BlockBtn(false);
                    DispatchEvent(new ERespond("PinReleased"));
                }
            }
        }

        #region EVENT HANDLER

        protected override void OnEventHandler(object sender, ERespond e)
        {
            switch (e.Type)
            {
                case "Clicked":
                    if ((ThreeStates_Button)sender == _btnScrollUp)
                    {
                        break;
                    }

                    if ((ThreeStates_Button)sender == _btnScrollDown)
                    {
                        break;
                    }

                    break;
                case "ThreeStates:MDown":
                    if ((ThreeStates_Button)sender == _scrollerPin)
                    {
                        _pinPressed = true;
                        _scrollerPin.BlockBtn(false);

                        // The world point comes from the main camera, so a camera tagged as main
                        // must exist when the pin is pressed and while it is dragged.
                        var mos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                        _remDistMP = mos - _scrollerPin.transform.position;
                    }
                    break;
            }
        }


        #endregion


        #endregion

        #region ABSTRACT METHODS

        protected abstract void UpdateBarValue(float pos);

        #endregion

        protected void SetPinToPosition(float pos)
        {
            var move = Vector3.zero;
            move.z = _remPosPin.z;

            if (_vertical)
            {
                move.x = _remPosPin.x;
                move.y = move.y < _pinBorder.y ? _pinBorder.y : move.y;
                move.y = move.y > _pinBorder.x ? _pinBorder.x : move.y;

                // Inverse of the drag mapping: pos 0.75 with borders (2, -2) gives 2 - 0.25 * 4 =
                // 1, the same spot where a drag reports 0.25.
                move.y = _pinBorder.x - ((1 - pos) * _distEdges);
            }
            else
            {
                move.y = _remPosPin.y;
                move.x = move.x < _pinBorder.y ? _pinBorder.y : move.x;
                move.x = move.x > _pinBorder.x ? _pinBorder.x : move.x;

                move.x = _pinBorder.x - ((1 - pos) * _distEdges);
            }

            _scrollerPin.transform.position = move;

            UpdateBarValue(pos);
        }
    }
}
