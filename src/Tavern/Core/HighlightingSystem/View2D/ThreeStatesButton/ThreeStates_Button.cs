using eSavca.Observer;
using UnityEngine;

namespace Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton
{
    /// <summary>
    /// A sprite button with idle, over and down sprites. A press dispatches "ThreeStates:MDown" and
    /// a press and release over it "Clicked", then "OnMouseButtonClick" (as a TutorialPointer on it
    /// hears), with the button as sender, unless it is blocked.
    /// </summary>
    public class ThreeStates_Button : _AButton2D
    {
        [SerializeField]
        private SpriteRenderer _stateIdle;
        [SerializeField]
        private SpriteRenderer _stateOver;
        [SerializeField]
        private SpriteRenderer _stateDown;
        [SerializeField]
        private TextMesh _title;

        private static readonly Color BlockedColor = new Color(0.5f, 0.5f, 0.5f, 1f);

        protected bool Blocked { get; private set; }

        protected SpriteRenderer GetStateIdle { get { return _stateIdle; } }
        protected SpriteRenderer GetStateOver { get { return _stateOver; } }
        protected SpriteRenderer GetStateDown { get { return _stateDown; } }

        public string SetTitle { set { Title = value; } }

        public string Title { set { if (_title != null) _title.text = value; } }

        public string SortingLayer { get { return _stateIdle.sortingLayerName; } }

        public int SortingOrder { get { return _stateIdle.sortingOrder; } }

        protected virtual void Awake()
        {
            ShowState(_stateIdle);
        }

        /// <summary>
        /// A blocked button is greyed, shows its idle sprite and ignores the mouse.
        /// </summary>
        public void BlockBtn(bool blocked)
        {
            Blocked = blocked;
            ShowState(_stateIdle);
            if (_stateIdle != null) _stateIdle.color = blocked ? BlockedColor : Color.white;
        }

        /// <summary>
        /// Blocks the button in its pressed look, as the selected one of a list.
        /// </summary>
        public void BlockBtnBySelect()
        {
            Blocked = true;
            ShowState(_stateDown);
        }

        public override void OnMouseButtonDown()
        {
            if (Blocked) return;
            ShowState(_stateDown);
            DispatchEvent(new ERespond("ThreeStates:MDown"));
        }

        public override void OnMouseButtonClick()
        {
            if (Blocked) return;
            ShowState(_stateOver);
            DispatchEvent(new ERespond(ERespond.Clicked));
            DispatchEvent(new ERespond("OnMouseButtonClick"));
        }

        public override void OnMouseEnterObject()
        {
            if (Blocked) return;
            ShowState(_stateOver);
        }

        public override void OnMouseExitObject()
        {
            if (Blocked) return;
            ShowState(_stateIdle);
        }

        protected void ShowState(SpriteRenderer state)
        {
            if (_stateIdle != null) _stateIdle.enabled = state == _stateIdle;
            if (_stateOver != null) _stateOver.enabled = state == _stateOver;
            if (_stateDown != null) _stateDown.enabled = state == _stateDown;
        }
    }
}
