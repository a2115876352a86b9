/*
 * Shows one localized seller line at a time in a left or right bubble and hides both again after
 * three seconds.
 */
using System.Collections.Generic;
using Tavern.Core.Localizator;
using UnityEngine;

namespace TavernGame.Scenes.Shop.Seller
{
    public class Seller : MonoBehaviour
    {
        [SerializeField]
        private BubbleSpeach _leftBubble;

        [SerializeField]
        private BubbleSpeach _rightBubble;

        /// <summary>
        /// Maps each speech type to the key given to LocalizatorManager.GetString; a type missing
        /// here makes the indexer throw KeyNotFoundException.
        /// </summary>
        private Dictionary<SpeechType, int> _dicLocalizator;
        /// <summary>
        /// Seconds left until the bubbles hide; 0 or less means no timer is running.
        /// </summary>
        private float _timeCountdown;

        public Seller()
        {
            _dicLocalizator = new Dictionary<SpeechType, int>()
            {
                {SpeechType.Noitems, 4},
                {SpeechType.NoitemsEatery, 5},
                {SpeechType.NoitemsBarrel, 6},
                {SpeechType.NoitemsTavern, 7},
                {SpeechType.UpgradeType1, 106},
                {SpeechType.UpgradeType2, 107},
                {SpeechType.UpgradeType3, 105},
                {SpeechType.UpgradeType4, 108},
                {SpeechType.UpgradeType5, 109},
                {SpeechType.CongratulationMessage, 110},
            };
        }

        private void Awake()
        {
            ShutUp();
        }

        private void Update()
        {
            // Update does nothing until Speak arms the timer; ShutUp sets it back to 0, so the
            // check below fires once per Speak.
            if (_timeCountdown <= 0f)
            {
                return;
            }
            _timeCountdown -= Time.deltaTime;
            if (_timeCountdown <= 0f)
            {
                ShutUp();
            }
        }

        public void Speak(bool rightSpeechBubble, SpeechType speechType)
        {
            // Hiding both bubbles first keeps only one visible; SpeechType.None leaves both hidden
            // without starting the timer.
            this.ShutUp();
            if (speechType == SpeechType.None)
            {
                return;
            }
            if (rightSpeechBubble)
            {
                _rightBubble.gameObject.SetActive(true);
                _rightBubble.Speak(LocalizatorManager.Instance.GetString(_dicLocalizator[speechType]));
            }
            else
            {
                _leftBubble.gameObject.SetActive(true);
                _leftBubble.Speak(LocalizatorManager.Instance.GetString(_dicLocalizator[speechType]));
            }
            _timeCountdown = 3f;
        }

        public void ShutUp()
        {
            _timeCountdown = 0f;
            _leftBubble.gameObject.SetActive(false);
            _rightBubble.gameObject.SetActive(false);
        }
    }
}
