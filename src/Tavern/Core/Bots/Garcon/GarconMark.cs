/*
 * Attaches a marker to whatever the waiter is dealing with and keeps that target's colliders from
 * being hit by raycasts while the mark exists. Initialize parents the mark under the target, or
 * under the life-viewer transform for customers and rogue bosses, and sets its position. It then
 * picks the target's collider or colliders by target type and moves them to the "Ignore Raycast"
 * layer, saving each one's old layer in _colliders. OnDestroy puts every saved layer back and
 * dispatches "OnMarkDestroy" with ID. Call Initialize once after creation; the mark's lifetime
 * decides how long the target stays out of raycasts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using eSavca.Observer;
using eSavca.Observer.Unity;
using Tavern.Common.Unity.Utils;
using UnityEngine;
using Tavern.Core.Bots.Peoples.Bosses.Rogue;
using Tavern.Core.Bots.Peoples.Customers;
using Tavern.Core;

namespace Tavern.Core.Bots.Garcon
{
    internal class GarconMark : EMonoObject
    {
        /// <summary>
        /// Not assigned in this class; it is sent as the payload of OnMarkDestroy so listeners can
        /// tell which mark was destroyed.
        /// </summary>
        [HideInInspector]
        public int ID;
        /// <summary>
        /// Every collider this mark moved, paired with the layer it had before, so OnDestroy can
        /// restore each one.
        /// </summary>
        private readonly List<ColliderInside> _colliders = new List<ColliderInside>();

        public void Initialize(IGarconIterable iterableObject)
        {
            // Customers and rogue bosses are treated alike here: the mark hangs under their
            // LifeViewerTransform instead of their own transform.
            var isMenuObject = iterableObject is IGCustomerIterator || iterableObject is IGRogueBossIterator;
            // Assumes every iterable is a Component; for anything else the cast gives null and
            // reading transform throws.
            var parent = (iterableObject as Component).transform;

            if (isMenuObject)
            {
                if (iterableObject is IGCustomerIterator)
                    parent = (iterableObject as IGCustomerIterator).LifeViewerTransform;
                else
                    parent = (iterableObject as IGRogueBossIterator).LifeViewerTransform;
            }

            transform.parent = parent;
            // Targets that implement IG3DObjects supply their own local offset; all others start
            // at the parent's origin.
            transform.localPosition = iterableObject is IG3DObjects ? ((IG3DObjects)iterableObject).GarconMarkPosition : Vector3.zero;
            // Clears the world rotation so the mark does not take on the parent's rotation.
            transform.eulerAngles = Vector3.zero;

            // For customers and rogue bosses, the mark is drawn on sorting layer "Default" at
            // order 0 and pushed 0.1 toward the viewer along local z, replacing the offset set
            // above.
            if (isMenuObject)
            {
                transform.localEulerAngles = Vector3.zero;
                gameObject.layer = LayerMask.NameToLayer("LifeViewer");
                gameObject.GetComponent<Renderer>().sortingLayerName = "Default";
                gameObject.GetComponent<Renderer>().sortingOrder = 0;
                transform.localPosition = new Vector3(0, 0, -0.1f);
            }

            // Layer 0 is the default for every target; the customer and rogue branches below
            // change it to 12.
            gameObject.layer = 0;

            if (iterableObject is IGCustomerIterator)
            {
                gameObject.layer = 12;
                // GetComponentInParent checks this object and then its ancestors. If nothing is
                // found, the mark keeps its parent and position but hides no collider.
                var customer = (iterableObject as Component).GetComponentInParent<CustomerBehaviour>();
                if (customer == null)
                {
                    Debug.LogException(new Exception("GarconMark is unable to find CustomerBehaviour in parent"));
                    return;
                }

                // Every CustomerCollider marker under the customer adds its own Collider, so
                // several colliders can be hidden at once. Each of these markers must carry a
                // Collider, because SetCollider reads its gameObject.
                var markers = customer.GetComponentsInChildren<BundleMarker3D>();
                foreach (var markerTransform in markers.Where(marker => marker.MarkerType == BundleMarker3D.MarkerTypes.CustomerCollider))
                    SetCollider(markerTransform.GetComponent<Collider>());

                // An empty list is only logged; the mark stays and nothing is hidden.
                if (_colliders.Count == 0)
                    Debug.LogException(new Exception("GarconMark is unable to find BundleMarker3D.MarkerTypes.CustomerCollider in childs of the CustomerBehaviour"));
            }
            else if (iterableObject is IGRogueBossIterator)
            {
                gameObject.layer = 12;
                // Same steps as for customers: a rogue boss is found through its ancestors, and
                // its colliders are picked with the CustomerCollider marker type.
                var rogue = (iterableObject as Component).GetComponentInParent<RogueBehaviour>();
                if (rogue == null)
                {
                    Debug.LogException(new Exception("GarconMark is unable to find RogueBehaviour in parent"));
                    return;
                }

                var markers = rogue.GetComponentsInChildren<BundleMarker3D>();
                foreach (var markerTransform in markers.Where(marker => marker.MarkerType == BundleMarker3D.MarkerTypes.CustomerCollider))
                    SetCollider(markerTransform.GetComponent<Collider>());

                if (_colliders.Count == 0)
                    Debug.LogException(new Exception("GarconMark is unable to find BundleMarker3D.MarkerTypes.CustomerCollider in childs of the RogueBehaviour"));
            }
            else if (iterableObject is IGBarTwisterIterator)
            {
                // Bar twisters and dishes search from their parent, so the first Collider under
                // the parent (the parent included) is used, not one under the target itself.
                SetCollider((iterableObject as Component).transform.parent.GetComponentInChildren<Collider>());
                if (_colliders.Count == 0) Debug.LogException(new Exception("GarconMark is unable to find collider in childs of the " + iterableObject + " parent"));
            }
            else if (iterableObject is IGDishIterator)
            {
                // Dishes use a fixed local offset that replaces the one set earlier.
                gameObject.transform.localPosition = new Vector3(0, 0.4f, -0.45f);
                SetCollider((iterableObject as Component).transform.parent.GetComponentInChildren<Collider>());
                if (_colliders.Count == 0) Debug.LogException(new Exception("GarconMark is unable to find collider in childs of the " + iterableObject + " parent"));
            }
            else if (iterableObject is IGGarbageCollectorIterator)
            {
                // Garbage collectors, and the machines further down, search only their own
                // subtree, the target included.
                SetCollider((iterableObject as Component).transform.GetComponentInChildren<Collider>());
                if (_colliders.Count == 0) Debug.LogException(new Exception("GarconMark is unable to find collider in childs of the " + iterableObject + " parent"));
            }
            else if (iterableObject is IGTableMessIterator)
            {
                // Table mess uses a fixed local offset that replaces the one set earlier.
                gameObject.transform.localPosition = new Vector3(0.2f, 0.43f, 0);
                SetCollider((iterableObject as Component).transform.GetComponentInChildren<Collider>());
                if (_colliders.Count == 0) Debug.LogException(new Exception("GarconMark is unable to find collider in childs of the " + iterableObject + " parent"));
            }
            else if (iterableObject is IGBroomIterator)
            {
                // Brooms, candy baskets, snacks and drinks hand over their collider through
                // GetCollider instead of being searched.
                SetCollider(((IGBroomIterator)iterableObject).GetCollider());
                if (_colliders.Count == 0) Debug.LogException(new Exception("GarconMark is unable to find collider in childs of the " + iterableObject + " parent"));
            }
			else if (iterableObject is IGBasketWithCadiesIterator)
            {
                SetCollider(((IGBasketWithCadiesIterator)iterableObject).GetCollider());
                if (_colliders.Count == 0) Debug.LogException(new Exception("GarconMark is unable to find collider in childs of the " + iterableObject + " parent"));
            }
            else if (iterableObject is IGSnacksIterator)
            {
                SetCollider(((IGSnacksIterator)iterableObject).GetCollider());
                if (_colliders.Count == 0) Debug.LogException(new Exception("GarconMark is unable to find collider in childs of the " + iterableObject + " parent"));
            }
            else if (iterableObject is IGDrinksIterator)
            {
                SetCollider(((IGDrinksIterator)iterableObject).GetCollider());
                if (_colliders.Count == 0) Debug.LogException(new Exception("GarconMark is unable to find collider in childs of the " + iterableObject + " parent"));
            }
            else if (iterableObject is IGMeatMachineIterator)
            {
                SetCollider((iterableObject as Component).GetComponentInChildren<Collider>());
                if (_colliders.Count == 0) Debug.LogException(new Exception("GarconMark is unable to find collider in childs of the " + iterableObject + " parent"));
            }
            else if(iterableObject is IGHoneyMachineIterator)
            {
                SetCollider((iterableObject as Component).GetComponentInChildren<Collider>());
                if (_colliders.Count == 0) Debug.LogException(new Exception("GarconMark is unable to find collider in childs of the " + iterableObject + " parent"));
            }
            else if (iterableObject is IGPopcornMachineIterator)
            {
                SetCollider((iterableObject as Component).GetComponentInChildren<Collider>());
                if (_colliders.Count == 0) Debug.LogException(new Exception("GarconMark is unable to find collider in childs of the " + iterableObject + " parent"));
            }
        }

        /// <summary>
        /// The current layer is saved before it is overwritten. If the order were swapped, "Ignore
        /// Raycast" would be saved and OnDestroy would have nothing to restore.
        /// </summary>
        private void SetCollider(Collider collider)
        {
            _colliders.Add(new ColliderInside { Coll = collider, CollLayer = collider.gameObject.layer });
            collider.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
        }

        /// <summary>
        /// Restores every saved layer before clearing the list, then announces the destruction. The
        /// targets are back on their own layers before the event is sent.
        /// </summary>
        private void OnDestroy()
        {
            foreach (var c in _colliders)
                c.Coll.gameObject.layer = c.CollLayer;
            _colliders.Clear();

            DispatchEvent(new ERespond("OnMarkDestroy", ID));
        }

        /// <summary>
        /// The mark only sends events and ignores any it receives.
        /// </summary>
        protected override void OnEventHandler(object sender, ERespond e)
        {
        }

        /// <summary>
        /// Holds one changed collider and the layer it had before SetCollider changed it.
        /// </summary>
        private struct ColliderInside
        {
            public Collider Coll;
            public int CollLayer;
        }
    }
}
