/*
 * Waits three seconds, then asks for two points through "Hint:GetPoints" and spawns a hint graphic
 * that moves back and forth between them until Reset clears it. Reset restarts the wait, and Stop
 * pushes the timer below zero so Update does nothing until the next Reset.
 */
using System;
using eSavca.Observer;
using eSavca.Observer.Unity;
using Tavern.Common.Unity.Utils;
using UnityEngine;

namespace MiniGames.Paddock.Components
{
	internal class Hint : EMonoObject
	{
		#region Constants
		private const float _timeHint = 3F;
		#endregion 
		#region SerializeProperties
		[SerializeField]
		private GameObject _hintGraphic;
		#endregion
		#region Properties
		private float _count = 0F;

		private GameObject _hintGo;
		#endregion
		#region Initialization
		private void Start() {
			_count = _timeHint;
		}
	
		private void Update() {
			if(_count <= 0.0f)
				return;

			_count -= Time.deltaTime;

			if(_count <= 0.0f){
				DispatchEvent(new ERespond( delegate(System.Object pack) {
					object[] param = ((Pack)pack).Parameters;
					ShowHint((Vector3)param[0], (Vector3)param[1])   ;
				}, "Hint:GetPoints"));
			}
		}
		#endregion
		#region Implement and Override methods
		internal void Reset() {
			_count = _timeHint;
			if(_hintGo != null) {
				iTween.Stop(_hintGo);
				// The hint is parented to this transform, so clearing the container removes it.
				Utils.ClearContainer(this.transform);
				_hintGo = null;
			}
		}

		internal void Stop() {
			// Any value at or below zero halts the countdown.
			_count = -1.0f;
		}

		private void ShowHint(Vector3 from, Vector3 to) {
			_hintGo = UnityEngine.Object.Instantiate(_hintGraphic) as GameObject;
			_hintGo.transform.parent = this.transform;
			_hintGo.transform.position = from;

			iTween.MoveTo(_hintGo, iTween.Hash("position", to, "time", 0.35F, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.pingPong));
		}

		protected override void OnEventHandler(System.Object sender, ERespond e) {
		}
		#endregion
	}
}
