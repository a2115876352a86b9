/*
 * A bin the waiter targets to dump leftovers, with a pet that burns them. Start creates a child
 * container, takes the first GarbagePet marker's PetBehaviour, listens to it, and initializes it.
 * AddGarbage parents a piece into the container with a random tilt, records it, and asks the pet
 * to burn it. "Pet:ClearGarbage" empties the container. Clicks pass a tutorial gate, and hover
 * dispatches HighlightSecondaryObjects for dishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using eSavca.Observer;
using TavernGame.SystemManagers.Tutorial;
using Tavern.Common.EventSystem.Streams;
using Tavern.Common.Unity.Utils;
using Tavern.Core.Bots.Garcon;
using Tavern.Core.Bots.Garcon.GarconStates;
using Tavern.Core.Bots.Pet;
using Tavern.Core.HighlightingSystem.View3D;
using Tavern.Core.Profiler;
using UnityEngine;
using Settings = Tavern.Core.Settings;

namespace TavernGame.Scenes.Room.AdditionalElements
{
	internal class GarbageCollector : _AButton3DRoom, IGarconIterable, IG3DObjects, IGGarbageCollectorIterator
	{
		public List<Type> SecondaryIterations
		{
			get
			{
				return _listOfSecondIterations;
			}
		}

		/// <summary>
		/// Assigned from outside and read by clicks and hover, so it must be set before either
		/// happens.
		/// </summary>
		public GarconBehaviour Garcon { private get; set; }

		public Vector3 GarconMarkPosition
		{
			get
			{
				return new Vector3(0, 0.6f, -0.7f);
			}
		}

		private readonly List<Type> _listOfSecondIterations;

		private GameObject _garbageDepo;
		private List<GameObject> _garbageList;
		private PetBehaviour _pet;

		public GarbageCollector()
		{
			_listOfSecondIterations = new List<Type>();
			_listOfSecondIterations.Add(typeof(IGDishIterator));
		}

		/// <summary>
		/// Needs Start to have run, and needs a GarbagePet marker to exist so that _pet is set.
		/// </summary>
		public void AddGarbage(GameObject garbage)
		{
			garbage.transform.parent = _garbageDepo.transform;
			garbage.transform.localPosition = Vector3.zero;
			// Tilts each axis by a random angle between 0 and 90 degrees.
			garbage.transform.localEulerAngles = new Vector3(UnityEngine.Random.Range(0f, 90f), UnityEngine.Random.Range(0f, 90f), UnityEngine.Random.Range(0f, 90f));
			_garbageList.Add(garbage);
			_pet.BurnGarbage();
		}

		void Start()
		{
			_garbageDepo = new GameObject("_garbageContainer");
			_garbageDepo.transform.parent = transform;
			_garbageDepo.transform.localPosition = new Vector3(0, 0.5f, 0);
			_garbageDepo.transform.localEulerAngles = Vector3.zero;
			_garbageList = new List<GameObject>();

			var _allMarkers = GetComponentsInChildren<BundleMarker3D>();

			// Only the first matching marker is used, because of the break.
			foreach (var _marker in _allMarkers.Where(marker => marker.MarkerType == BundleMarker3D.MarkerTypes.GarbagePet))
			{
				_pet = _marker.GetComponent<PetBehaviour>();

				_pet.AddEventListener(OnEventHandler);
				_pet.Initialize();
				break;
			}

			Init_AButton3D();
		}

		protected override void OnEventHandler(object sender, ERespond e)
		{
			switch (e.Type)
			{
				case "VerifySecondaryIdentity":
					var _pack = (Pack) e.Data;

					((Action<object>)e.MethOut)((Type)((object[])_pack.Parameters)[0] == typeof(IGGarbageCollectorIterator));

				break;

				case "Pet:ClearGarbage":
					Utils.ClearContainer(_garbageDepo.transform);
				break;

				case "OnDestroy":
					// This handler listens both to this object and to the pet, and here it
					// unsubscribes from the pet.
					_pet.RemoveEventListener(OnEventHandler);
				break;
			}
		}

		public override void OnMouseButtonDown()
		{
		}

		public override void OnMouseButtonClick()
		{
			// Blocks the click outside carnival levels while the tutorial is active and the real
			// index is 12 or below. The one exception is index 10 when the waiter has no marks.
			// Index 10 with 0 marks is allowed, index 11 is blocked, and index 13 or a carnival
			// level is allowed.
			if (ProfileManager.Instance.CurrentProfile.isCarnivalLevel == false
				&& ProfileManager.Instance.CurrentProfile.TutorialCurrentIndex != -1
				&& ((TutorialManager.Instance.GetRealIndex != 10 || Garcon.GetNrMarks() != 0) && TutorialManager.Instance.GetRealIndex <= 12))
				return;

			Garcon.AddTarget(this);

			DispatchEvent(new ERespond("OnMouseButtonClick", null));
		}

		public override void OnMouseOverObject()
		{
			DecideColorHighlight();

			if (!SecondaryIterations.Contains(typeof(IGDishIterator)))
			{
				return; 
			}

			// Carries no customer ID; dishes are matched only on their garbage state.
			var _pack = new Pack
			{
				Parameters = new object[]{
					typeof(IGDishIterator),
					typeof(IGGarbageCollectorIterator)
				}
			};

			GameStream.DispatchEvent(GameStreamEvent.HighlightSecondaryObjects, _pack);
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
			// Readiness depends on the waiter's current state, which must be an _AGarconState or
			// the cast throws.
			if (((_AGarconState)Garcon.CurrentState).FitGarbageCollectorNeeds())
			{
				HighlightColor = Settings.ColorReadyToIteractWithGarcon;
			}
			else
			{
				HighlightColor = Settings.ColorNotReadyToIteractWithGarcon;
			}
		}

		public int Gar { get; set; }
	}
}
