/*
 * Bonus-menu music player that listens to a volume slider and to every Song row. It plays the
 * clicked song's clip on its own AudioSource while muting the game's music and ambient sound, and
 * restores both when playback stops. Update counts down the remaining time shown on the active row
 * and stops the song when it runs out. Song rows send Btn:Play and Btn:Stop through PlayStop, and
 * this class also calls PlayStop on them, so those calls feed back into OnEventHandler. PlayMusic
 * takes its clip from _currentSong, which must be set first.
 */
using System;
using Tavern.Collections;
using Tavern.Common.Unity.Utils;
using Tavern.Core.Localizator;
using Tavern.Core.Profiler;
using TavernGame.Notifications.NotificationTypes.Options;
using UnityEngine;
using eSavca.Observer.Unity;
using eSavca.Observer;

namespace TavernGame.src.Notifications.NotificationTypes.Bonus
{
    class Music : EMonoObject
    {
        [SerializeField] private SoundController _soundController;
        [SerializeField] private Song[] _songs;
        private Song _currentSong;
        private string _path = string.Empty;
        private AudioSource _player;
        /// <summary>
        /// Holds the game music volume read in Start so it can be restored when bonus playback
        /// stops.
        /// </summary>
        private float _currentVoume;
        /// <summary>
        /// Seconds left in the current song. It only counts down while the player is actually
        /// playing, so a paused song keeps its remaining time.
        /// </summary>
        private float _timer;
        private MusicCollection _currentMusicPlaying;

        private void Awake()
        {
            _path = "file://" + Application.dataPath.Substring(0, Application.dataPath.LastIndexOf("/")) + "/../GameResources/Sounds/";
            _soundController.AddEventListener(OnEventHandler);
            // Titles come from consecutive localization IDs in _songs order: the first song gets
            // 333, the next 334, and so on.
            int lang = 333;
            foreach (var song in _songs)
            {
                song._title = LocalizatorManager.Instance.GetString(lang++);
                song.AddEventListener(OnEventHandler);
            }
            _player = GetComponent<AudioSource>();
        }

        private void Start()
        {
            _currentVoume = ProfileManager.Instance.GameConfig.MusicVolume;
            _player.volume = ProfileManager.Instance.CurrentProfile.BonusMusicVolume;
            _soundController.UpdatePin(ProfileManager.Instance.CurrentProfile.BonusMusicVolume);
        }

        void Update()
        {
            // The time text shows remaining time over total. Example: a 185 second clip after 5
            // seconds of play reads 03:00/03:05.
            if (_timer > 0 && _currentSong != null && _player.isPlaying)
            {
                _timer -= Time.deltaTime;
                _currentSong._time.text = FloatToTime(_timer, "#00:00") + "/" + FloatToTime(_currentSong._audioClip.length, "#00:00");
            }

            // When the countdown ends, PlayStop(false) dispatches Btn:Stop back into
            // OnEventHandler, which restores the game volume and ambient sound. _currentSong is
            // cleared only afterwards, so that handler still sees this song as current.
            if (_timer <= 0 && _currentSong != null)
            {
                _player.Stop();
                InitTimerText(_currentSong);
                _currentSong.PlayStop(false);
                _currentSong = null;
            }
        }

        private void OnDisable()
        {
            // Stopping coroutines cancels a pending delayed clip swap from a smooth transition.
            StopAllCoroutines();
            _player.Stop();
            if (_currentSong != null)
            {
                _currentSong.PlayStop(false);
                InitTimerText(_currentSong);
            }
        }

        protected override void OnEventHandler(object sender, ERespond e)
        {
            switch (e.Type)
            {
                case "Btn:Play":
                    // Stopping the previous song first sends its Btn:Stop, which restores the game
                    // volume. The mute just below has to come after that, or it would be undone.
                    if (_currentSong != null && _currentSong != (Song)sender)
                    {
                        _currentSong.PlayStop(false);
                        InitTimerText(_currentSong);
                    }
                    _currentSong = (Song)sender;
                    ProfileManager.Instance.GameConfig.MusicVolume = 0;
                    TavernGame.Main.SoundManager.AmbientSoundPlay(false);
                    PlayMusic((MusicCollection)e.Data, false);
                    break;
                case "Btn:Stop":
                    if (_currentSong != (Song)sender)
                    {
                        InitTimerText(_currentSong);
                    }
                    ProfileManager.Instance.GameConfig.MusicVolume = _currentVoume;
                    TavernGame.Main.SoundManager.AmbientSoundPlay(true);
                    _player.Pause();
                    break;
                case SoundController.PinValue:
                    if (sender == _soundController)
                    {
                        // The slider value is inverted: a pin value of 0.25 gives a volume of
                        // 0.75, which is also saved to the profile.
                        ProfileManager.Instance.CurrentProfile.BonusMusicVolume = 1 - ((float)e.Data);
                        _player.volume = ProfileManager.Instance.CurrentProfile.BonusMusicVolume;
                    }
                    break;
            }
        }

