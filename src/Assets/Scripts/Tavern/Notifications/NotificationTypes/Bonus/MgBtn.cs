/*
 * Sets up one mini-game launch button. Init takes a level name, shows that level's localized
 * caption, and swaps the idle, hover and pressed sprites of the inherited three-state button to
 * the matching art. It also keeps the name in _levelName so a click handler can tell which level
 * to load.
 */
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using Tavern.Core.Localizator;
using UnityEngine;

namespace Assets.Scripts.Tavern.Notifications.NotificationTypes.Bonus
{
    internal class MgBtn : ThreeStates_Button
    {
        [SerializeField] private TextMesh _levelText;
        /// <summary>
        /// The three sprite arrays are indexed in parallel by level slot, so each needs at least
        /// five entries, one for each name handled in Init.
        /// </summary>
        [SerializeField] private Sprite[] _stateIdle;
        [SerializeField] private Sprite[] _stateOver;
        [SerializeField] private Sprite[] _stateDown;

        public string _levelName;

        public void Init(string levelName)
        {
            _levelName = levelName;
            // Names map to slots as Farm 0, Paddock 1, Klondike 2, Kitchen 3 and Dragons 4. A name
            // outside these leaves the caption and sprites as they were in the prefab.
            switch (_levelName)
            {
                case "Farm":
                    _levelText.text = LocalizatorManager.Instance.GetString(360);
                    GetStateIdle.sprite = _stateIdle[0];
                    GetStateOver.sprite = _stateOver[0];
                    GetStateDown.sprite = _stateDown[0];
                    break;
                case "Paddock":
                    _levelText.text = LocalizatorManager.Instance.GetString(364);
                    GetStateIdle.sprite = _stateIdle[1];
                    GetStateOver.sprite = _stateOver[1];
                    GetStateDown.sprite = _stateDown[1];
                    break;
                case "Klondike":
                    _levelText.text = LocalizatorManager.Instance.GetString(363);
                    GetStateIdle.sprite = _stateIdle[2];
                    GetStateOver.sprite = _stateOver[2];
                    GetStateDown.sprite = _stateDown[2];
                    break;
                case "Kitchen":
                    _levelText.text = LocalizatorManager.Instance.GetString(361);
                    GetStateIdle.sprite = _stateIdle[3];
                    GetStateOver.sprite = _stateOver[3];
                    GetStateDown.sprite = _stateDown[3];
                    break;
                case "Dragons":
                    _levelText.text = LocalizatorManager.Instance.GetString(362);
                    GetStateIdle.sprite = _stateIdle[4];
                    GetStateOver.sprite = _stateOver[4];
                    GetStateDown.sprite = _stateDown[4];
                    break;

            }
        }
    }
}
