/*
 * Displays one resource requirement inside a level tooltip. Initialize shows the required amount
 * and keeps the green background when the current profile holds at least that many of the
 * resource, otherwise the red one. It then places the matching icon under _container. Resource
 * names are matched as the strings tomato, corn, carrots, cheese, egg and meat.
 */
using Tavern.Core.Profiler;

using UnityEngine;

namespace TavernGame.Scenes.GameMap.LevelToolTip
{
	internal class LevelItemToolTipResItem : MonoBehaviour
	{
		[SerializeField]
		private GameObject _greenBg;

		[SerializeField]
		private GameObject _redBg;

		[SerializeField]
		private Transform _container;

		[SerializeField]
		private TextMesh _info;

		[SerializeField]
		private GameObject _tomatoPrefab;

		[SerializeField]
		private GameObject _cornPrefab;

		[SerializeField]
		private GameObject _carrotPrefab;

		[SerializeField]
		private GameObject _cheesPrefab;

		[SerializeField]
		private GameObject _eggPrefab;

		[SerializeField]
		private GameObject _meatPrefab;

		private void Start()
		{
			// Order 23 draws the count above the tooltip text (21) and below the icon (24).
			_info.GetComponent<Renderer>().sortingLayerName = "MapElements";
			_info.GetComponent<Renderer>().sortingOrder = 23;
		}

		public void Initialize(string resName, int totalReq)
		{
			// Reads the amount owned now from the current profile, so the colour reflects stock at
			// the moment the tooltip opens.
			var currentGoodCount = GetCurrentRes(resName);
			_info.text = totalReq.ToString();

			// Equality counts as enough: requiring 5 with 5 owned keeps the green background.
			if (currentGoodCount >= totalReq)
			{
				// Only one of the two backgrounds survives.
				Destroy(_redBg);
			}
			else
			{
				Destroy(_greenBg);
			}

			AddResIco(resName);
		}

		private int GetCurrentRes(string resName)
		{
			switch (resName)
			{
				case "tomato":
					return ProfileManager.Instance.CurrentProfile.Tomato;

				case "corn":
					return ProfileManager.Instance.CurrentProfile.Corn;

				case "carrots":
					return ProfileManager.Instance.CurrentProfile.Carrots;

				case "cheese":
					return ProfileManager.Instance.CurrentProfile.Cheese;

				case "egg":
					return ProfileManager.Instance.CurrentProfile.Egg;

				case "meat":
					return ProfileManager.Instance.CurrentProfile.Meat;
			}

			// Unrecognized names count as none owned, so any positive requirement for them shows
			// red.
			return 0;
		}

		private void AddResIco(string resName)
		{
			GameObject prefab = null;

			switch (resName)
			{
				case "tomato":
					prefab = Object.Instantiate(_tomatoPrefab);
					break;

				case "corn":
					prefab = Object.Instantiate(_cornPrefab);
					break;

				case "carrots":
					prefab = Object.Instantiate(_carrotPrefab);
					break;

				case "cheese":
					prefab = Object.Instantiate(_cheesPrefab);
					break;

				case "egg":
					prefab = Object.Instantiate(_eggPrefab);
					break;

				case "meat":
					prefab = Object.Instantiate(_meatPrefab);
					break;
			}

			// меняем родителя
			prefab.transform.parent = _container;
			// The chained assignment zeroes both position and rotation, so the icon sits at the
			// container's origin whatever transform the prefab carried.
			prefab.transform.localPosition = prefab.transform.localEulerAngles = Vector3.zero;
			prefab.transform.localScale = Vector3.one;
			// меняем слой и порядок
			prefab.GetComponent<Renderer>().sortingLayerName = "MapElements";
			// Order 24 draws the icon above the count text and the tooltip texts.
			prefab.GetComponent<Renderer>().sortingOrder = 24;
		}
	}
}
