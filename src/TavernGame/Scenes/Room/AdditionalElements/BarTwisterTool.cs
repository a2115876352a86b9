/*
 * Keeps order papers on a rotating bar stand. Start gathers the rotator, the paper slots and a
 * hidden paper template from BundleMarker3D children, then spaces the slots evenly over 360
 * degrees. The cook's AddOrder fills the lowest free slot and turns the stand to it. Orders leave
 * through TakeFirstOrder or when an order's mark is destroyed, and RemovePaperAt keeps the
 * occupied slots packed from index 0. OnEventHandler also answers queries from the garcon and
 * cook, and a click sends the garcon to the stand when the tutorial step allows it.
 */
using System;
using System.Collections.Generic;
using eSavca.Observer;
using Tavern.Collections;
using Tavern.Common.EventSystem.Streams;
using Tavern.Common.Unity.Utils;
using Tavern.Core;
using Tavern.Core.Bots.Garcon;
using Tavern.Core.Bots.Garcon.GarconStates;
using Tavern.Core.Bots.Peoples.Cook;
using Tavern.Core.Bots.Peoples.Customers;
using Tavern.Core.HighlightingSystem.View3D;
using Tavern.Core.Profiler;
using TavernGame.SystemManagers.Tutorial;
using UnityEngine;

namespace TavernGame.Scenes.Room.AdditionalElements
{
	internal class BarTwisterTool : _AButton3DRoom, IGarconIterable, IG3DObjects, IGBarTwisterIterator
	{
		public Vector3 GarconMarkPosition
		{
			get { return new Vector3(0, 0.5f, -0.15f); }
		}

		private GarconBehaviour _garcon;

		public GarconBehaviour Garcon
		{
			private get { return _garcon; }
			set
			{
				// Assigning the garcon subscribes the stand to the garcon's events; the cook
				// setter below does the same for the cook.
				_garcon = value;
				_garcon.AddEventListener(OnEventHandler);
			}
		}

		private CookBehaviour _cook;

		public CookBehaviour Cook
		{
			private get { return _cook; }
			set
			{
				_cook = value;
				_cook.AddEventListener(OnEventHandler);
			}
		}

		#region Fields
		/// <summary>
		/// One paper slot: its marker transform, whether it holds a paper, and the order that paper
		/// stands for.
		/// </summary>
		private class PaperContainer
		{
			public Transform Container;
			public bool Empty;
			public CustomerOrder? Order;
			public PaperContainer(bool empty, Transform container)
			{
				Empty = empty;
				Container = container;
			}
		}

		private readonly List<Type> _listOfSecondIterations = new List<Type>();

		public List<Type> SecondaryIterations
		{
			get { return _listOfSecondIterations; }
		}

		//Задала специально для таких событий как TakeFirstOrder дабы облегчить исследование поведения Гарсона, когда его просят отдать заказ, находящийся на бар-уголке.
		public CustomerOrder? TakeFirstOrder()
		{
			// Slot 0 holds the earliest remaining order, because papers fill from the front and
			// removals shift later orders down. If slot 0 is empty there are no orders, and null
			// is returned.
			CustomerOrder? res = null;
			
			if(!_paperContainers[0].Empty)
			{
				res = _paperContainers[0].Order;
				RemovePaperAt(0);
			}
			else
				res = null;
			return res;
		}

		private Transform _rotator;
		private GameObject _paperObject;
		private List<PaperContainer> _paperContainers;

		private List<CustomerOrder> _ordersPool;
		private float _originRotY;
		private float _deltaRot;
		private GameObject _colliderGO;
		/// <summary>
		/// Becomes false only when the highest-index slot is filled; it is set back to true
		/// whenever a paper is removed.
		/// </summary>
		private bool _atLeastOneEmpty = true;
		/// <summary>
		/// Set by the OnDestroy event so that mark destruction during teardown no longer removes
		/// papers.
		/// </summary>
		private bool _isOnDestroyState = false;
		#endregion

