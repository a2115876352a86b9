/*
 * Checkbox used inside the tutorial windows that toggles TutorialManager.CheckedSkip. Start sets
 * its localized label, subscribes to its own button and shows the tick mark to match the state,
 * which starts unchecked. Each click flips the state, mirrors it to the tick and to
 * TutorialManager, and dispatches CheckBox:Click so the hosting window can tell this click apart
 * from a click meant to close it.
 */
namespace TavernGame.Notifications.NotificationTypes.Tutorial
{
    using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
    using Tavern.Core.Localizator;
    using TavernGame.SystemManagers.Tutorial;
    using UnityEngine;
    using eSavca.Observer;
    using eSavca.Observer.Unity;

    internal class SkipTutorCheckBox : EMonoObject
    {
        [SerializeField]
        private TextMesh _descriptionMess;

        [SerializeField]
        private ThreeStates_Button _checkBoxBtn;

        [SerializeField]
        private GameObject _checker;

        private bool _currentActive;

        private void Start()
        {
            this._descriptionMess.GetComponent<Renderer>().sortingLayerName = "Notification";
            this._descriptionMess.GetComponent<Renderer>().sortingOrder = 2;
            this._descriptionMess.text = LocalizatorManager.Instance.GetString(136);
            this._checkBoxBtn.AddEventListener(OnEventHandler);
            this._checker.SetActive(this._currentActive);
        }

        protected override void OnEventHandler(object sender, ERespond e)
        {
            switch (e.Type)
            {
                // Press and full-screen change events are received but ignored.
                case "ThreeStates:MDown":
                    break;
                case "Clicked":
                    this._currentActive = !this._currentActive;
                    this._checker.SetActive(this._currentActive);
                    TutorialManager.Instance.CheckedSkip = this._currentActive;
                    DispatchEvent(new ERespond("CheckBox:Click"));
                    break;
                case "FullScreenChanged":
                    break;
            }
        }
    }
}
