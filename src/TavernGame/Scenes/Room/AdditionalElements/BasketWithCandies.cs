/*
 * Gives candies to marks through the garcon. Each mark arrives on the GameStream as
 * BasketCandies_Create and is kept in _listCreatedCandies. _countCandiesTook counts candies
 * already handed out, and the difference between the two is what can still be taken. The garcon
 * takes a candy with TakeCandyFromBasket. When a mark is destroyed, the basket drops it and,
 * unless the removal came through BasketCandies_Remove, may call the garcon's ThrowBarFood.
 * Initialize must run first, since it finds the candy template and collider and sets up the
 * subscriptions.
 */
using System;
using System.Collections.Generic;
using eSavca.Observer;
using eSavca.Observer.Unity;
using Tavern.Common.EventSystem;
using Tavern.Common.EventSystem.Streams;
using Tavern.Common.Unity.Utils;
using Tavern.Core;
using Tavern.Core.Bots.Garcon;
using Tavern.Core.HighlightingSystem.View3D;
using UnityEngine;

namespace TavernGame.Scenes.Room.AdditionalElements
{
	internal class BasketWithCandies : _AButton3DRoom, IGarconIterable, IG3DObjects, IGBasketWithCadiesIterator
	{
		private GarconBehaviour _garcon;
		private readonly List<Type> _listOfSecondIterations;
		private GameObject _candy;
		private GameObject _collider;
		/// <summary>
		/// Holds the marks registered by BasketCandies_Create; one candy may be taken per mark.
		/// </summary>
		private readonly List<EMonoObject> _listCreatedCandies;
		/// <summary>
		/// Never left below zero: every decrement below is followed by a clamp to 0.
		/// </summary>
		private int _countCandiesTook;

		public Vector3 GarconMarkPosition
		{
			get { return new Vector3(0, 0.6f, -0.8f); }
		}

		/// <summary>
		/// The lists are built here so they already exist before Initialize or any stream event.
		/// </summary>
		public BasketWithCandies()
		{
			_listOfSecondIterations = new List<Type> { typeof(IGCustomerIterator) };
			_listCreatedCandies = new List<EMonoObject>();
		}
		
		public List<Type> SecondaryIterations
		{
			get { return _listOfSecondIterations; }
		}

		public bool Accessibility()
		{
			// True once any mark is registered, even if all its candies are already taken.
			return _listCreatedCandies.Count > 0;
		}

		public Collider GetCollider()
		{
			return _collider.GetComponent<Collider>();
		}

		protected override void OnEventHandler(object sender, ERespond e)
		{
			switch (e.Type)
			{
				case "TakeCandyFromBasket":
					// For example, 2 marks with 2 candies taken return null. Otherwise a new copy
					// of the candy template is returned and counted.
					if (_countCandiesTook == _listCreatedCandies.Count)
						e.MethOut(null);
					else
					{
						e.MethOut(Instantiate(_candy));
						_countCandiesTook++;
					}
					break;

				case "VerifySecondaryIdentity":
					var pack = (Pack) e.Data;
					// Matches only when the first packed parameter is the
					// IGBasketWithCadiesIterator type.
					e.MethOut((Type) ((object[]) pack.Parameters)[0] == typeof(IGBasketWithCadiesIterator));
					break;

				//From customer's mark
				case "CustomerMarkOnDestroy":
					var mark = (EMonoObject) sender;
					mark.RemoveEventListener(OnEventHandler);
					_listCreatedCandies.Remove(mark);

					// Data is null when the mark itself reports destruction, and true when the
					// call comes from BasketCandies_Remove, which has already lowered the count.
					var isGarconOnNeed = e.Data != null;
					if (isGarconOnNeed == false)
					{
						_countCandiesTook--;
						// For example, with 1 candy taken the count drops to 0 and ThrowBarFood is
						// called. With none taken it drops to -1, nothing is thrown, and the clamp
						// restores 0.
						if (_countCandiesTook >= 0)
							_garcon.ThrowBarFood(this);

						_countCandiesTook = _countCandiesTook < 0 ? 0 : _countCandiesTook;
					}
					break;

				case "OnDestroy":
					// Drops the GameStream subscriptions that Initialize added.
					GameStream.RemoveEventListener(GameStreamEvent.BasketCandies_Create, OnCustomerWishCandy);
					GameStream.RemoveEventListener(GameStreamEvent.BasketCandies_Remove, OnCustomerWishCandy);
					break;
			}
		}

