/*
 * Holds prepared dishes on the bar counter. Initialize collects the BundleMarker3D children and
 * turns every BarDishContainer marker into a free slot. After that, the cook, the placed dishes
 * and other callers reach the bar through OnEventHandler. When the cook reports a prepared order,
 * a dish is built from the registered dish and food prefabs and parked in the lowest free slot.
 * The dish later returns that slot's index with DishGone to free it. Initialize and the prefab
 * registration must run before the first CookFoodPrepared event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using eSavca.Observer;
using eSavca.Observer.Unity;
using Tavern.Collections;
using Tavern.Common.Unity.Utils;
using Tavern.Core.Bots.Garcon;
using Tavern.Core.Bots.Peoples.Cook;
using Tavern.Core.Bots.Peoples.Customers;
using UnityEngine;
using Object = UnityEngine.Object;
using Utils = Tavern.Common.Unity.Utils.Utils;

namespace TavernGame.Scenes.Room.AdditionalElements
{
	internal class Bar : EMonoObject
	{
		public GarconBehaviour Garcon;
		private CookBehaviour _cook;
		
		public CookBehaviour Cook
		{
			private get { return _cook; }
			// Assigning a cook also subscribes the bar to the cook's events, which is how
			// CookFoodPrepared reaches OnEventHandler.
			set
			{
				_cook = value;
				_cook.AddEventListener(OnEventHandler);
			}
		}

		private BundleMarker3D[] _markers3d;
		private GameObject _dishPrefab;
		private Dictionary<int, GameObject> _foodPrefabs;
		private List<DishContainer> _dishContainers;

		/// <summary>
		/// One counter slot: the marker transform a dish is parented to, and whether that slot is
		/// free.
		/// </summary>
		private class DishContainer
		{
			public Transform Container;
			public bool Empty;
			public DishContainer(bool empty, Transform container)
			{
				Empty = empty;
				Container = container;
			}
		}

		public void Initialize(Transform parentTransform, Vector3 newPosition)
		{
			transform.parent = parentTransform;
			transform.position = newPosition;
			_markers3d = GetComponentsInChildren<BundleMarker3D>();

			_dishContainers = new List<DishContainer>();
			foreach (BundleMarker3D marker in _markers3d.Where(marker => marker.MarkerType == BundleMarker3D.MarkerTypes.BarDishContainer))
				_dishContainers.Add(new DishContainer(true, marker.transform));

			// Food prefabs are keyed by type; AddFoodPrefab uses Dictionary.Add, so registering
			// the same type twice throws.
			_foodPrefabs = new Dictionary<int, GameObject>(3);
		}

		public void AddElement(Transform gameElement, BundleMarker3D.MarkerTypes markerType, bool setEventListner = false)
		{
			// Only the first marker of the given type is used; if none exists, the element is left
			// where it is.
			foreach (BundleMarker3D marker in _markers3d.Where(marker => marker.MarkerType == markerType))
			{
				gameElement.parent = marker.transform;
				gameElement.localPosition = Vector3.zero;
				gameElement.localEulerAngles = Vector3.zero;
				if (setEventListner)
					gameElement.GetComponent<EMonoObject>().AddEventListener(OnEventHandler);
				break;
			}
		}

		public void AddDishPrefab(GameObject dish)
		{
			_dishPrefab = dish;
		}

		public void AddFoodPrefab(GameObject food, int type)
		{
			_foodPrefabs.Add(type, food);
		}

		public Vector3 GetGlobalPosOfMarker(BundleMarker3D.MarkerTypes markerType)
		{
			Vector3 res = Vector3.zero;
			// Returns the world position of the first matching marker, or Vector3.zero when there
			// is none.
			foreach (BundleMarker3D marker in _markers3d.Where(marker => marker.MarkerType == markerType))
			{
				res = marker.transform.position;
				break;
			}
			return res;
		}

		protected override void OnEventHandler(object sender, ERespond e)
		{
			switch (e.Type)
			{
				case "CookFoodPrepared": //From cook
					var order = (CustomerOrder?)e.Data;
					GameObject dish = Instantiate(_dishPrefab);
					Dish dishObject = dish.AddComponent<Dish>();
					// The food model comes from the order's FoodType and a second model from the
					// prefab under key 3, so both keys must be registered or the lookup throws.
					dishObject.Initialize(Instantiate(_foodPrefabs[order.Value.FoodType]), Instantiate(_foodPrefabs[3]),  Garcon, order);
					Main.SoundManager.PlaySound(RoomSoundsCollection.FoodIsReady);
					// Slots are scanned in list order, so the dish takes the lowest free index;
					// the return skips the log below.
					foreach (DishContainer container in _dishContainers.Where(item => item.Empty))
					{
						container.Empty = false;
						dish.transform.parent = container.Container;
						// World rotation and local position are both reset to zero.
						dish.transform.eulerAngles = dish.transform.localPosition = Vector3.zero;
						dishObject.AddEventListener(OnEventHandler);
						// The slot index is stored on the dish so that its later DishGone event
						// can name the slot to free.
						dishObject.CellPositionOnTheBar = _dishContainers.IndexOf(container);
						return;
					}
					// Reached only when every slot is taken; the dish built above is then placed
					// in no slot.
					Debug.LogException(new Exception("На барной стойке нету больше места для очередного блюда !!!"));
					break;

				case "GiveMeDishWithNoCover": //From dish
					// Clones the dish prefab, destroys its first DishCover marker object, and
					// hands the clone back through MethOut.
					var clone = Instantiate(_dishPrefab);
					var children = clone.GetComponentsInChildren<BundleMarker3D>();
					foreach (var kid in children.Where(item => item.MarkerType == BundleMarker3D.MarkerTypes.DishCover))
					{
						Destroy(kid.gameObject);
						break;
					}
					e.MethOut(clone);
					break;

				case "DishGone": //From dish
					// e.Data is the index the dish received in CellPositionOnTheBar.
					_dishContainers[(int)e.Data].Empty = true;
					break;

				case "DishForDebauchee": //From debauchee
					// Takes the Dish under the first child of each occupied slot and keeps only
					// those whose food is not yet poisoned.
					var dishContainersWithExistingFood = _dishContainers.Where(container => container.Empty == false).Select(container => container.Container.GetChild(0).GetComponent<Dish>()).Where(dishItem => !dishItem.PoisonedFood()).ToList();
					if (dishContainersWithExistingFood.Count == 0)
					{
						//Даем невменяемому господину любую еду, что бы он ходил на свет божий, если она, бедняжка, есть. Если нет - мы будем его таким вечно видеть :(
						e.MethOut(null);
						return;
					}
					// Random.Range with int bounds excludes the upper bound, so with 3 candidates
					// the pick is 0, 1 or 2.
					var dishNotPoisoned = dishContainersWithExistingFood[UnityEngine.Random.Range(0, dishContainersWithExistingFood.Count)];
					dishNotPoisoned.PoisonTheFood((GameObject) e.Data);
					e.MethOut(dishNotPoisoned.transform);
					break;
			}
		}
	}
}
