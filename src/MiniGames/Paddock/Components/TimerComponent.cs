/*
 * Runs the game countdown: a bar shrinks linearly from 2.75 to 0 over GameLifeTime seconds while
 * the text shows the whole seconds left. A tick sound plays during the countdown, and "Time'sUp"
 * is dispatched when it ends.
 */
using System;
using System.Globalization;
using eSavca.Observer;
using eSavca.Observer.Unity;
using Tavern.Collections;
using Tavern.Common.Links;
using Tavern.Core.Resources;
using UnityEngine;

namespace MiniGames.Paddock.Components {
	internal class TimerComponent : EMonoObject {
		#region Constants
		#endregion
		#region SerializeProperties
		[SerializeField]
		private TextMesh
			_counter;

		[SerializeField]
		private Transform
			_barScaller;
		#endregion
		#region Properties
		public int GameLifeTime = 60;
		private float _maxScale = 2.75f;
		private GameObject _soundTick = null;
		#endregion
		#region Initialization
		private void Awake() {
			// Awake replaces the field default of 60 with GlobalParameters entry 1, before Start
			// builds the tween from it.
			GameLifeTime = (int) GlobalParameters.Instance.Parameters[1];

			this._counter.GetComponent<Renderer>().sortingLayerName = "Default";
			this._counter.GetComponent<Renderer>().sortingOrder = 2;
			this._counter.text = string.Empty;
			this._barScaller.localScale = new Vector3(1, this._maxScale, 1);
		}

		private void Start() {
			// Converts bar scale to seconds: with 60 s, aux is about 21.8, so a scale of 1.375
			// shows 30.
			float aux = GameLifeTime / _maxScale;
			Vector3 scale = this._barScaller.localScale;

			_soundTick = Links.Instance.Main.PlaySpecialMgSound(MiniGamesSoundCollection.TimerCountdown);
			iTween.ValueTo(this._barScaller.gameObject, iTween.Hash(
				"from", this._maxScale, "to", 0, "time", GameLifeTime, "easetype", iTween.EaseType.linear, "onupdate", (Action<object>)delegate(System.Object xxx) {
				float left = (float)xxx;
				int l = Mathf.FloorToInt(left * aux);
				this._counter.text = l.ToString(CultureInfo.InvariantCulture);
				scale.y = (float)xxx;
				this._barScaller.localScale = scale;
			}, "oncomplete", (Action<object>)delegate(System.Object xxx) {
				// The tick sound is destroyed when time runs out, and OnDestroy handles it if the
				// component is removed first.
				if (_soundTick != null) {
					Destroy(_soundTick);
				}
				this.DispatchEvent(new ERespond("Time'sUp", null));
			}));
		}

		internal void Pause()
		{
			iTween.Pause(_barScaller.gameObject);

			AudioSource source = _soundTick.GetComponent<AudioSource>();
			source.Pause();
		}

		#endregion
		// методы
		// --------------------------------------------------------------
		#region Implement and Override Methods
		protected override void OnEventHandler(System.Object sender, ERespond e) {
		}
		#endregion

		private void OnDestroy() {
			if (_soundTick != null) {
				Destroy(_soundTick);
			}
		}
	}
}
