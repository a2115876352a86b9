/*
 * Serializable user settings: player names, the default and current player, sound and music
 * volume, and the system cursor flag. Setting either volume stores the new value and dispatches a
 * change event with it through ProfileManager, even when the value has not changed.
 */
using System;
using System.Collections.Generic;
using eSavca.Observer;

namespace Tavern.Core.Profiler.Data
{
    [Serializable]
    public class Config
    {
        private bool _systemCursor;

        public List<string> PlayersName = new List<string>();

        /// <summary>
        /// Defaults for a newly constructed Config: full sound volume and music at 0.75.
        /// </summary>
        private float _soundVolume = 1f;
        private float _musicVolume = 0.75f;

        public string DefaultUserName { get; set; }

        public string CurrentPlayerName { get; set; }

        public float SoundVolume
        {
            get { return _soundVolume; }
            set
            {
                _soundVolume = value;
                ProfileManager.Instance.DispatchEvent(new ERespond("SoundVolumeChanged", _soundVolume));
            }
        }

        public float MusicVolume
        {
            get { return _musicVolume; }
            set
            {
                _musicVolume = value;
                ProfileManager.Instance.DispatchEvent(new ERespond("MusicVolumeChanged", _musicVolume));
            }
        }

        public bool SystemCursor
        {
            get { return _systemCursor; }
            set
            {
                if (_systemCursor == value)
                {
                    return;
                }
                _systemCursor = value;
            }
        }
    }
}