        public void PlayMusic(MusicCollection soundType, bool smoothTransition = true)
        {
            // The same collection while not playing means a paused song is being played again; the
            // timer is refilled only if it has run out.
            if (_currentMusicPlaying == soundType && !_player.isPlaying)
            {
                if (_timer <= 0)
                    _timer = _currentSong._audioClip.length;
                _player.Play();
                return;
            }

            // MusicCollection.None stops playback and records that nothing is playing.
            if (soundType == MusicCollection.None)
            {
                _currentMusicPlaying = MusicCollection.None;
                _player.Stop();
                return;
            }

            var ac = _currentSong._audioClip;
            _timer = _currentSong._audioClip.length;
            // A smooth change fades the current volume to 0 over 0.5 seconds and swaps the clip
            // after the same delay. It then fades back up to the saved bonus volume over 1 second.
            // The handler calls with smoothTransition false, so it switches at once.
            if (_currentMusicPlaying != MusicCollection.None && smoothTransition)
            {
                iTween.ValueTo(gameObject, iTween.Hash(
                "from", _player.volume,
                "to", 0,
                "time", .5f,
                "easetype", iTween.EaseType.linear,
                "onupdate", (Action<object>)(xxx => { _player.volume = (float)xxx; })));

                StartCoroutine(Utils.SecondsMethod(.5f, () =>
                {
                    _currentMusicPlaying = soundType;
                    _player.clip = ac;
                    _player.Play();

                    iTween.ValueTo(gameObject, iTween.Hash(
                        "from", 0, "to", ProfileManager.Instance.CurrentProfile.BonusMusicVolume,
                        "time", 1f, "easetype", iTween.EaseType.linear,
                        "onupdate", (Action<object>)(xxx => { _player.volume = (float)xxx; })
                        ));

                }));
            }
            else
            {
                _currentMusicPlaying = soundType;
                _player.clip = ac;
                _player.Play();
            }
        }

        /// <summary>
        /// Resets a song row to full length over full length, for example 03:05/03:05, and returns
        /// that text.
        /// </summary>
        private string InitTimerText(Song song)
        {
            var a = FloatToTime(song._audioClip.length, "#00:00");
            var timer = a + "/" + a;
            song._time.text = timer;
            return timer;
        }

        /// <summary>
        /// Formats seconds by a layout name; an unknown name returns error. The formats without
        /// minutes wrap seconds at 60.
        /// </summary>
        public static string FloatToTime(float toConvert, string format)
        {
            switch (format)
            {
                case "00.0":
                    return string.Format("{0:00}:{1:0}", Mathf.Floor(toConvert) % 60, Mathf.Floor((toConvert * 10) % 10));
                case "#0.0":
                    return string.Format("{0:#0}:{1:0}", Mathf.Floor(toConvert) % 60, Mathf.Floor((toConvert * 10) % 10));
                case "00.00":
                    return string.Format("{0:00}:{1:00}", Mathf.Floor(toConvert) % 60, Mathf.Floor((toConvert * 100) % 100));
                case "00.000":
                    return string.Format("{0:00}:{1:000}", Mathf.Floor(toConvert) % 60, Mathf.Floor((toConvert * 1000) % 1000));
                case "#00.000":
                    return string.Format("{0:#00}:{1:000}", Mathf.Floor(toConvert) % 60, Mathf.Floor((toConvert * 1000) % 1000));
                case "#0:00":
                    return string.Format("{0:#0}:{1:00}", Mathf.Floor(toConvert / 60), Mathf.Floor(toConvert) % 60);
                case "#00:00":
                    // Minutes are floor(t/60) and seconds floor(t) mod 60, so 185.7 gives 03:05.
                    // The #00 pattern pads to two digits but lets minutes grow past 99.
                    return string.Format("{0:#00}:{1:00}", Mathf.Floor(toConvert / 60), Mathf.Floor(toConvert) % 60);
                case "0:00.0":
                    return string.Format("{0:0}:{1:00}.{2:0}", Mathf.Floor(toConvert / 60), Mathf.Floor(toConvert) % 60, Mathf.Floor((toConvert * 10) % 10));
                case "#0:00.0":
                    return string.Format("{0:#0}:{1:00}.{2:0}", Mathf.Floor(toConvert / 60), Mathf.Floor(toConvert) % 60, Mathf.Floor((toConvert * 10) % 10));
                case "0:00.00":
                    return string.Format("{0:0}:{1:00}.{2:00}", Mathf.Floor(toConvert / 60), Mathf.Floor(toConvert) % 60, Mathf.Floor((toConvert * 100) % 100));
                case "#0:00.00":
                    return string.Format("{0:#0}:{1:00}.{2:00}", Mathf.Floor(toConvert / 60), Mathf.Floor(toConvert) % 60, Mathf.Floor((toConvert * 100) % 100));
                case "0:00.000":
                    return string.Format("{0:0}:{1:00}.{2:000}", Mathf.Floor(toConvert / 60), Mathf.Floor(toConvert) % 60, Mathf.Floor((toConvert * 1000) % 1000));
                case "#0:00.000":
                    return string.Format("{0:#0}:{1:00}.{2:000}", Mathf.Floor(toConvert / 60), Mathf.Floor(toConvert) % 60, Mathf.Floor((toConvert * 1000) % 1000));
                default:
                    return "error";
            }
        }
    }
}
