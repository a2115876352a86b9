/*
 * A field item that reports clicks with "Item:Click" and pulses its graphic while selected. When
 * collected it sends "Item:Die", spawns tinted particles, and then either shrinks or flies to a
 * point before destroying itself.
 */
using System;
using Tavern.Core.HighlightingSystem.View3D;
using UnityEngine;
using Random = UnityEngine.Random;

namespace MiniGames.Paddock.Components {
	internal class ItemFieldButton : _AButton3D {
		#region Properties
		public int Id;
		public int Pos;
		public int ColumnId;

		[SerializeField]
		private GameObject
			_graphic;

		[SerializeField]
		private GameObject
			_destroyPrefab;

		private bool _downScale;
		#endregion
		#region Implement and Override methods
		protected override void OnEventHandler(System.Object sender, eSavca.Observer.ERespond e) {
		}

		public override void OnMouseButtonDown() {
		}

		public override void OnMouseButtonClick() {
			this.DispatchEvent(new eSavca.Observer.ERespond("Item:Click", null));
		}

		public override void OnMouseOverObject() {
		}

		public override void OnMouseEnterObject() {
		}

		public override void OnMouseExitObject() {
		}

		public override void Init_AButton3D() {
			//здесь бы получить дитя с рендером, но пока он там один...
			Transform render = this._graphic.transform.GetChild(0);
			render.GetComponent<Renderer>().sortingLayerName = "Default";
			render.GetComponent<Renderer>().sortingOrder = 2;
		}
		#endregion
		#region ExternalCalls
		internal void Collected(Vector3 destinationPoint, bool flyToPoint = true) {
			// Item:Die goes out first and the collider is turned off, so the item leaves its
			// column and can't be clicked during its 0.25–0.5 s exit animation.
			this.DispatchEvent(new eSavca.Observer.ERespond("Item:Die", null));
			this.GetComponent<Collider>().enabled = false;

			GameObject particleGo = Instantiate(this._destroyPrefab) as GameObject;
			var pos = this.gameObject.transform.position;
			// The particles are placed at z = -1.
			pos.z = -1.0F;
			particleGo.transform.position = pos;
			//придание цвета
			ParticleSystem[] psArray = particleGo.GetComponentsInChildren<ParticleSystem>();
			foreach( var p in psArray ) {
				// Every child particle system takes the item's HighlightColor.
				p.startColor = this.HighlightColor;
			}
			//летит к мишени и исчезает

			//ChangePosition
			if( !flyToPoint ) {
				// Without a target the item shrinks to zero where it stands; with one it moves in
				// world space to the target. Both paths destroy the GameObject when the tween
				// completes.
				iTween.ScaleTo(this.gameObject, iTween.Hash("scale", Vector3.zero, "time", Random.Range(0.25F, 0.5F), "easetype", iTween.EaseType.easeInBack, "oncomplete", (Action<object>)delegate(System.Object xxx) {
					UnityEngine.Object.Destroy(this.gameObject);
				}));
			} else {
				iTween.MoveTo(this.gameObject, iTween.Hash("position", destinationPoint, "time", Random.Range(0.25F, 0.5F), "easetype", iTween.EaseType.easeInSine, "islocal", false, "oncomplete", (Action<object>)delegate(System.Object xxx) {
					UnityEngine.Object.Destroy(this.gameObject);
				}));
			}

		}

		internal void Selected()
		{
			// Each call flips between shrinking to 0.85 over 0.25 s and springing back to 1 over
			// 0.5 s. The oncomplete callback calls Selected again, so the graphic keeps pulsing.
			this._downScale = !this._downScale;

			float v = _downScale ? 0.85f : 1.0f;
			float t = _downScale ? 0.25f : 0.5f;
			iTween.EaseType e = _downScale ? iTween.EaseType.easeOutSine : iTween.EaseType.easeOutBack;
			iTween.ScaleTo(_graphic, iTween.Hash("scale", new Vector3(v,v,v), "time", t, "easetype", e, "oncomplete", (Action<object>)delegate(System.Object xxx) {
				Selected();
			}));
		}

		internal void Unselected()
		{
			// Clearing the flag means the next Selected call starts by shrinking.
			this._downScale = false;
			iTween.ScaleTo(_graphic, iTween.Hash("scale", Vector3.one, "time", 0.25f, "easetype", iTween.EaseType.easeOutBack));
		}

		#endregion
	}
}