		private void Start()
		{
			_paperContainers = new List<PaperContainer>();

			var markers3d = GetComponentsInChildren<BundleMarker3D>();
			// Slot indexes follow the order in which GetComponentsInChildren returns the markers,
			// and each index decides the stand's angle for that slot.
			foreach (var marker in markers3d)
			{
				if (marker.MarkerType == BundleMarker3D.MarkerTypes.BarTwister_Rotator)
					_rotator = marker.transform;

				if (marker.MarkerType == BundleMarker3D.MarkerTypes.BarTwister_PaperContainer)
					_paperContainers.Add(new PaperContainer(true, marker.transform));
				
				if (marker.MarkerType == BundleMarker3D.MarkerTypes.BarTwister_PaperObject)
				{
					_paperObject = marker.gameObject;
					// The template is moved to the scene root and hidden, so AddOrder can clone it
					// without it showing on the stand.
					_paperObject.transform.parent = transform.root;
					_paperObject.SetActive(false);
				}
			}
			_originRotY = _rotator.localEulerAngles.y;
			// Gives the angle between neighbouring slots: for example, 4 slots give 90 degrees, so
			// slot 2 sits at the origin angle plus 180.
			_deltaRot = 360f / _paperContainers.Count;
			AddEventListener(OnEventHandler);
		}

		protected override void OnEventHandler(object sender, ERespond e)
		{
			switch (e.Type)
			{
				case "AddOrder": //From cook
					// This is a cast to the non-nullable struct, so e.Data must hold a
					// CustomerOrder.
					var order = (CustomerOrder) e.Data;
					// If every slot is full, the loop finds nothing and the order is not stored.
					for (var i = 0; i < _paperContainers.Count; ++i)
						if (_paperContainers[i].Empty)
						{
							var orderShq = Instantiate(_paperObject);
							orderShq.SetActive(true);
							orderShq.transform.parent = _paperContainers[i].Container;
							orderShq.transform.localEulerAngles = orderShq.transform.localPosition = Vector3.zero;
							orderShq.name = "paper_" + i;

							_paperContainers[i].Empty = false;
							_paperContainers[i].Order = order;

							// Subscribing to the order's mark lets its CustomerMarkOnDestroy event
							// remove this paper later.
							if (_paperContainers[i].Order.Value.Mark != null)
								_paperContainers[i].Order.Value.Mark.AddEventListener(OnEventHandler);
							// Occupied slots stay packed from index 0, so filling the last index
							// means the stand is full. With 4 slots, filling index 3 sets the flag
							// to false.
							_atLeastOneEmpty = i < _paperContainers.Count - 1;
					
							RotateToPos(i);
							break;
						}
					break;

				case "RequestEmptySlot": //From customer
					e.MethOut(_atLeastOneEmpty);
					break;

				case "CustomerMarkOnDestroy": //From customer's mark
					if(_isOnDestroyState)
						return;
					for (var i = 0; i < _paperContainers.Count; ++i)
						if(_paperContainers[i].Order.Value.Mark == (CustomerMark)sender)
						{
							RemovePaperAt(i);
							break;
						}
					break;
				
				case "GiveMeFirstOrder":
					e.MethOut.Invoke(TakeFirstOrder());
					break;
				
				//From IGCook
				case "Cook:MouseOver":
					// While the collider is on the Ignore Raycast layer, the stand reports null
					// instead of a highlight color.
					if (_colliderGO.layer == LayerMask.NameToLayer("Ignore Raycast"))
					{
						e.MethOut(null);
						break;
					}
					DecideColorHighlight();
					e.MethOut(HighlightColor);
					break;

				case "Cook:MouseExit":
					break;

				case "Cook:MouseClick":
					if (_colliderGO.layer != LayerMask.NameToLayer("Ignore Raycast"))
						OnMouseButtonClick();
					break;

				case "Cook:GetGarconsNrMark":
					e.MethOut(Garcon.GetNrMarks());
					break;
				//Из гарсона. Не является потомком _ACook, но реализует интерфейс. Хоть инструмент & гарсон и наследуют MonoBehaviour, но типа идентификатор является признаком класса
				//IGarconObject, но не помечен во избежания множественного наследования.
				case "VerifySecondaryIdentity":
					// On the Ignore Raycast layer the stand never matches. Otherwise it matches
					// only when the first packed parameter is the IGCook type.
					if (_colliderGO.layer == LayerMask.NameToLayer("Ignore Raycast"))
					{
						e.MethOut(false);
						break;
					}
					var pack = (Pack) e.Data;
					e.MethOut((Type) ((object[]) pack.Parameters)[0] == typeof(IGCook));
					break;

				case "OnDestroyCook": //From cook - когда кук сгорел, нам он тоже уже ни к чему ;)
					_cook.RemoveEventListener(OnEventHandler);
					break;

				case "OnDestroy":
					_isOnDestroyState = true;
					break;
			}
		}

