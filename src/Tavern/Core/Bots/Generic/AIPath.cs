using System.Collections.Generic;
using Pathfinding;
using Tavern.Common.Unity.AnimationMixer;
using UnityEngine;

namespace Tavern.Core.Bots.Generic
{
    /// <summary>
    /// Path follower on the animation mixer: asks the Seeker for a path to each new target (and
    /// again on TrySearchPath); the subclass steers with CalculateVelocity and RotateTowards,
    /// and OnTargetReached is called at the path's end (the subclass then clears or changes target).
    /// </summary>
    public abstract class AIPath<T> : _AnimationCollector<T>
    {
        public Transform target;
        public bool canMove = true;
        public float speed = 3;
        public float turningSpeed = 5;
        public float pickNextWaypointDist = 1;
        public float endReachedDistance = 0.2f;

        protected Transform tr;
        protected CharacterController controller;
        protected Vector3 targetDirection;

        private Seeker _seeker;
        private List<Vector3> _path;
        private Transform _pathTarget;
        private int _currentWaypoint;

        protected virtual void Start()
        {
            tr = transform;
            controller = GetComponent<CharacterController>();
            _seeker = GetComponent<Seeker>();
        }

        public void TrySearchPath()
        {
            if (target == null) return;
            Transform pathTarget = target;
            _seeker.StartPath(GetFeetPosition(), target.position, path => OnPathComplete(path, pathTarget));
        }

        private void OnPathComplete(Path path, Transform pathTarget)
        {
            if (path.error) return;
            _pathTarget = pathTarget;
            _path = path.vectorPath;
            _currentWaypoint = 0;
        }

        public virtual void OnTargetReached()
        {
        }

        public virtual Vector3 GetFeetPosition()
        {
            return tr.position;
        }

        /// <summary>
        /// The velocity towards the next waypoint. A new target gets its path at once; at the end of
        /// the path the velocity is zero and OnTargetReached is called once.
        /// </summary>
        protected Vector3 CalculateVelocity(Vector3 currentPosition)
        {
            if (target == null) return Vector3.zero;
            if (target != _pathTarget) TrySearchPath();
            if (_path == null || _path.Count == 0 || target != _pathTarget) return Vector3.zero;

            Vector3 dir = _path[_currentWaypoint] - currentPosition;
            dir.y = 0;
            while (_currentWaypoint < _path.Count - 1 && dir.magnitude < pickNextWaypointDist)
            {
                _currentWaypoint++;
                dir = _path[_currentWaypoint] - currentPosition;
                dir.y = 0;
            }
            targetDirection = dir;

            if (_currentWaypoint == _path.Count - 1 && dir.magnitude <= endReachedDistance)
            {
                // The reached target is forgotten, so the same object given again later (the
                // customer served, then paid) is searched and reached anew.
                _pathTarget = null;
                _path = null;
                OnTargetReached();
                return Vector3.zero;
            }
            return dir.normalized * Mathf.Min(speed, dir.magnitude / Time.deltaTime);
        }

        protected void RotateTowards(Vector3 dir)
        {
            if (dir == Vector3.zero) return;
            Quaternion rotation = Quaternion.Slerp(tr.rotation, Quaternion.LookRotation(dir, Vector3.up), turningSpeed * Time.deltaTime);
            tr.rotation = Quaternion.Euler(0, rotation.eulerAngles.y, 0);
        }
    }
}
