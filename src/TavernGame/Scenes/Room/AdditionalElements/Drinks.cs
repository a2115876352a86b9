/*
 * A drinks stand the waiter takes drinks from, gated by a RecoveryTimeView cooldown. Initialize
 * finds the drink and collider markers, listens to the waiter's events, spawns
 * "GameObjectComponents/RecoveryViewer" from Resources, and starts the first recovery. "TakeDrink"
 * replies with a copy of the drink object, or with null while recovering, and hides the stand by
 * scaling it to zero. "GaveDrink" tweens the stand back to full size and restarts recovery when
 * the tween completes.
 */
using System;
using System.Collections.Generic;
using eSavca.Observer;
using Tavern.Common.Unity.Utils;
using Tavern.Core.Bots.Garcon;
using Tavern.Core.Bots.Garcon.GarconStates;
using Tavern.Core.HighlightingSystem.View3D;
using TavernGame.Scenes.GuiElements;
using UnityEngine;
using Settings = Tavern.Core.Settings;

namespace TavernGame.Scenes.Room.AdditionalElements
{
	internal class Drinks : _AButton3DRoom, IGarconIterable, IG3DObjects, IGDrinksIterator
	{
		public Vector3 GarconMarkPosition
		{
			get
			{
				return new Vector3(0, 0.4f, -0.3f);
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
		/// Never filled here, so the stand lists no secondary partners.
		/// </summary>
		private readonly List<Type> _listOfSecondIterations = new List<Type>();
		
		private GarconBehaviour _garcon;
		private GameObject _drinksObject;
		private GameObject _collider;
		/// <summary>
		/// Set by Initialize and passed to every StartRecoveryProcess call.
		/// </summary>
		private int _recoveryTime = 0;
		private RecoveryTimeView _recoveryComponent;

		public bool Accessibility()
		{
			return !_recoveryComponent.Processing;
		}

		public Collider GetCollider()
		{
			return _collider.GetComponent<Collider>();
		}

		protected override void OnEventHandler(object sender, ERespond e)
		{
			switch (e.Type)
			{
				case "TakeDrink":
					if (!Accessibility())
					{
						((Action<object>)e.MethOut)(null);	
					}
					else
					{
						_recoveryComponent.PreStartProcess();
						var _obj = Instantiate(_drinksObject);
						// A zero scale hides the stand until "GaveDrink" scales it back.
						transform.localScale = Vector3.zero;
						((Action<object>)e.MethOut)(_obj);
					}
				break;

				case "GaveDrink":
					iTween.ScaleTo(gameObject, iTween.Hash(
						"scale",
						Vector3.one,
						"time",
						0.5f,
						"easetype",
						iTween.EaseType.easeOutBack,
						"oncomplete",
						new Action<object>((obj) =>
						{
							_recoveryComponent.StartRecoveryProcess(_recoveryTime);
						})
					));
				break;
			}
		}

		public void Initialize(GarconBehaviour garcon, int recoveryTime)
		{
			_recoveryTime = recoveryTime;
			var _allMarkers = GetComponentsInChildren<BundleMarker3D>();

			// Every marker is checked, so if a type appears more than once, the last one wins.
			foreach (var _mark in _allMarkers)
			{
				if (_mark.MarkerType == BundleMarker3D.MarkerTypes.Drinks_Object)
				{
					_drinksObject = _mark.gameObject;
				}

				if (_mark.MarkerType == BundleMarker3D.MarkerTypes.Drinks_Collider)
				{
					_collider = _mark.gameObject;
				}
			}

			_garcon = garcon;
			_garcon.AddEventListener(OnEventHandler);

			var _recoveryGO = (GameObject)Instantiate(Resources.Load("GameObjectComponents/RecoveryViewer"));
			_recoveryGO.transform.parent = transform;
			_recoveryGO.transform.localPosition = Vector3.zero;
			_recoveryComponent = _recoveryGO.GetComponent<RecoveryTimeView>();
			// The collider is handed to the recovery view before the first recovery starts.
			_recoveryComponent.ColliderObject = GetCollider();
			_recoveryComponent.StartRecoveryProcess(_recoveryTime);

			Init_AButton3D();
		}

		/// <summary>
		/// Left empty, so the stand does not listen to its own events; its handler runs only
		/// through the waiter subscription made in Initialize.
		/// </summary>
		public override void Init_AButton3D()
		{
		}

		public override void OnMouseButtonDown()
		{
		}

		public override void OnMouseExitObject()
		{
		}

		public override void OnMouseButtonClick()
		{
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
	
		private void DecideColorHighlight()
		{
			// Ready only while the stand is accessible and the waiter is in none of the four
			// listed states.
			if (Accessibility()
				&& _garcon.CurrentState != _garcon.StateIdleRightLeft
				&& _garcon.CurrentState != _garcon.StateWalkRightLeft
				&& _garcon.CurrentState != _garcon.StateIdleBroom
				&& _garcon.CurrentState != _garcon.StateWalkBroom)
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
