namespace TavernGame.Scenes.GuiElements.BottomPanel.Buttons {
	using UnityEngine;
	using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
	using TavernGame.Scenes.GuiElements.BottomPanel;


	/// <summary>
	/// Empty abstract base with no members, so subclasses inherit nothing from it.
	/// </summary>
	abstract class _ABottomPanelButton {
		
	} // end of class
} // end of namespace
