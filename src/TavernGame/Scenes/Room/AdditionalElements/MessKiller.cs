/*
 * Holds the broom and bucket that the garcon picks up to clean a messed table, and decides when
 * they are offered. Initialize finds the broom, bucket, collider and shadow among the child
 * markers, records the local pose of the broom and bucket, and subscribes to the garcon's events.
 * Tables set Accessible to true for each mess, and a counter keeps the tools offered until as many
 * false settings have come in. Garcon events such as FreeHand and OnRightHand switch the highlight
 * between ready and not ready. ReturnMessKillerBack reparents both tools here and tweens them back
 * to the recorded pose.
 */
using eSavca.Observer;
using System;
using System.Collections.Generic;
using UnityEngine;
using Tavern;
using Tavern.Core;
using Tavern.Collections;
using Tavern.Common.EventSystem;
using Tavern.Core.Bots.Garcon;
using Tavern.Common.Unity.Utils;
using Tavern.Core.HighlightingSystem.View3D;
using TavernGame.Scenes.Room.RoomContainers.Chair;
using Tavern.Common.EventSystem.Streams;

namespace TavernGame.Scenes.Room.AdditionalElements {

	internal class MessKiller
		: _AButton3DRoom, IGarconIterable, IG3DObjects, IGBroomIterator {

		/// <summary>
		/// Local position and Euler rotation captured in Initialize, so a tool can be tweened back
		/// to where it started.
		/// </summary>
		private struct RemLocalData {

			public Vector3 LocalPosition;

			public Vector3 LocalEuler;

			public RemLocalData(Vector3
				localPosition, Vector3 localEuler) {

				LocalPosition = localPosition;
				LocalEuler = localEuler;
			}
		}


		private readonly List<Type> _listOfSecondIterations;

		private GameObject _broom;
		private GameObject _bucket;
		private GameObject _collider;
		private GameObject _shadow;

		/// <summary>
		/// These stay null when the matching marker is absent, and BackToPositions reads .Value
		/// from them.
		/// </summary>
		private RemLocalData? _bucketLocalData;
		private RemLocalData? _broomLocalData;


		private GarconBehaviour _garcon;
		private bool _accessible;
		/// <summary>
		/// Each Accessible = true adds one and each false subtracts one; it never stays below zero.
		/// </summary>
		private int _countMessCall;


		public MessKiller() {

			_listOfSecondIterations = new List<Type> {
				typeof(IGTableMessIterator)
			};
		}


		public Vector3 GarconMarkPosition { get { return new Vector3(0.6f, 1f, 0.1f); } }

		public List<Type> SecondaryIterations { get { return _listOfSecondIterations; } }


		public Collider GetCollider() {

			return _collider.GetComponent<Collider>();
		}

		public GameObject GetBroom() {

			return _broom;
		}

		public GameObject GetBucket() {

			return _bucket;
		}

		/// <summary>
		/// Turns the collider off until BackToPositions turns it back on.
		/// </summary>
		public void InUse() {

			_collider.SetActive(false);
		}

		public bool Accessibility() {

			return Accessible;
		}

		public bool Accessible {
			private get {
				return _accessible;
			}

			set {

                // With two messes the count reaches 2, and a single false leaves 1, which forces
                // value back to true. A false at 0 goes to -1 and is reset to 0.
                if (value) _countMessCall++;
                else _countMessCall--;

				if (_countMessCall > 0) value = true;
				else _countMessCall = 0;

				_accessible = value;

				HighlightColor = _accessible ? Settings.ColorReadyToIteractWithGarcon : Settings.ColorNotReadyToIteractWithGarcon;

				// Pending messes are still not offered unless the garcon is in StateIdleEmpty or
				// StateWalkEmpty. The count is kept, so a later FreeHand can restore readiness.
				if (_accessible && _garcon.CurrentState != _garcon.StateIdleEmpty && _garcon.CurrentState != _garcon.StateWalkEmpty) {
					_accessible = false;
					HighlightColor = Settings.ColorNotReadyToIteractWithGarcon;
				}
			}
		}

		/// <summary>
		/// Must run before Accessible is set, because the setter reads _garcon.
		/// </summary>
		public void Initialize(GarconBehaviour garcon) {

			// Markers of any other type are ignored, and a later marker of the same type replaces
			// an earlier one.
			BundleMarker3D[] bms = GetComponentsInChildren<BundleMarker3D>();

			foreach (BundleMarker3D bundle in bms) {

				if (bundle.MarkerType == BundleMarker3D.MarkerTypes.MessKiller_Broom) {

					_broom = bundle.gameObject;

					_broomLocalData = new RemLocalData(_broom.transform.localPosition, _broom.transform.localEulerAngles);
				}

				if (bundle.MarkerType == BundleMarker3D.MarkerTypes.MessKiller_Bucket) {

					_bucket = bundle.gameObject;

					_bucketLocalData = new RemLocalData(_bucket.transform.localPosition, _bucket.transform.localEulerAngles);
				}

				if (bundle.MarkerType == BundleMarker3D.MarkerTypes.MessKiller_Collider) _collider = bundle.gameObject;

				if (bundle.MarkerType == BundleMarker3D.MarkerTypes.MessKiller_Shadow) _shadow = bundle.gameObject;
			}

			_garcon = garcon;
			_garcon.AddEventListener(OnEventHandler);
			// Passes through the counter (0 to -1, then reset to 0) and paints the not-ready
			// color.
			Accessible = false;
			Init_AButton3D();
		}


		/// <summary>
		/// Takes the tools from the event data, reparents them here and tweens them in local space.
		/// The broom moves over 0.35 s and rotates over 0.5 s; the bucket does both over 0.25 s.
		/// </summary>
		private void BackToPositions(GameObject
			broom, GameObject bucket) {

			// Return broom.
			_broom = broom;
			_broom.transform.parent = transform;
			iTween.MoveTo(_broom.gameObject, iTween.Hash("position", _broomLocalData.Value.LocalPosition, "time", 0.35f, "islocal", true));
			iTween.RotateTo(_broom.gameObject, iTween.Hash("rotation", _broomLocalData.Value.LocalEuler, "time", 0.5f, "islocal", true));

			// Return bucket.
			_bucket = bucket;
			_bucket.transform.parent = transform;
			iTween.MoveTo(_bucket.gameObject, iTween.Hash("position", _bucketLocalData.Value.LocalPosition, "time", 0.25f, "islocal", true));
			iTween.RotateTo(_bucket.gameObject, iTween.Hash("rotation", _bucketLocalData.Value.LocalEuler, "time", 0.25f, "islocal", true));

			_collider.SetActive(true);
			// Lowers the pending count by one, so one return settles one mess request.
			Accessible = false;
		}


		protected override void OnEventHandler(object sender, ERespond e) {

			switch (e.Type) {

				case ("ReturnMessKillerBack"):
					Pack pack = (Pack)e.Data;
					// Parameters are an object[] with the broom first and the bucket second.
					BackToPositions((GameObject)((object[])pack.Parameters)[0], (GameObject)((object[])pack.Parameters)[1]);
					break;

				case ("FreeHand"):
					// Skips the setter, so neither the counter nor the garcon state check runs
					// here.
					if (_countMessCall > 0) {
						_accessible = true;
						HighlightColor = Settings.ColorReadyToIteractWithGarcon;
					}
					break;

				case ("OnRightHand"):
					// Only the flag and color change; the count stays for a later FreeHand.
					if (_accessible) {
						_accessible = false;
						HighlightColor = Settings.ColorNotReadyToIteractWithGarcon;
					}
					break;

				case ("VerifySecondaryIdentity"):
					pack = (Pack)e.Data;
					// Answers true only when the queried type is IGBroomIterator.
					e.MethOut((((object[])pack.Parameters)[0] == typeof(IGBroomIterator)));
					break;

				case ("OnDestroy"):
					AddEventListener(OnEventHandler);
					break;
			}
		}


		public override void OnMouseButtonDown() {
		}

		public override void OnMouseButtonClick() {
			_garcon.AddTarget(this);
		}

		public override void OnMouseOverObject() {

			if (!SecondaryIterations.Contains(typeof(IGTableMessIterator)))
				return;

			// Asks the game stream to highlight IGTableMessIterator objects as the next targets.
			GameStream.DispatchEvent(GameStreamEvent.HighlightSecondaryObjects, new Pack() { Parameters = new object[] { typeof(IGTableMessIterator) } });
		}

		public override void OnMouseEnterObject() { }

		public override void OnMouseExitObject() { }


		/// <summary>
		/// Initialize calls this last, after the markers and the garcon are set.
		/// </summary>
		public override void Init_AButton3D() {
			AddEventListener(OnEventHandler);
			SetListenerForSecHightlightingCall();
		}
	}
}
