/*
 * Fills a progress slot with one or two spawned items and can later swap between them. Initialize
 * empties the slot. For Star it spawns one visible item and closes the gold scroll. Any other type
 * gets two items, the second at zero scale, and the gold amount is shown. TurnToStar then shrinks
 * the first item and grows the second.
 */
namespace TavernGame.Scenes.GuiElements.LevelProgressBar {
	using Tavern.Common.Unity.Utils;
	using UnityEngine;



	class ItemProgressContainer : MonoBehaviour {
		[SerializeField] ItemCountValue _amountGoldViewer;
	
		GameObject _item1;
		GameObject _item2;

		public void Initialize(string elemType, int goldToCollect) {
			Utils.ClearContainer(transform);
			// Nulled so that after a Star setup, TurnToStar finds _item2 null and returns false
			// instead of tweening an item from an earlier call.
			_item1 = null;
			_item2 = null;

			switch(elemType)
			{
				case "Star":
					_item1 = (GameObject) Instantiate(Resources.Load("LevelProgressBar/GoldStar"));

					_amountGoldViewer.Close();
					break;
				
				case "MoneyBag1":
					_item1 = (GameObject) Instantiate(Resources.Load("LevelProgressBar/GoldStar"));
					_item2 = (GameObject) Instantiate(Resources.Load("LevelProgressBar/GoldStar"));

					_amountGoldViewer.Open(goldToCollect);
					break;

				case "MoneyBag2":
					_item1 = (GameObject) Instantiate(Resources.Load("LevelProgressBar/GoldStar"));
					_item2 = (GameObject) Instantiate(Resources.Load("LevelProgressBar/GoldStar"));

					_amountGoldViewer.Open(goldToCollect);
					break;

				case "MoneyBag3":
					_item1 = (GameObject) Instantiate(Resources.Load("LevelProgressBar/GoldStar"));
					_item2 = (GameObject) Instantiate(Resources.Load("LevelProgressBar/GoldStar"));

					_amountGoldViewer.Open(goldToCollect);
					break;

				default:
					_item1 = (GameObject)Instantiate(Resources.Load("LevelProgressBar/GoldStar"));
					_item2 = (GameObject)Instantiate(Resources.Load("LevelProgressBar/GoldStar"));

					_amountGoldViewer.Open(goldToCollect);
					break;
			} // end of switch

			_item1.transform.parent = transform;
			_item1.transform.localScale = Vector3.one;

			// The chained assignment zeroes both position and rotation.
			_item1.transform.localPosition = _item1.transform.localEulerAngles = Vector3.zero;

			if(_item2 != null)
			{
				_item2.transform.parent = transform;
				// Zero scale keeps the second item invisible until TurnToStar grows it to full
				// size.
				_item2.transform.localScale = _item2.transform.localPosition = _item2.transform.localEulerAngles = Vector3.zero;
			} // end of if
		} // end of Initialize

		public bool TurnToStar() {
			if(_item2 == null)
				return false;

			_amountGoldViewer.Close();

			// With ignoretimescale set, the swap still plays when Time.timeScale is 0. A second
			// call returns true again and replays both tweens.
			iTween.ScaleTo(_item1, iTween.Hash("scale", Vector3.zero, "time", 0.3f, "ignoretimescale", true, "easetype", iTween.EaseType.easeInBack));
			iTween.ScaleTo(_item2, iTween.Hash("scale", Vector3.one, "time", 0.5f, "ignoretimescale", true, "easetype", iTween.EaseType.easeOutBack));

			return true;
		} // end of TurnToStar
	} // end of class
} // end of namespace
