namespace TavernGame.Scenes.GuiElements.BottomPanel {
	using UnityEngine;
	using eSavca.Observer.Unity;
	using eSavca.Observer;
	using Pathfinding;

	/// <summary>
	/// Empty MonoBehaviour, so it only marks the bottom panel object.
	/// </summary>
	class BottomPanel : MonoBehaviour {


	} // end of class
} // end of namespace