		public void Initialize(GarconBehaviour garcon)
		{
			var markers3d = GetComponentsInChildren<BundleMarker3D>();
			// If several markers share a type, the last one found is kept.
			foreach (var marker in markers3d)
			{
				if (marker.MarkerType == BundleMarker3D.MarkerTypes.BasketCandies_Candy)
					_candy = marker.gameObject;

				if (marker.MarkerType == BundleMarker3D.MarkerTypes.BasketCandies_Collider)
					_collider = marker.gameObject;
			}
			_garcon = garcon;
			_garcon.AddEventListener(OnEventHandler);
			Init_AButton3D();
			GameStream.AddEventListener(GameStreamEvent.BasketCandies_Create, OnCustomerWishCandy);
			GameStream.AddEventListener(GameStreamEvent.BasketCandies_Remove, OnCustomerWishCandy);
		}

		public override void Init_AButton3D()
		{
			AddEventListener(OnEventHandler);
			SetListenerForSecHightlightingCall();
		}

		public override void OnMouseButtonDown()
		{
		}

		public override void OnMouseButtonClick()
		{
			_garcon.AddTarget(this);
		}

		public override void OnMouseOverObject()
		{
			DecideColorHighlight();
			// Asks the stream to highlight objects of the customer iterator type together with the
			// basket type.
			if (SecondaryIterations.Contains(typeof (IGCustomerIterator)))
				GameStream.DispatchEvent(GameStreamEvent.HighlightSecondaryObjects, new Pack { Parameters = new object[] { typeof(IGCustomerIterator), typeof(IGBasketWithCadiesIterator) } });
		}

		public override void OnMouseEnterObject()
		{
			DecideColorHighlight();
		}

		public override void OnMouseExitObject()
		{
		}

		private void OnCustomerWishCandy(BaseEvent e)
		{
			var data = ((StreamEvent)e).Data;
			var pack = (Pack)data;
			// Both stream events carry the mark as the first element of the Pack parameters.
			var temp = (EMonoObject)((object[])pack.Parameters)[0];
			switch ((GameStreamEvent) e.Type)
			{
				case GameStreamEvent.BasketCandies_Create:
					temp.AddEventListener(OnEventHandler);
					_listCreatedCandies.Add(temp);
					break;

				case GameStreamEvent.BasketCandies_Remove:
					_countCandiesTook--;
					_countCandiesTook = _countCandiesTook < 0 ? 0 : _countCandiesTook;
					// Passes true as data so the handler drops the mark without a second decrement
					// or a ThrowBarFood call.
					OnEventHandler(temp, new ERespond("CustomerMarkOnDestroy", true));
					break;
			}
		}

		private void DecideColorHighlight()
		{
			// Needs at least one candy left (for example, 3 marks with 1 taken leaves 2) and a
			// garcon state other than the four listed.
			if (_listCreatedCandies.Count - _countCandiesTook > 0 && _garcon.CurrentState != _garcon.StateIdleRightLeft && _garcon.CurrentState != _garcon.StateWalkRightLeft && _garcon.CurrentState != _garcon.StateIdleBroom && _garcon.CurrentState != _garcon.StateWalkBroom)
				HighlightColor = Settings.ColorReadyToIteractWithGarcon;
			else
				HighlightColor = Settings.ColorNotReadyToIteractWithGarcon;
		}	
	}
}
