/*
 * Shows the remaining sleep time of one additional building. Initialize stores the profile key and
 * a completion callback and sets up both text meshes. Update then polls the profile's sleep-time
 * entry for that key and redraws minutes and seconds when it changes. When the entry reaches zero,
 * Update runs the callback and destroys the timer object.
 */
using System;
using Assets.Scripts.Common.Unity.Utils;
using Tavern.Core.Localizator;
using Tavern.Core.Profiler;
using UnityEngine;

namespace TavernGame.Scenes.GameMap
{
	internal class AdditionalBuildingSleepTimer : MonoBehaviour
	{
		[SerializeField]
		private TextMesh _timerMesh;

		[SerializeField]
		private TextMesh _descriptionMesh;

		private int _key;

		private int _remCurrentCount;

		private Action _action;

		public void Initialize(int key, Action onDone)
		{
			this._key = key;
			this._action = onDone;
			this._timerMesh.GetComponent<Renderer>().sortingLayerName = "MapElements";
			this._timerMesh.GetComponent<Renderer>().sortingOrder = 10;
			this._descriptionMesh.GetComponent<Renderer>().sortingLayerName = "MapElements";
			this._descriptionMesh.GetComponent<Renderer>().sortingOrder = 10;
			this._descriptionMesh.text = LocalizatorManager.Instance.GetString(130);
			this._descriptionMesh.GetComponent<TextBounds>().ResetAndRecalculate();
		}

		private void Update()
		{
			// The cached count starts at 0, so a stored value that is already 0 never counts as a
			// change and does not fire the callback.
			bool changed = this._remCurrentCount != ProfileManager.Instance.CurrentProfile.AdditionalBuildingsSleepTime[this._key];
			if (changed)
			{
				this._remCurrentCount = ProfileManager.Instance.CurrentProfile.AdditionalBuildingsSleepTime[this._key];
				TimeSpan timeSpan = TimeSpan.FromSeconds((double)this._remCurrentCount);
				// Seconds below 10 get a leading zero; for example, 125 seconds shows as 2:05.
				this._timerMesh.text = string.Concat(new object[]
				{
					timeSpan.Minutes,
					":",
					(timeSpan.Seconds >= 10) ? string.Empty : "0",
					timeSpan.Seconds
				});
				bool isDone = this._remCurrentCount == 0;
				if (isDone)
				{
					this._action.Invoke();
					UnityEngine.Object.Destroy(base.gameObject);
				}
			}
		}
	}
}
