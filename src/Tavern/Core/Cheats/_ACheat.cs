/*
 * Base for cheats that fire when a word is typed. Start turns CheatWord into key codes, and Update
 * counts how many of them were pressed in order, calling FireCheat once the whole word is typed.
 */
using UnityEngine;
using System.Collections.Generic;
using Tavern.Common.Unity.Utils;

namespace Tavern.Core.Cheats
{
    abstract class _ACheat : MonoBehaviour
    {
        private List<KeyCode> _keyCodes;
        private int _currentPos;

        /// <summary>
        /// Subclasses set this in Awake, which Unity runs before Start converts it.
        /// </summary>
        protected string CheatWord { private get; set; }

        // Use this for initialization
        void Start()
        {
            _keyCodes = Utils.GetKeyCodesFromString(CheatWord);
        }

        void Update()
        {
            int beforeCheck = _currentPos;
            if (_currentPos < _keyCodes.Count && Input.GetKeyDown(_keyCodes[_currentPos]))
            {
                _currentPos++;
            }

            // Any other key press resets progress to zero. That key is not checked again as a
            // first letter, so typing wwin does not fire win.
            if (beforeCheck == _currentPos && Input.anyKeyDown)
            {
                _currentPos = 0;
            }

            if (_currentPos == _keyCodes.Count)
            {
                FireCheat();
                _currentPos = 0;
            }
        }

        protected abstract void FireCheat();
    }
}
