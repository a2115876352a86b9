/*
 * Base camera component that casts a ray from the mouse position every LateUpdate and hands it,
 * with length, layer mask and a tutorial-only flag, to the subclass's CastRay. GameStream pause,
 * resume and partial resume events, subscribed in Awake and removed in OnDestroy when
 * _listenForGameStream is set, toggle _pause and _onlyTutorialPointers to gate the cast.
 */
using System;
using Tavern.Common.EventSystem;
using Tavern.Common.EventSystem.Streams;
using UnityEngine;


namespace Tavern.Core.HighlightingSystem
{
    [RequireComponent(typeof(Camera))]
    public abstract class _ACamera : MonoBehaviour
    {
        [SerializeField]
        private bool _listenForGameStream = true;

        /// <summary>
        /// ~0 sets every bit, so all layers are targeted unless changed in the inspector.
        /// </summary>
        [SerializeField]
        private LayerMask _targetingLayerMask = ~0;
        /// <summary>
        /// Replaced in Awake by the camera's far clip plane, so rays stop where rendering stops.
        /// </summary>
        private float _targetingRayLength = Mathf.Infinity;

        private bool _pause;
        private Camera _cam;
        private bool _onlyTutorialPointers;


        //-------------------------------------------------------------------------------

        protected abstract void CastRay(Ray ray, float distance, int layerMask, bool onlyTutorialPointers);

        protected abstract void OnAwake();

        protected abstract void MightBeMouseOut(bool releaaseIReleasable = false);

        //-------------------------------------------------------------------------------
        private void Awake()
        {
            _cam = GetComponent<Camera>();

            _targetingRayLength = _cam.farClipPlane;

            if (_listenForGameStream)
            {
                GameStream.AddEventListener(GameStreamEvent.PauseRayCast, OnManipulation);
                GameStream.AddEventListener(GameStreamEvent.ResumeRayCase, OnManipulation);
                GameStream.AddEventListener(GameStreamEvent.PartialResumeRayCast, OnManipulation);
            }
            
            // Called last, after the camera and listeners are set up.
            OnAwake();
        }


        //-------------------------------------------------------------------------------
        private void OnManipulation(BaseEvent e)
        {
            switch ((GameStreamEvent) e.Type)
            {
                case GameStreamEvent.PauseRayCast:
                    _pause = true;
                    // Tells the subclass, with the flag set to true, that the mouse may have left
                    // its target, since casting stops while paused.
                    MightBeMouseOut(true);

                    break;
                case GameStreamEvent.ResumeRayCase:
                    _pause = false;
                    _onlyTutorialPointers = false;
                    break;
                case GameStreamEvent.PartialResumeRayCast:
                    // Leaves _pause unchanged; LateUpdate then casts again, but with the
                    // tutorial-only flag set.
                    _onlyTutorialPointers = true;
                    break;
            }
        }


        //-------------------------------------------------------------------------------
        private void LateUpdate()
        {
            // Skips only when paused without partial resume: pause alone skips, pause plus partial
            // resume casts with the flag, and no pause always casts.
            if (!_onlyTutorialPointers && _pause) return;
            
            TargetingRaycast();
        }



        //-------------------------------------------------------------------------------
        private void TargetingRaycast()
        {
            var inputPos = Input.mousePosition;

            if (_cam != null)
            {
                CastRay(_cam.ScreenPointToRay(new Vector3(inputPos.x, inputPos.y, 0)),
                        _targetingRayLength,
                        _targetingLayerMask.value,
                        _onlyTutorialPointers);
            }
        }
        
        
        //-------------------------------------------------------------------------------
        private void OnDestroy()
        {
            if (_listenForGameStream)
            {
                GameStream.RemoveEventListener(GameStreamEvent.PauseRayCast, OnManipulation);
                GameStream.RemoveEventListener(GameStreamEvent.ResumeRayCase, OnManipulation);
                GameStream.RemoveEventListener(GameStreamEvent.PartialResumeRayCast, OnManipulation);
            }
        }
    }
}
