/*
 * A 3D main-menu button that plays a click sound and runs a stored action on click, and highlights
 * green with a hover sound when the pointer enters. Each Init_AButton3D overload stores the action
 * and sets up the TextMesh, taking its text from a localization id or from a string, and adds a
 * Highlighter the first time. Init must come before any mouse event, because _actionOnClick and
 * _highlighter are only assigned there. Clicks are ignored while the current profile's
 * CarnivalTabTrigger is set.
 */
using HighlightingSystem;
using Tavern.Core.HighlightingSystem.View3D;
using Tavern.Core.Localizator;
using UnityEngine;
using eSavca.Observer;
using Tavern.Core.Profiler;
using Tavern.Collections;

namespace TavernGame.Scenes.MainMenu
{
    internal class MenuButton3D : _AButton3D
    {
        #region " Variables"

        [SerializeField]
        private TextMesh _textMesh;
        [SerializeField]
        private int _textSortingOrder;

        private Highlighter _highlighter;
        private System.Action _actionOnClick;

        #endregion

        #region " Interface "

        protected override void OnEventHandler(object sender, ERespond e)
        {
        }

        #region " Mouse Events "

        public override void OnMouseButtonDown()
        {
        }

        public override void OnMouseButtonClick()
        {
            // While CarnivalTabTrigger is true, a click does nothing at all, not even the sound.
            if (!ProfileManager.Instance.CurrentProfile.CarnivalTabTrigger)
            {
                Main.SoundManager.PlaySound(SystemSoundsCollection.BtnMouseClickDefault, false, false);
                _actionOnClick.Invoke();
            }
        }

        public override void OnMouseOverObject()
        {
        }

        public override void OnMouseEnterObject()
        {
            Main.SoundManager.PlaySound(SystemSoundsCollection.BtnMouseOver, true, false);
            // Turns on a constant green highlight, which stays until OnMouseExitObject turns it
            // off.
            _highlighter.ConstantOnImmediate(Color.green);
        }

        public override void OnMouseExitObject()
        {
            _highlighter.ConstantOffImmediate();
        }
        #endregion

        public override void Init_AButton3D()
        {
        }

        public override void Init_AButton3D(System.Action actionOnClick, int localizatorId)
        {
            _actionOnClick = actionOnClick;
            // Draws the label on the Default sorting layer at the inspector-set order, so it
            // renders at a fixed depth among other sprites.
            _textMesh.GetComponent<Renderer>().sortingLayerName = "Default";
            _textMesh.GetComponent<Renderer>().sortingOrder = _textSortingOrder;
            _textMesh.text = LocalizatorManager.Instance.GetString(localizatorId);

            // The null check lets Init run again, as MainMenu does after a profile is created,
            // without adding a second Highlighter.
            if (_highlighter == null)
                _highlighter = gameObject.AddComponent<Highlighter>();
        }

        /// <summary>
        /// Same setup as the id overload, but the label text is used exactly as passed.
        /// </summary>
        public override void Init_AButton3D(System.Action action, string text)
        {
            _actionOnClick = action;
            _textMesh.GetComponent<Renderer>().sortingLayerName = "Default";
            _textMesh.GetComponent<Renderer>().sortingOrder = _textSortingOrder;
            _textMesh.text = text;

            if (_highlighter == null)
                _highlighter = gameObject.AddComponent<Highlighter>();
        }

        #endregion
    }
}
