/*
 * Makes a button act as one tab of a group. A press clears every ThreeStates_RadioButton under the
 * same parent, marks this one selected, shows the pressed state and dispatches "ActivateTag"
 * carrying IdName. A selected tab ignores further presses and all hover changes, so it stays
 * pressed until a sibling calls Deselect. Clicks do nothing, so selection happens on press alone.
 */
using eSavca.Observer;
using UnityEngine;

namespace Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton.Radio
{
    /// <summary>
    /// A tab of a group: pressing it selects it, keeps it pressed, releases its sibling tabs and
    /// dispatches "ActivateTag" with its IdName.
    /// </summary>
    public class ThreeStates_RadioButton : ThreeStates_Button
    {
        [SerializeField]
        private string _idName;

        private bool _selected;

        public string IdName
        {
            get { return _idName; }
            set { _idName = value; }
        }

        public override void OnMouseButtonDown()
        {
            if (_selected || Blocked) return;
            // Searches the parent's whole subtree, so radio buttons nested deeper under that
            // parent are deselected too.
            foreach (var sibling in transform.parent.GetComponentsInChildren<ThreeStates_RadioButton>())
                if (sibling != this) sibling.Deselect();
            _selected = true;
            ShowState(GetStateDown);
            DispatchEvent(new ERespond("ActivateTag", IdName));
        }

        public override void OnMouseButtonClick()
        {
        }

        public override void OnMouseEnterObject()
        {
            if (!_selected) base.OnMouseEnterObject();
        }

        public override void OnMouseExitObject()
        {
            if (!_selected) base.OnMouseExitObject();
        }

        private void Deselect()
        {
            _selected = false;
            ShowState(GetStateIdle);
        }
    }
}
