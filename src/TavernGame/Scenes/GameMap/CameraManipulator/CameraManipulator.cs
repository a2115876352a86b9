/*
 * Scrolls the orthographic map camera horizontally while the pointer rests on, or leaves, one of
 * two edge triggers. The scroll position lives in the profile's MapCurrentScrollX, so Start
 * restores it. Every change is clamped to the range CalculateEdge derives from screen aspect and
 * background width, and that range is recomputed on each screen resize. Hovering nudges the camera
 * directly, while leaving a trigger adds a glide tweened with iTween. During a glide _auxX follows
 * the camera's real x, so a new hover resumes from where the glide actually is.
 */
using System;
using eSavca.Observer;
using Tavern.Common.EventSystem;
using Tavern.Common.EventSystem.Streams;
using Tavern.Core.Profiler;
using UnityEngine;

namespace TavernGame.Scenes.GameMap.CameraManipulator
{
    class CameraManipulator : MonoBehaviour
    {
        /// <summary>
        /// World width of the map background. The camera centre is kept between _from and BgSize
        /// minus _from, so the view stays inside it.
        /// </summary>
        private const float BgSize = 85.32f;
        private float _from;
        private float _to;
        /// <summary>
        /// Camera x as actually displayed. During a glide the profile already holds the target, so
        /// hover resumes from this value instead.
        /// </summary>
        private float _auxX;
        [SerializeField]
        private CornerTrigger _leftCorner;
        [SerializeField]
        private CornerTrigger _rightCorner;

        private Camera _cameraObject;

        private void Start()
        {
            _cameraObject = GetComponent<Camera>();
            // A z of -99 is used for every camera placement in this class.
            _cameraObject.transform.position = new Vector3(ProfileManager.Instance.CurrentProfile.MapCurrentScrollX, 0, -99);
            _leftCorner.LeftCorner = true;
            _leftCorner.AddEventListener(OnEventHandler);
            _rightCorner.LeftCorner = false;
            _rightCorner.AddEventListener(OnEventHandler);
            // Needs _cameraObject, so it runs after GetComponent.
            CalculateEdge(Screen.width, Screen.height);
            GameStream.AddEventListener(GameStreamEvent.OnScreenResize, OnStreamEvent);
        }

        private void OnDestroy()
        {
            // Unregisters the resize listener, so resize events stop reaching this destroyed
            // camera.
            GameStream.RemoveEventListener(GameStreamEvent.OnScreenResize, OnStreamEvent);
        }

        private void OnStreamEvent(BaseEvent e)
        {
            switch ((GameStreamEvent)e.Type)
            {
                case GameStreamEvent.OnScreenResize:
                    CalculateEdge(Screen.width, Screen.height);
                    break;
            }
        }

        private void OnEventHandler(object sender, ERespond e)
        {
            // Only the two corner triggers register this handler, so the cast holds.
            CornerTrigger t = (CornerTrigger)sender;
            switch (e.Type)
            {
                case "MouseOver":
                    // Stops a running glide and resets the profile to _auxX, so the nudge starts
                    // from the camera's shown position, not the glide target.
                    iTween.Stop(this.gameObject);
                    ProfileManager.Instance.CurrentProfile.MapCurrentScrollX = _auxX;
                    if (t.LeftCorner)
                    {
                        // Moves 0.16 per MouseOver event. CornerTrigger sends one each frame the
                        // pointer is over it, so scroll speed depends on frame rate.
                        ProfileManager.Instance.CurrentProfile.MapCurrentScrollX -= 0.16f;
                        if (ProfileManager.Instance.CurrentProfile.MapCurrentScrollX < _from)
                        {
                            ProfileManager.Instance.CurrentProfile.MapCurrentScrollX = _from;
                        }
                    }
                    else
                    {
                        ProfileManager.Instance.CurrentProfile.MapCurrentScrollX += 0.16f;
                        if (ProfileManager.Instance.CurrentProfile.MapCurrentScrollX > _to)
                        {
                            ProfileManager.Instance.CurrentProfile.MapCurrentScrollX = _to;
                        }
                    }
                    _auxX = ProfileManager.Instance.CurrentProfile.MapCurrentScrollX;
                    _cameraObject.transform.position = new Vector3(ProfileManager.Instance.CurrentProfile.MapCurrentScrollX, 0, -99);
                    break;
                case "MouseOut":
                    if (t.LeftCorner)
                    {
                        // Leaving a corner adds 1.5 in the same direction, clamps it, and eases
                        // the camera there over one second. For example, at x 20 with _to at 76,
                        // leaving the right corner targets 21.5.
                        ProfileManager.Instance.CurrentProfile.MapCurrentScrollX -= 1.5f;
                        if (ProfileManager.Instance.CurrentProfile.MapCurrentScrollX < _from)
                        {
                            ProfileManager.Instance.CurrentProfile.MapCurrentScrollX = _from;
                        }
                    }
                    else
                    {
                        ProfileManager.Instance.CurrentProfile.MapCurrentScrollX += 1.5f;
                        if (ProfileManager.Instance.CurrentProfile.MapCurrentScrollX > _to)
                        {
                            ProfileManager.Instance.CurrentProfile.MapCurrentScrollX = _to;
                        }
                    }
                    iTween.MoveTo(_cameraObject.gameObject, iTween.Hash("x", ProfileManager.Instance.CurrentProfile.MapCurrentScrollX,
                        "time", 1f,
                        "islocal", false,
                        "easetype", iTween.EaseType.easeOutQuint,
                        "onupdate", new Action<System.Object>((xxx) =>
                        {
                            _auxX = _cameraObject.transform.position.x;
                        })));
                    break;
            }
        }

        /// <summary>
        /// _from is half the view width in world units: aspect ratio times orthographic size. For
        /// 1920x1080 and size 5, _from is about 8.89 and _to about 76.43. An out-of-range saved x
        /// is clamped and the camera moved. The triggers are then placed at the view's left and
        /// right edges, inset by half their width.
        /// </summary>
        private void CalculateEdge(int screenW, int screenH)
        {
            _from = ((float)screenW / (float)screenH) * _cameraObject.orthographicSize;
            _to = BgSize - _from;
            if (ProfileManager.Instance.CurrentProfile.MapCurrentScrollX < _from)
            {
                ProfileManager.Instance.CurrentProfile.MapCurrentScrollX = _from;
                _cameraObject.transform.position = new Vector3(ProfileManager.Instance.CurrentProfile.MapCurrentScrollX, 0, -99);
            }
            else if (ProfileManager.Instance.CurrentProfile.MapCurrentScrollX > _to)
            {
                ProfileManager.Instance.CurrentProfile.MapCurrentScrollX = _to;
                _cameraObject.transform.position = new Vector3(ProfileManager.Instance.CurrentProfile.MapCurrentScrollX, 0, -99);
            }
            _auxX = ProfileManager.Instance.CurrentProfile.MapCurrentScrollX;
            _leftCorner.transform.localPosition = new Vector3(-_from + _leftCorner.transform.localScale.x * 0.5f, 0, 1);
            _rightCorner.transform.localPosition = new Vector3(_from - _rightCorner.transform.localScale.x * 0.5f, 0, 1);
        }
    }
}
