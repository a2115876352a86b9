/*
 * Drives a shader bar by tweening the third component of the material's "_Rect" vector. The target
 * value is currentValue/maxValue mapped linearly onto the range from _fromMaxToMin.y to
 * _fromMaxToMin.x. The tween starts from the last value set.
 */
using Tavern.Collections;
using UnityEngine;

namespace TavernGame.Scenes.Room.AdditionalElements.Castle
{
	internal class ProgressBar : MonoBehaviour
	{
		[SerializeField]
		private GameObject _barScaller;
		[SerializeField]
		private Vector2 _fromMaxToMin;

		private float _remCurrentValue;
		
		void Awake()
		{
			// Starts the bar at 0, which matches the initial _remCurrentValue, so the first tween
			// begins from what is shown.
			_barScaller.GetComponent<Renderer>().material.SetVector("_Rect", new Vector4(0, 0, 0, 1));
		}

		public void UpdateProgress(int currentValue, int maxValue)
		{
			var _diff = _fromMaxToMin.x - _fromMaxToMin.y;
			// Float arithmetic, because _diff is a float. With _fromMaxToMin = (1, 0), current 40
			// and max 100, the result is 0.4 and the new value is 0.4. A maxValue of 0 gives
			// infinity or NaN.
			var _koeff = (currentValue * _diff) / maxValue;
			var _newValue = _fromMaxToMin.y + _koeff;

			Main.SoundManager.PlaySound(RoomSoundsCollection.CastleBarFill);

			iTween.ValueTo(
				gameObject,
				iTween.Hash(
					"from",
					_remCurrentValue,
					"to",
					_newValue,
					"time",
					1.0f,
					"easetype",
					iTween.EaseType.linear,
					"onupdate",
					new System.Action<object>(
						(xxx) =>
						{
							_barScaller.GetComponent<Renderer>().material.SetVector("_Rect", new Vector4(0, 0, (float)xxx, 1));
						}
					)
				)
			);

			// Stored at once, so a call made during a running tween starts from this target rather
			// than from the on-screen value.
			_remCurrentValue = _newValue;
		}
	}
}
