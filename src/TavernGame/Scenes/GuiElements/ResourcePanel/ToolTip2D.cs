/*
 * A button variant that only supplies a localized label. Start reads the string for LocalizatorID
 * into InfoLabel, and each event and mouse handler is overridden with an empty body, so none of
 * them reacts on this object.
 */
using System.Text;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using Tavern.Core.Localizator;
using UnityEngine;

namespace TavernGame.Scenes.GuiElements.ResourcePanel
{
    class ToolTip2D : ThreeStates_Button
    {
        /// <summary>
        /// Set for each instance and read once, in Start.
        /// </summary>
        public int LocalizatorID;

        void Start()
        {
            InfoLabel = Tavern.Core.Localizator.LocalizatorManager.Instance.GetString(LocalizatorID);
        }

        protected override void OnEventHandler(object sender, eSavca.Observer.ERespond e)
        {
        }

        public override void OnMouseButtonDown()
        {
        }

        public override void OnMouseButtonClick()
        {
        }

        public override void OnMouseOverObject()
        {
        }

        public override void OnMouseEnterObject()
        {
        }

        public override void OnMouseExitObject()
        {
        }
    }
}