		/// <summary>
		/// Removes the order at pos and keeps the occupied slots contiguous. Papers are not moved:
		/// only the paper in the last occupied slot is cleared, and the orders after pos shift down
		/// one slot. For example, with slots 0 to 3 full and pos 1, slot 3 is cleared, slot 1 takes
		/// slot 2's order, slot 2 takes slot 3's, and the stand turns to slot 2.
		/// </summary>
		private void RemovePaperAt(int pos)
		{
			int temp = pos;
			// Searches downward for the last occupied slot above pos; if there is none, pos itself
			// is cleared.
			for (var i = _paperContainers.Count - 1; i > pos; --i)
			{
				if (!_paperContainers[i].Empty)
				{
					temp = i;
					break;
				}
			}
			Utils.ClearContainer(_paperContainers[temp].Container);
			_paperContainers[temp].Empty = true;
			// Unsubscribing uses the order still at pos, so it must happen before the shift below
			// overwrites it.
			if (_paperContainers[pos].Order.Value.Mark != null)
				_paperContainers[pos].Order.Value.Mark.RemoveEventListener(OnEventHandler);

			for (var i = pos; i < temp; ++i)
			{
				_paperContainers[i].Order = _paperContainers[i + 1].Order;
				// The stand turns only if at least one order moved; the emptied slot keeps its old
				// Order value.
				if (i == temp - 1)
					RotateToPos(i);
			}
			_atLeastOneEmpty = true;
		}

		private void RotateToPos(int pos)
		{
			// iTween turns the rotator's y angle to origin + pos * step over one second, while the
			// turn sound plays.
			iTween.RotateTo(_rotator.gameObject, iTween.Hash("y", _originRotY + pos * _deltaRot, "time", 1f));
			Main.SoundManager.PlaySound(RoomSoundsCollection.BarTwisterRotate);
		}

		public override void OnMouseButtonDown()
		{
		}

		public override void OnMouseButtonClick()
		{
			// While a tutorial runs (index not -1), a click passes only at step 5 with a garcon
			// holding no marks, or at any step after 12. Here && binds before ||.
			if (ProfileManager.Instance.CurrentProfile.TutorialCurrentIndex != -1)
				if (!(TutorialManager.Instance.GetRealIndex == 5 && Garcon.GetNrMarks() == 0 || TutorialManager.Instance.GetRealIndex > 12))
					return;
			_garcon.AddTarget(this);
		}

		public override void OnMouseOverObject()
		{
			DecideColorHighlight();
		}

		public override void OnMouseEnterObject()
		{
			DecideColorHighlight();
		}

		public override void OnMouseExitObject()
		{
		}

		public override void Init_AButton3D()
		{
			// Caches the first child collider's object; its layer is what the Cook cases and
			// VerifySecondaryIdentity check.
			_colliderGO = GetComponentInChildren<Collider>().gameObject;
			AddEventListener(OnEventHandler);
			SetListenerForSecHightlightingCall();
		}

		private void DecideColorHighlight()
		{
			// Shows the ready color only when a slot is free and the garcon's state, cast to
			// _AGarconState, reports FitBarTwisterNeeds.
			if (_atLeastOneEmpty && ((_AGarconState) _garcon.CurrentState).FitBarTwisterNeeds())
				HighlightColor = Settings.ColorReadyToIteractWithGarcon;
			else
				HighlightColor = Settings.ColorNotReadyToIteractWithGarcon;
		}
	}
}
