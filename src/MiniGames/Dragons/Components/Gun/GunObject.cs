/*
 * Shoots a tomato from the muzzle to the point the player is aiming at, then resolves the hit with
 * a raycast. LaunchFire only announces "Gun:FireLaunch"; in this game FireObject plays the fire
 * animation and calls Fire at its end. Fire squashes the gun, and after 0.25 s it asks listeners
 * for the target point through "GunObject:PointReq", which MouseZone answers with its last aimed
 * point. It then flies the tomato there in 0.5 s. On arrival it places a splat, casts a ray along
 * the path and either hands the splat to a dragon or fades it out at a depth chosen by the
 * collider's ID.
 */
using System;

using Tavern.Collections;
using Tavern.Common.Links;
using Tavern.Common.Unity.Utils;

using eSavca.Observer.Unity;
using UnityEngine;

namespace MiniGames.Dragons.Components.Gun
{
    /// <summary>
    /// Gun object which is guided by mouse controller.
    /// Fires the bullet.
    /// Using a raycast, it check exit or hitted the dragon.
    /// </summary>
	class GunObject : EMonoObject
	{

        /// <summary>
        /// Point begining of the fire.
        /// </summary>
        [SerializeField]
        private Transform _shootPoint;

        /// <summary>
        /// Bullet prefab.
        /// </summary>
        [SerializeField]
        private GameObject _tomatoPrefab;

        /// <summary>
        /// Sparkling when fire comes off of the muzzle of the gun.
        /// </summary>
        [SerializeField]
        private GameObject _fxShoot;

        /// <summary>
        /// Prefab of the splat when bullet damage the head of the dragon.
        /// </summary>
        [SerializeField]
        private GameObject _splatTomatoBg;

        /// <summary>
        /// -1 sets every bit, so by default the raycast tests all layers.
        /// </summary>
        [SerializeField]
        private LayerMask _targetingLayerMask = -1;

        /// <summary>
        /// Animates fire.
        /// </summary>
        public void LaunchFire()
        {
            // Firing itself is deferred to the listener, which calls Fire when the launch
            // animation ends.
            this.DispatchEvent(new eSavca.Observer.ERespond("Gun:FireLaunch"));
        }
        
        public void Fire()
        {
            // Recoil squashes Z to 0.75 over 0.25 s, matching the delay before the shot below.
            iTween.ScaleTo(this.gameObject, iTween.Hash("scale", new Vector3(1, 1, 0.75f), "time", 0.25f, "easetype", iTween.EaseType.easeOutSine));

            StartCoroutine(
                Utils.SecondsMethod(0.25f, () =>
                {
                    Links.Instance.Main.PlaySound(MiniGamesSoundCollection.DragonsGunShot, false, false, false);

                    GameObject tomato = Instantiate(_tomatoPrefab);

                    // Read right after the dispatch, so the code relies on the listener calling
                    // the callback during DispatchEvent; with no answer the tomato flies to the
                    // world origin.
                    Vector3 pointToReach = Vector3.zero;
                    // Captured once so the raycast origin matches where the tomato started, even
                    // if the gun moves during flight.
                    Vector3 pointInit = _shootPoint.position;
                    this.DispatchEvent(new eSavca.Observer.ERespond(new System.Action<object>(point => pointToReach = (Vector3)point), "GunObject:PointReq"));

                    tomato.transform.position = pointInit;

                    // shooting
                    iTween.ValueTo(
                        this.gameObject,
                        iTween.Hash(
                            "from", pointInit,
                            "to", pointToReach,
                            "time", 0.5f,
                            "easetype", iTween.EaseType.linear,
                            "onupdate", (System.Action<object>)(xxx =>
                            {
                                // Each tween step moves the tomato along the straight line between
                                // the two points.
                                tomato.transform.position = (Vector3)xxx;
                            }),
                            "oncomplete", (System.Action<object>)(xx =>
                            {
                                // A splat is spawned at the target on every shot; the branches
                                // below decide what happens to it.
                                GameObject splatBg = Instantiate(_splatTomatoBg);

                                splatBg.transform.position = pointToReach;

                                TomatoSplat ts = splatBg.GetComponent<TomatoSplat>();

                                // hitting dragon
                                RaycastHit hit;

                                Vector3 direction = pointToReach - pointInit;
                                // Dividing by the magnitude gives a unit vector, so the 100.0
                                // passed to the raycast is a distance in world units.
                                Vector3 normalizeDirection = direction / direction.magnitude;

                                // The ray runs from the muzzle toward the target for up to 100
                                // units, against the configured layers.
                                if (Physics.Raycast(pointInit, normalizeDirection, out hit, 100.0f, _targetingLayerMask.value))
                                {
                                    var target = hit.collider.gameObject.GetComponent<Collisions.CollisionObject>();

                                    // Any ID other than -1 counts as a miss and plays the miss
                                    // sound; -1 is the dragon case.
                                    if (target.ID != -1)
                                    {
                                        Links.Instance.Main.PlaySound(MiniGamesSoundCollection.DragonsMissleMiss, false, false, false);
                                    }

                                    // -1 hands the splat to the dragon's collision object. IDs 0,
                                    // 1 and 2 set sorting orders 13, 9 and 5 and fade the splat,
                                    // so a hit with ID 1, for example, leaves a splat at order 9
                                    // for one second.
                                    switch (target.ID)
                                    {
                                        case -1:
                                            target.HitDragon(ts);
                                            break;
                                        case 0:
                                            ts.SetDepth(13);
                                            ts.AnimHide();
                                            break;
                                        case 1:
                                            ts.SetDepth(9);
                                            ts.AnimHide();
                                            break;
                                        case 2:
                                            ts.SetDepth(5);
                                            ts.AnimHide();
                                            break;
                                    }
                                }
                                else
                                {
                                    // Nothing was hit, so the splat fades at its prefab's own
                                    // sorting order.
                                    ts.AnimHide();
                                }

                                // The projectile is always removed once its flight ends; only the
                                // splat remains.
                                Destroy(tomato);

                        })
                    ));

                    // The muzzle effect appears when the flight starts, not when it ends.
                    GameObject fx = Instantiate(_fxShoot);

                    fx.transform.position = pointInit;

                    // Springs back to full scale over 0.5 s while the tomato is still flying.
                    iTween.ScaleTo(this.gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "time", 0.5f, "easetype", iTween.EaseType.easeOutElastic));
                })
            );
        }

        /// <summary>
        /// Intentionally empty; this gun only dispatches events.
        /// </summary>
        protected override void OnEventHandler(object sender, eSavca.Observer.ERespond e)
        {
        }
    }
}
