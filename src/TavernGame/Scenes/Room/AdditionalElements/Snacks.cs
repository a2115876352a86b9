/*
 * Serves snack plates from a basket for customer requests. Initialize finds the food template and
 * collider among the child markers, then subscribes to the garcon and to the Snacks_Create and
 * Snacks_Remove stream events. Each request arrives as a mark object that is listened to and kept
 * in _listCreatedSnacks, while _countFoodTook counts the plates already handed out.
 * TakeFoodFromBasket builds a plate only while plates taken are fewer than requests. When a mark
 * is destroyed it is dropped from the list, and an unforced removal calls the garcon's
 * ThrowBarFood.
 */
using System;
using System.Collections.Generic;
using eSavca.Observer;
using eSavca.Observer.Unity;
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

	internal class Snacks
		: _AButton3DRoom, IGarconIterable, IG3DObjects, IGSnacksIterator {

		private GarconBehaviour _garcon;

		private readonly List<Type> _listOfSecondIterations;

		private GameObject _food;
		private GameObject _collider;

		/// <summary>
		/// One entry per open request, as received through Snacks_Create.
		/// </summary>
		private readonly List<EMonoObject> _listCreatedSnacks;
		/// <summary>
		/// Plates already served; clamped so it never stays negative.
		/// </summary>
		private int _countFoodTook;



		public Snacks() {

			_listOfSecondIterations = new List<Type> {
				typeof(IGCustomerIterator)
			};

			_listCreatedSnacks = new List<EMonoObject>();
		}

		public Vector3 GarconMarkPosition {
			get { return new Vector3(0f, 0.35f, -0.45f); }
		}

		public List<Type> SecondaryIterations { get { return _listOfSecondIterations; } }


		/// <summary>
		/// True while any request is open, even when all are served; the highlight also subtracts
		/// the served count.
		/// </summary>
		public bool Accessibility() {

			return (_listCreatedSnacks.Count > 0);
		}

		public Collider GetCollider() {

			return _collider.GetComponent<Collider>();
		}

		protected override void OnEventHandler(object sender, ERespond e) {

			switch (e.Type) {

				case "TakeFoodFromBasket":

					// With 2 requests and 2 plates taken, the caller receives null and no plate is
					// built.
					if (_countFoodTook == _listCreatedSnacks.Count) {
						e.MethOut(null);
						break;
					}

					GameObject dishWithSnacks = null;
					// dishWithSnacks is read right after this line, so a listener must fill it
					// through the callback before DispatchEvent returns.
					DispatchEvent(new ERespond((dish) => dishWithSnacks = (GameObject)dish, "GiveMeDishWithNoCover"));

					// A copy of the food template sits at the dish origin, pitched -90 degrees on
					// X and scaled to 0.004.
					GameObject snack = (GameObject)Instantiate(_food);
					snack.transform.parent = dishWithSnacks.transform;
					snack.transform.localPosition = Vector3.zero;
					snack.transform.localEulerAngles = new Vector3(-90f, 0f, 0f);
					snack.transform.localScale = new Vector3(0.004f, 0.004f, 0.004f);

					// Attaches SnacksOnPlate so the garcon treats the dish as carrying this snack.
					IGarconCarrier snacksOnPlate = dishWithSnacks.AddComponent<SnacksOnPlate>();
					snacksOnPlate.CarryingGameObject = snack;

					e.MethOut(dishWithSnacks);
					// Counted only after the plate has been handed over.
					_countFoodTook++;
					break;

				case ("VerifySecondaryIdentity"):
					Pack pack = (Pack)e.Data;
					e.MethOut((((object[])pack.Parameters)[0] == typeof(IGSnacksIterator)));
					break;

				// The sender is the mark itself, and its listener is removed before it leaves the
				// list.
				case ("CustomerMarkOnDestroy"):
					EMonoObject markOnDijectDestroy = (EMonoObject)sender;
					markOnDijectDestroy.RemoveEventListener(OnEventHandler);
					_listCreatedSnacks.Remove(markOnDijectDestroy);

					// Any non-null Data counts as forced; Snacks_Remove passes true after lowering
					// the count itself.
					bool isForced = e.Data != null;
					if (!isForced) {
						// ThrowBarFood runs only if the count was at least 1 before: 1 to 0 calls
						// it, while 0 to -1 does not and resets to 0.
						_countFoodTook--;
						if (_countFoodTook >= 0) _garcon.ThrowBarFood(this);
						_countFoodTook = _countFoodTook < 0 ? 0 : _countFoodTook;
					}
					break;

				case ("OnDestroy"):
					// The same handler was registered for both events in Initialize.
					GameStream.RemoveEventListener(GameStreamEvent.Snacks_Create, OnCustomerWishSnacks);
					GameStream.RemoveEventListener(GameStreamEvent.Snacks_Remove, OnCustomerWishSnacks);
					break;
			}
		}

		public void Initialize(GarconBehaviour garcon) {

			BundleMarker3D[] bms = GetComponentsInChildren<BundleMarker3D>();

			foreach (BundleMarker3D bundle in bms) {

				if (bundle.MarkerType == BundleMarker3D.MarkerTypes.Snacks_Food) {

					_food = bundle.gameObject;
					continue;
				}

				if (bundle.MarkerType == BundleMarker3D.MarkerTypes.Snacks_Collider) {

					_collider = bundle.gameObject;
					continue;
				}
			}

			_garcon = garcon;
			_garcon.AddEventListener(OnEventHandler);

			Init_AButton3D();

			GameStream.AddEventListener(GameStreamEvent.Snacks_Create, OnCustomerWishSnacks);
			GameStream.AddEventListener(GameStreamEvent.Snacks_Remove, OnCustomerWishSnacks);
		}

		public override void Init_AButton3D() {
			AddEventListener(OnEventHandler);
			SetListenerForSecHightlightingCall();
		}


		public override void OnMouseButtonDown() { }

		public override void OnMouseButtonClick() {
			_garcon.AddTarget(this);
		}

		public override void OnMouseOverObject() {

			DecideColorHighlight();

			if (!SecondaryIterations.Contains(typeof(IGCustomerIterator)))
				return;

			// Sends both the customer and the snacks types as highlight parameters.
			GameStream.DispatchEvent(GameStreamEvent.HighlightSecondaryObjects, new Pack() { Parameters = new object[] { typeof(IGCustomerIterator), typeof(IGSnacksIterator) } });
		}

		public override void OnMouseEnterObject() { DecideColorHighlight(); }

		public override void OnMouseExitObject() { }


		/// <summary>
		/// Both stream events carry a Pack whose first parameter is the request's mark.
		/// </summary>
		private void OnCustomerWishSnacks(BaseEvent e) {

			object data = ((StreamEvent)e).Data;
			Pack pack = (Pack)data;
			EMonoObject snacksMark = (EMonoObject)((object[])pack.Parameters)[0];

			switch ((GameStreamEvent)e.Type) {

				case GameStreamEvent.Snacks_Create:
					snacksMark.AddEventListener(OnEventHandler);
					_listCreatedSnacks.Add(snacksMark);
					break;

				case GameStreamEvent.Snacks_Remove:
					_countFoodTook--;
					_countFoodTook = _countFoodTook < 0 ? 0 : _countFoodTook;
					// Reuses the mark-destroy path with the forced flag, so the count is not
					// lowered twice and ThrowBarFood is skipped.
					OnEventHandler(snacksMark, new ERespond("CustomerMarkOnDestroy", true));
					break;
			}
		}

		private void DecideColorHighlight() {

			// Ready only while some request is unserved (3 requests, 1 taken gives 2) and the
			// garcon is in none of the four listed states.
			if (_listCreatedSnacks.Count - _countFoodTook > 0 &&
				_garcon.CurrentState != _garcon.StateIdleRightLeft &&
				_garcon.CurrentState != _garcon.StateWalkRightLeft &&
				_garcon.CurrentState != _garcon.StateIdleBroom &&
				_garcon.CurrentState != _garcon.StateWalkBroom)
				HighlightColor = Settings.ColorReadyToIteractWithGarcon;
			else
				HighlightColor = Settings.ColorNotReadyToIteractWithGarcon;
		}
	}
}
