/*
 * A dish on the bar that the waiter (GarconBehaviour) targets when it is clicked. Initialize
 * parents the food and the hidden leftovers under the dish, records its child collider, and
 * subscribes to its own events; the four-argument overload also subscribes to the customer's mark.
 * The dish answers "VerifySecondaryIdentity" queries by matching a customer or rogue-boss ID, or
 * by reporting garbage. On hover it dispatches HighlightSecondaryObjects for whichever partner
 * fits its state. Destroying the mark dispatches "DishGone" with the bar cell and then destroys
 * the dish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using eSavca.Observer;
using eSavca.Observer.Unity;
using TavernGame.SystemManagers.Tutorial;
using Tavern.Common.EventSystem.Streams;
using Tavern.Common.Unity.Utils;
using Tavern.Core.Bots.Garcon;
using Tavern.Core.Bots.Garcon.GarconStates;
using Tavern.Core.Bots.Peoples.Customers;
using Tavern.Core.HighlightingSystem.View3D;
using Tavern.Core.Profiler;
using UnityEngine;
using Settings = Tavern.Core.Settings;
using Utils = Tavern.Common.Unity.Utils.Utils;

namespace TavernGame.Scenes.Room.AdditionalElements
{
	internal class Dish : _AButton3DRoom, IGarconIterable, IG3DObjects, IGDishIterator
	{
		public Vector3 GarconMarkPosition
		{
			get
			{
				return new Vector3(0, 0.4f, -0.4f);
			}
		}

		public List<Type> SecondaryIterations
		{
			get
			{
				return _listOfSecondIterations;
			}
		}
		
		/// <summary>
		/// Filled in the constructor with three types. OnMouseOverObject checks this list before
		/// each highlight dispatch.
		/// </summary>
		private readonly List<Type> _listOfSecondIterations;
		
		[HideInInspector]
		public int CellPositionOnTheBar;

		private GarconBehaviour _garcon;
		private GameObject _food;
		private GameObject _leftovers;
		private bool _garbageOnTheDish;
		/// <summary>
		/// Only the four-argument Initialize sets this. Members that read .Value need it to hold an
		/// order, because reading Value of a null Nullable throws InvalidOperationException.
		/// </summary>
		private CustomerOrder? _customerOrder;
		private GameObject _colliderDish;
		private bool _poisoned;

		public Dish()
		{
			_listOfSecondIterations = new List<Type>();
			_listOfSecondIterations.Add(typeof(IGCustomerIterator));
			_listOfSecondIterations.Add(typeof(IGGarbageCollectorIterator));
			_listOfSecondIterations.Add(typeof(IGRogueBossIterator));
		}
		
		public CustomerOrder? CustomerOrder()
		{
			return _customerOrder;
		}

		public GameObject GetGameObject()
		{
			return gameObject;
		}

		public GameObject GetGameObjectNoCover()
		{
			var _allMarkers = gameObject.GetComponentsInChildren<BundleMarker3D>();

			// Only the first DishCover marker is destroyed. Unity defers Destroy to the end of the
			// frame, so the returned object still contains the cover during this frame.
			foreach (var _mark in _allMarkers.Where(item => item.MarkerType == BundleMarker3D.MarkerTypes.DishCover))
			{
				Destroy(_mark.gameObject);
				break;
			}
			
			return gameObject;
		}

		private void ChangeDishColor()
		{
			var _allMarkers = gameObject.GetComponentsInChildren<BundleMarker3D>();

			// Only the first DishCover marker is used, and only its first child is switched on, if
			// it has one.
			foreach (var _mark in _allMarkers.Where(item => item.MarkerType == BundleMarker3D.MarkerTypes.DishCover))
			{
				if (_mark.transform.childCount > 0)
				{
					_mark.transform.GetChild(0).gameObject.SetActive(true);
				}
				break;
			}
		}

		public void DishGone()
		{
			// The bar cell index travels with the event, so listeners can tell which cell is
			// freed.
			DispatchEvent(new ERespond("DishGone", CellPositionOnTheBar));
			ActivateHighLight(false);
		}

		public void ActivateHighLight(bool val)
		{
			// The collider's GameObject comes from Initialize. If none was found, an exception is
			// logged rather than thrown.
			if (_colliderDish != null)
			{
				_colliderDish.SetActive(@val);
			} else {
				Debug.LogException(new Exception("Не обнаружен коллайдер в детях Dish компонента..."));
			}
		}

		public GameObject GetFoodInside()
		{
			return _food;
		}

		public void ShowLeftOvers(bool val)
		{
			// Food and leftovers are shown exclusively. TurnFoodIntoGarbage sets only the flag and
			// leaves the visuals unchanged.
			_food.SetActive(!val);
			_leftovers.SetActive(val);
			_garbageOnTheDish = val;
		}

		public bool IsGarbageOnTheDish()
		{
			return _garbageOnTheDish;
		}

		public void TurnFoodIntoGarbage()
		{
			_garbageOnTheDish = true;
		}

		public void UnsubscribeFromCustomerMark()
		{
			// Needs _customerOrder to hold a value.
			if (_customerOrder.Value.Mark != null)
			{
				_customerOrder.Value.Mark.RemoveEventListener(OnEventHandler);
			}
		}

		public void UpdateHighlightMaterial()
		{
			ReinitMaterials();
		}

		public void AddEmulEventListener(ChangedEventHandler eventHandler)
		{
			AddEventListener(eventHandler);
		}

		public void DispatchEventLeaveTable()
		{
			DispatchEvent(new ERespond("DishOutTable", null));
		}

		public void ReplaceFoodWith(GameObject food)
		{
			Destroy(_food);
			food.transform.parent = transform;
			// The chained assignment sets both the local position and the local rotation to zero.
			food.transform.localPosition = food.transform.localEulerAngles = Vector3.zero;
			_food = food;
			// Called again after the child set changes, as UpdateHighlightMaterial does.
			ReinitMaterials();
		}

		public void PoisonTheFood(GameObject poisonFXprefab)
		{
			_poisoned = true;
			var _poisonFX = GameObject.Instantiate(poisonFXprefab);
			_poisonFX.transform.parent = transform;
			_poisonFX.transform.localPosition = new Vector3(0f, 0.2f,0);
		}

		public bool PoisonedFood()
		{
			return _poisoned;
		}

		public void Initialize(GameObject food, GameObject leftovers, GarconBehaviour garconBehaviour, CustomerOrder? order)
		{
			_customerOrder = order;
			// The mark subscription is made before the three-argument overload adds this object's
			// own listener.
			if (_customerOrder.Value.Mark != null)
			{
				_customerOrder.Value.Mark.AddEventListener(OnEventHandler);
			}
			Initialize(food,leftovers,garconBehaviour);

			// At tutorial index 7, the next tutorial step is scheduled through a
			// Utils.FramedMethod coroutine, with this dish as its target.
			if (TutorialManager.Instance.GetRealIndex == 7)
			{
				StartCoroutine(Utils.FramedMethod(() => {
					TutorialManager.Instance.ShowNext(gameObject, this);
				}));
			}
		}

		public void Initialize(GameObject food, GameObject leftovers, GarconBehaviour garconBehaviour)
		{
			food.transform.parent = transform;
			food.transform.localPosition = food.transform.localEulerAngles = Vector3.zero;
			_food = food;

			leftovers.transform.parent = transform;
			leftovers.transform.localPosition = Vector3.zero;
			// Gives the leftovers a random yaw between 0 and 360 degrees.
			leftovers.transform.localEulerAngles = new Vector3(0, UnityEngine.Random.Range(0f, 360f), 0);
			leftovers.SetActive(false);
			_leftovers =  leftovers;

			_garcon = garconBehaviour;

			// GetComponentInChildren also searches this object itself. If nothing is found,
			// _colliderDish stays null.
			var _realCollider = GetComponentInChildren<Collider>();
			if (_realCollider != null)
			{
				_colliderDish = _realCollider.gameObject;	
			}

			Init_AButton3D();
		}

		protected override void OnEventHandler(object sender, ERespond e)
		{
			switch (e.Type)
			{
				// DishGone runs first, so its event and collider deactivation happen before the
				// object is destroyed.
				case "CustomerMarkOnDestroy":
					DishGone();
				Destroy(gameObject);
				break;

				// The reply goes through the MethOut callback. params[0] is the queried type and
				// params[1] selects the check. params[2] is read only in the customer and
				// rogue-boss cases, so a two-element array is enough for the garbage check. If
				// params[1] matches none of the three types, no reply is sent.
				case "VerifySecondaryIdentity":
					var _pack = (Pack) e.Data;

				var _params = (object[])_pack.Parameters;
				if ((Type)_params[0] == typeof(IGDishIterator))
				{
					var _type = _params[1];
					if (_type == typeof(IGCustomerIterator)) {
						((Action<object>)e.MethOut)(CustomerOrder().Value.CustomerID == (int)_params[2]);
					}

					if (_type == typeof(IGRogueBossIterator)) {
						((Action<object>)e.MethOut)(CustomerOrder().Value.CustomerID == (int)_params[2]);
					}

					if (_type == typeof(IGGarbageCollectorIterator)) {
						((Action<object>)e.MethOut)(_garbageOnTheDish);
					}
				}
				else
				{
					((Action<object>)e.MethOut)(false);
				}

				break;
			}
		}

		public override void OnMouseButtonDown()
		{
		}

		public override void OnMouseButtonClick()
		{
			// The dish is queued as a waiter target before the click event goes out.
			_garcon.AddTarget(this);	

			DispatchEvent(new ERespond("OnMouseButtonClick", null));
		}

		public override void OnMouseOverObject()
		{
			DecideColorHighlight();

			// There are three branches. Garbage highlights the garbage collector. A CustomerID
			// above 0 highlights that customer; for example, ID 4 sends {IGCustomerIterator,
			// IGDishIterator, 4}. An ID of 0 or less highlights the rogue boss with ID 0.
			if (_garbageOnTheDish)
			{
				if (!SecondaryIterations.Contains(typeof(IGGarbageCollectorIterator)))
				{
					return; 
				}

				var _pack = new Pack
				{
					Parameters = new object[]{
						typeof(IGGarbageCollectorIterator)
					}
				};

				GameStream.DispatchEvent(GameStreamEvent.HighlightSecondaryObjects, _pack);
			}
			else
			{
				if (CustomerOrder().Value.CustomerID > 0)
				{
					if (!SecondaryIterations.Contains(typeof(IGCustomerIterator)))
					{
						return; 
					}

					var _pack = new Pack
					{
						Parameters = new object[]{
							typeof(IGCustomerIterator),
							typeof(IGDishIterator),
							CustomerOrder().Value.CustomerID
						}
					};

					GameStream.DispatchEvent(GameStreamEvent.HighlightSecondaryObjects, _pack);
				}
				else
				{
					if (!SecondaryIterations.Contains(typeof(IGRogueBossIterator)))
					{
						return; 
					}

					var _pack = new Pack
					{
						Parameters = new object[]{
							typeof(IGRogueBossIterator),
							typeof(IGDishIterator),
							0
						}
					};

					GameStream.DispatchEvent(GameStreamEvent.HighlightSecondaryObjects, _pack);
				}
			}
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
			AddEventListener(OnEventHandler);
			SetListenerForSecHightlightingCall();
		}
	
		private void DecideColorHighlight()
		{
			// The cast throws InvalidCastException if the waiter's current state is not an
			// _AGarconState.
			if (((_AGarconState)_garcon.CurrentState).FitDishNeeds())
			{
				HighlightColor = Settings.ColorReadyToIteractWithGarcon;
			}
			else
			{
				HighlightColor = Settings.ColorNotReadyToIteractWithGarcon;
			}
		}
	}
}
