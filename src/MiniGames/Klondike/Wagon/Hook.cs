/*
 * Controls a hook that swings on a DistanceJoint2D and is fired at items. Fire casts a ray from
 * the joint anchor through the hook, and Update drives the hook to just short of the hit point.
 * MoveHookBack then tweens it home, first with any item in tow and then empty, reporting gold and
 * freezing or freeing item physics through events before the swing resumes. Items it cannot pull
 * get a spark and a dent, or, for bombs, an explosion wave. A running gold total ends the game
 * when the field's gold is gone.
 */
using eSavca.Observer;
using eSavca.Observer.Unity;
using MiniGames.Klondike.GrabElements;
using System;
using System.Collections.Generic;
using Tavern.Common.Links;
using Tavern.Common.Unity.Utils;
using Tavern.Core.HighlightingSystem.View3D;
using Tavern.Core.Profiler;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MiniGames.Klondike.Wagon
{
    partial class Hook : EMonoObject
    {
        [SerializeField]
        DistanceJoint2D _dJoin = null;
        [SerializeField]
        Transform _lookAt = null;
        [SerializeField]
        Transform _grabContainer = null;
        [SerializeField]
        Transform _rope = null;
        [SerializeField]
        Transform _rPart = null;
        [SerializeField]
        Transform _lPart = null;
        [SerializeField]
        GameObject _sparkFx = null;
        [SerializeField]
        GameObject _fireExplosion = null;
        [SerializeField]
        HitWave _bombHitWave = null;
        [SerializeField]
        List<GameObject> _holesPrefebs = null;

        /// <summary>
        /// Only the most recent wave is tracked; it is cleared when that wave reports its
        /// destruction.
        /// </summary>
        HitWave _currentWave = null;
        /// <summary>
        /// Local hook position taken when firing; the empty return leg goes back to it.
        /// </summary>
        Vector3 _localInitPos = Vector3.zero;
        /// <summary>
        /// Cleared when the hook starts back, so Update stops moving it; Fire sets it again.
        /// </summary>
        bool _flagMovePermit = true;
        float _yPos = 0;
        float _fire_speed = 10.0f;
        float _moveBack_speed = 10.0f;
        Vector3 _moveToPoint = Vector3.zero;
        Rigidbody2D _rBody = null;
        bool _flag_fireOn = false;
        GrabObject _elementToGrab = null;
        /// <summary>
        /// Runs once when the return starts, for items the hook cannot pull.
        /// </summary>
        Action _actionOnReturn = null;
        /// <summary>
        /// Sum of GoldHold over items still on the field; reaching 0 ends the game.
        /// </summary>
        int _logicGold = 0;

        /* Unity event handlers */
        // Use this for initialization
        void Start()
        {
            // The anchor's y is kept so that UpdatePos only moves it sideways.
            _yPos = _dJoin.connectedAnchor.y;
            _rBody = _dJoin.GetComponent<Rigidbody2D>();
            OpenTeeths(false);
        }

        // Update is called once per frame
        void Update()
        {
            if (_flag_fireOn && _flagMovePermit)
            {
                // Moves at _fire_speed units per second toward the target; within 0.1 units the
                // return begins, which clears _flagMovePermit and stops this branch.
                _dJoin.transform.position = Vector3.MoveTowards(_dJoin.transform.position, _moveToPoint, _fire_speed * Time.deltaTime);
                Vector3 hookPos = _dJoin.transform.position;
                float dist = Vector3.Distance(hookPos, _lookAt.position);
                ScaleRope(dist);
                if (Math.Abs(Vector3.Distance(hookPos, _moveToPoint)) < 0.1f)
                {
                    MoveHookBack();
                }
            }
            // Runs every frame, firing or not, so the hook keeps facing _lookAt.
            _dJoin.transform.LookAt(_lookAt,new Vector3(1f,0f,0f));
        }
        /* END of Unity event handlers */

        public void UpdatePos(float xPos)
        {
            // Places the anchor 0.05 units left of the given x.
            _dJoin.connectedAnchor = new Vector2(xPos - 0.05f, _yPos);
        }

        public void Fire()
        {

            // Direction from the anchor through the hook, normalized; a hook 3 units right of and
            // 4 below the anchor gives (0.6, -0.8).
            Vector2 fireDir = new Vector2(_dJoin.transform.position.x, _dJoin.transform.position.y) - _dJoin.connectedAnchor;
            Vector2 direction = fireDir / fireDir.magnitude;
            // The ray reaches 100 units. If it hits nothing, the hook is not fired: physics is
            // switched back on and "Hook:fireEnds" is sent.
            RaycastHit2D rayHit = Physics2D.Raycast(_dJoin.connectedAnchor, direction, 100f);
            if (rayHit.collider != null)
            {
                _flagMovePermit = true;
                switch (rayHit.collider.name)
                {
                    // Items spawned by LineContainers carry this name; any other collider sends
                    // the hook back empty at speed 20.
                    case "grabElement":
                        _elementToGrab = rayHit.collider.gameObject.GetComponent<GrabObject>();
                        _moveBack_speed = _elementToGrab.SpeedGrab;
                        // A SpeedGrab of 0 or less marks an item that cannot be pulled, and the
                        // hit effect is queued for the turn back. A plain item loses its
                        // Rigidbody2D and is let go. A bomb stays as _elementToGrab and is pulled
                        // back like a catch.
                        if (_moveBack_speed <= 0)
                        {
                            _actionOnReturn = () => OnReturnFromHit(rayHit);
                            if (_elementToGrab.Bomb == false)
                            {
                                Destroy(_elementToGrab.GetComponent<Rigidbody2D>());
                                _elementToGrab = null;
                            }
                            _moveBack_speed = 20f;
                        }
                        else
                        {
                            // For pullable items, LineContainers freezes all item bodies until
                            // "Hook:GrabingElementDone".
                            DispatchEvent(new ERespond("Hook:GrabingElement"));
                        }
                        break;
                    default:
                        _elementToGrab = null;
                        _moveBack_speed = 20f;
                        break;

                }
            }
            else
            {
                ResumeMove();
                return;
            }
            _localInitPos = _dJoin.transform.localPosition;
            OpenTeeths(true);
            // Stops one unit short of the hit point along the ray; a hit at (3,-4) with direction
            // (0.6,-0.8) gives the target (2.4,-3.2).
            _moveToPoint = new Vector3(rayHit.point.x - direction.x, rayHit.point.y - direction.y, 0f);
            // A kinematic body stops the joint swing while Update drives the hook directly.
            _rBody.isKinematic = true;
            _flag_fireOn = true;
        }

        protected internal void AddLogicGold(int gold)
        {
            _logicGold += gold;
        }

        protected internal void RemoveLogicGold(int gold)
        {
            _logicGold -= gold;
            // Example: items holding 10 and 30 give a total of 40. Removing both reaches 0, sets
            // the achievement flag and sends "GameOver", which Klondike handles by ending the
            // game. Items with zero gold are never subtracted.
            if (_logicGold == 0)
            {
                ProfileManager.Instance.CurrentProfile.Ach9_KlondikeGold = true;
                DispatchEvent(new ERespond("GameOver"));
            }
        }

        private void ScaleRope(float dist)
        {
            // The scale is 0.1 times the distance times 1.37 below 5 units, or 1.405 from 5 up; 4
            // units gives 0.548, and 10 units gives 1.405.
            float rope_koeff = dist < 5 ? 1.37f : 1.405f;
            float scaller_y = rope_koeff * dist * 0.3f / 3f;
            _rope.transform.localScale = new Vector3(1, scaller_y, 1);
        }

        private void MoveHookBack()
        {
            DispatchEvent(new ERespond("Hook:MoveBack"));
            _flagMovePermit = false;
            Vector3 localToMove = _localInitPos;
            if (_elementToGrab != null)
            {
                _elementToGrab.transform.parent = _grabContainer;
                _elementToGrab.GetComponent<Renderer>().sortingOrder = 9;
                // With an item, this first leg goes to the _lookAt x at local y 0 rather than to
                // the fire start position.
                localToMove = new Vector3(_lookAt.position.x, 0f, 0f);
                // Sounds are chosen by exact pairs of GoldHold and SpeedGrab; any other pair plays
                // none.
                if(_elementToGrab.GoldHold == 0 && _elementToGrab.SpeedGrab == 0.5f)
                {
                    Links.Instance.Main.PlaySound(Tavern.Collections.MiniGamesSoundCollection.KlondikeHookHitResin, true, false);
                }else if(_elementToGrab.GoldHold == 10 && _elementToGrab.SpeedGrab == 10f)
                {
                    Links.Instance.Main.PlaySound(Tavern.Collections.MiniGamesSoundCollection.KlondikeHookHitGold1, true, false);
                }
                else if (_elementToGrab.GoldHold == 30 && _elementToGrab.SpeedGrab == 5f)
                {
                    Links.Instance.Main.PlaySound(Tavern.Collections.MiniGamesSoundCollection.KlondikeHookHitGold2, true, false);
                }
                else if (_elementToGrab.GoldHold == 50 && _elementToGrab.SpeedGrab == 1f)
                {
                    Links.Instance.Main.PlaySound(Tavern.Collections.MiniGamesSoundCollection.KlondikeHookHitGold3, true, false);
                }
            }
            else
            {
                // Without an item, this is the final leg: firing ends and the parts go back to ±30
                // degrees.
                _flag_fireOn = false;
                OpenTeeths(false);
            }
            // Cleared after running, so the hit effect does not repeat on the second leg.
            if (_actionOnReturn != null)
            {
                _actionOnReturn();
                _actionOnReturn = null;
            }
            iTween.MoveTo(_dJoin.gameObject, iTween.Hash("position", localToMove, "speed", _moveBack_speed, "islocal", true, "easetype", iTween.EaseType.linear,
            "onupdate", (Action<System.Object>)((xxx) =>
            {
                ScaleRope(Vector3.Distance(_dJoin.transform.position, _lookAt.position));
            }),
            "oncomplete", (Action<System.Object>)((xx) =>
            {
                // End of the loaded leg: gold is reported, item bodies are unfrozen, and the item
                // raises its destroy event so LineContainers subtracts its gold. MoveHookBack then
                // runs again with no item for the trip back to the fire start.
                if (_elementToGrab != null)
                {
                    DispatchEvent(new ERespond("Hook:AddGold", _elementToGrab.GoldHold));
                    DispatchEvent(new ERespond("Hook:GrabingElementDone"));
                    _elementToGrab.PreDestroy();
                    // This must be cleared before the call below, so that call takes the
                    // empty-hook branch.
                    _elementToGrab = null;
                    _moveBack_speed = 20f;
                    MoveHookBack();
                    _grabContainer.ClearContainer();
                }
                else
                {
                    // When the empty leg is done, the rope returns to its base scale and the swing
                    // resumes.
                    _rope.transform.localScale = new Vector3(1, 0.3f, 1);
                    ResumeMove();
                }
            })));
        }

        /// <summary>
        /// Runs as the hook turns back from an item it cannot pull: a spark and a dent where it
        /// struck, or, for a bomb, an explosion whose wave takes the items around it.
        /// </summary>
        private void OnReturnFromHit(RaycastHit2D rayHit)
        {
            var point = new Vector3(rayHit.point.x, rayHit.point.y, 0f);
            if (rayHit.collider.GetComponent<GrabObject>().Bomb)
            {
                Instantiate(_fireExplosion, point, Quaternion.identity);
                // The wave is spawned at the bomb's own position, not at the hit point, and this
                // hook listens for its collisions.
                _currentWave = Instantiate(_bombHitWave, rayHit.collider.transform.position, Quaternion.identity);
                _currentWave.AddEventListener(OnEventHandler);
                _currentWave.Initialize();
            }
            else
            {
                Instantiate(_sparkFx, point, Quaternion.identity);
                // The dent is parented to the struck item, so it moves and is destroyed with it.
                Instantiate(_holesPrefebs[UnityEngine.Random.Range(0, _holesPrefebs.Count)], point, Quaternion.identity).transform.parent = rayHit.collider.transform;
            }
        }

        private void ResumeMove()
        {
            _rBody.isKinematic = false;
            DispatchEvent(new ERespond("Hook:fireEnds"));
        }

        private void OpenTeeths(bool val = true)
        {
            if (val)
            {
                Vector3 angles = new Vector3(0f, 0f, 0f);
                _lPart.localEulerAngles = angles;
                _rPart.localEulerAngles = angles;
            }
            else
            {
                _rPart.localEulerAngles = new Vector3(0f, 0f, 30f);
                _lPart.localEulerAngles = new Vector3(0f, 0f, -30f);
            }
        }
        /* Event handlers */
        protected override void OnEventHandler(object sender, ERespond e)
        {
            switch (e.Type)
            {
                case "HitWave:Colliding":
                    // Each item touched by a bomb wave raises its destroy event, so its gold
                    // leaves the total, and is then destroyed.
                    GrabObject go = ((GameObject)e.Data).GetComponent<GrabObject>();
                    go.PreDestroy();
                    Destroy((GameObject)e.Data);
                    break;
                case "HitWave:OnDestroy":
                    _currentWave.RemoveEventListener(OnEventHandler);
                    _currentWave = null;
                    break;
                default:
                    break;
            }

        }

        /* End Event handlers */
    }
    /// <summary>
    /// Raises "MDownZone:MouseDown" on mouse-down; the other pointer callbacks do nothing.
    /// </summary>
    class MDownZone : _AButton3DRoom
    {
        protected override void OnEventHandler(object sender, ERespond e)
        {
        }

        public override void OnMouseButtonDown()
        {
            DispatchEvent(new ERespond("MDownZone:MouseDown"));
        }

        public override void OnMouseButtonClick()
        {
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

        public override void Init_AButton3D()
        {
        }
    }
}
