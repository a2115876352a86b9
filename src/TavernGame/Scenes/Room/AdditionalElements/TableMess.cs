/*
 * Represents a mess spawned on a table that the garcon can target. Table adds it, sets Garcon and
 * calls Init_AButton3D. Clicking queues it on the garcon, and hovering colors it by whether the
 * garcon's current state HasMessKiller. Hovering also asks the game stream to highlight broom
 * objects. MessCleaned notifies listeners with TableCleaned before destroying its game object.
 */
using System;
using System.Collections.Generic;
using eSavca.Observer;
using UnityEngine;
using Tavern.Core;
using Tavern.Common.EventSystem;
using Tavern.Common.EventSystem.Streams;
using Tavern.Core.Bots.Garcon;
using Tavern.Core.HighlightingSystem;
using Tavern.Core.HighlightingSystem.View3D;

namespace TavernGame.Scenes.Room.AdditionalElements {

	internal class TableMess
		: _AButton3DRoom, IGarconIterable, IG3DObjects, IGTableMessIterator {

		private readonly List<Type> _listOfSecondIterations;

		public TableMess() {

			_listOfSecondIterations = new List<Type> {
				typeof(IGBroomIterator)
			};
		}

		public List<Type> SecondaryIterations { get { return _listOfSecondIterations; } }

		/// <summary>
		/// Must be set before any mouse callback, since all of them read it.
		/// </summary>
		public GarconBehaviour Garcon { private get; set; }

		public Vector3 GarconMarkPosition {
			get { return new Vector3(0.2f, 0.3f, 0.2f); }
		}


		public void MessCleaned() {

			// Dispatched first so the Table can drop its listener and reset the chairs before the
			// object is destroyed.
			DispatchEvent(new ERespond("TableCleaned", null));

			if (gameObject != null)
				Destroy(gameObject);
		}


		protected override void OnEventHandler(object sender, ERespond e) {

			switch (e.Type) {

				case ("VerifySecondaryIdentity"):
					Pack pack = (Pack)e.Data;
					// True only when the queried type is IGTableMessIterator.
					e.MethOut((((object[])pack.Parameters)[0] == typeof(IGTableMessIterator)));
					break;
			}
		}


		public override void OnMouseButtonDown() { }

		public override void OnMouseButtonClick() {
			Garcon.AddTarget(this);
		}

		public override void OnMouseOverObject() {

			DecideColorHighlight();

			if (!SecondaryIterations.Contains(typeof(IGBroomIterator)))
				return;

			GameStream.DispatchEvent(GameStreamEvent.HighlightSecondaryObjects, new Pack() { Parameters = new object[] { typeof(IGBroomIterator) } });
		}

		public override void OnMouseEnterObject() { DecideColorHighlight(); }

		public override void OnMouseExitObject() { }


		public override void Init_AButton3D() {
			AddEventListener(OnEventHandler);
			SetListenerForSecHightlightingCall();
		}


		private void DecideColorHighlight() {

			HighlightColor = Garcon.CurrentState.HasMessKiller() ? Settings.ColorReadyToIteractWithGarcon : Settings.ColorNotReadyToIteractWithGarcon;
		}
	}
}
