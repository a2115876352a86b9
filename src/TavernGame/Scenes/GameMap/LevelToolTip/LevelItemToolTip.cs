/*
 * Builds the tooltip shown for a map level. Start puts both texts on the MapElements sorting layer
 * and fills the free-entry text. Initialize writes the title, creates one resource entry through
 * AddItem for each positive cost, checked in the order tomato, corn, carrots, cheese, egg, meat,
 * and lays out one to three entries in a row. It removes the free-entry text when any cost exists,
 * unfolds the tooltip vertically and plays a sound.
 */
using static TavernGame.Main;

using Tavern.Collections;
using Tavern.Core.Localizator;

using UnityEngine;

namespace TavernGame.Scenes.GameMap.LevelToolTip
{
	internal class LevelItemToolTip : MonoBehaviour
	{
		[SerializeField]
		private TextMesh _levelName;

		[SerializeField]
		private TextMesh _freeEnterText;

		[SerializeField]
		private GameObject _itemPrefab;

		private void Start()
		{
			// Order 21 sits below the resource items' text (23) and icons (24) on the same layer.
			_levelName.GetComponent<Renderer>().sortingLayerName = "MapElements";
			_levelName.GetComponent<Renderer>().sortingOrder = 21;

			_freeEnterText.GetComponent<Renderer>().sortingLayerName = "MapElements";
			_freeEnterText.GetComponent<Renderer>().sortingOrder = 21;

			_freeEnterText.text = LocalizatorManager.Instance.GetString(131);
		}

		internal void Initialize(int levelCount, int tomato, int corn, int carrots, int cheese, int egg, int meat)
		{
			// levelCount is zero-based, so level index 0 is shown as 1 after the localized word.
			_levelName.text = LocalizatorManager.Instance.GetString(124) + " " + (levelCount + 1);

			// iter is both the number of entries created and the next free slot in ico.
			var ico = new GameObject[3];
			var iter = 0;

			if (tomato > 0)
			{
				ico[iter++] = AddItem("tomato", tomato);
			}

			if (corn > 0)
			{
				ico[iter++] = AddItem("corn", corn);
			}

			if (carrots > 0)
			{
				ico[iter++] = AddItem("carrots", carrots);
			}

			if (cheese > 0)
			{
				ico[iter++] = AddItem("cheese", cheese);
			}

			if (egg > 0)
			{
				ico[iter++] = AddItem("egg", egg);
			}

			if (meat > 0)
			{
				ico[iter++] = AddItem("meat", meat);
			}

			// Two entries sit at x ±0.5. With three entries the first is centred and the others
			// sit at ±0.85. With none, nothing is placed.
			switch (iter)
			{
				case 1:
					ico[0].transform.localPosition = new Vector3(0f, -0.88f, 0f);
					break;

				case 2:
					ico[0].transform.localPosition = new Vector3(-0.5f, -0.88f, 0f);
					ico[1].transform.localPosition = new Vector3(0.5f, -0.88f, 0f);
					break;

				case 3:
					ico[0].transform.localPosition = new Vector3(0f, -0.88f, 0f);
					ico[1].transform.localPosition = new Vector3(0.85f, -0.88f, 0f);
					ico[2].transform.localPosition = new Vector3(-0.85f, -0.88f, 0f);
					break;
			}

			// если есть что то то не показываем бесплатно
			if (iter > 0)
			{
				Destroy(_freeEnterText.gameObject);
			}

			// Starts flattened to zero height and grows back to full height over 0.5 s with an
			// overshooting ease.
			transform.localScale = new Vector3(1f, 0f, 1f);
			iTween.ScaleTo(gameObject, iTween.Hash("y", 1f, "time", .5f, "easetype", iTween.EaseType.easeOutBack));

			SoundManager.PlaySound(MapSoundsCollection.LevelItemOnMouseEnter, true);
		}

		private GameObject AddItem(string itemName, int totalReq)
		{
			var obj = (GameObject)Instantiate(_itemPrefab);
			// Parenting to the tooltip makes the positions set in Initialize relative to it.
			obj.transform.parent = transform;

			// изменение внешнего вида
			var item = obj.GetComponent<LevelItemToolTipResItem>();
			// The entry compares the amount with the profile itself and picks its own background
			// and icon.
			item.Initialize(itemName, totalReq);

			return obj;
		}
	}
}
