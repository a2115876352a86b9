/*
 * Toggles a scroll between an open state, which displays a gold amount, and a closed state, which
 * hides the amount.
 */
namespace TavernGame.Scenes.GuiElements.LevelProgressBar {
	using UnityEngine;
	using System.Globalization;


	class ItemCountValue : MonoBehaviour {
		[SerializeField] TextMesh _goldAmount;
		[SerializeField] GameObject _openScroll;
		[SerializeField] GameObject _closedScroll;
	
		void Start() {
			// Puts the text on the GuiElements sorting layer at order 31, which fixes its draw
			// order among the other sprites.
			_goldAmount.GetComponent<Renderer>().sortingLayerName = "GuiElements";
			_goldAmount.GetComponent<Renderer>().sortingOrder = 31;
		} // end of Start

		internal void Open(int goldAmount) {
			_openScroll.SetActive(true);
			_closedScroll.SetActive(false);

			_goldAmount.gameObject.SetActive(true);
			_goldAmount.text = goldAmount.ToString(CultureInfo.InvariantCulture);
		} // end of Open

		internal void Close() {
			_openScroll.SetActive(false);
			_closedScroll.SetActive(true);

			_goldAmount.gameObject.SetActive(false);
		} // end of Close
	} // end of class
} // end of namespace
