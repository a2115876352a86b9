using System;
using System.Collections;
using Tavern.Collections;
using Tavern.Common.EventSystem.Streams;
using Tavern.Common.Unity.Utils;
using Tavern.Core.Profiler;
using eSavca.Observer;
using UnityEngine;

namespace TavernGame.SystemManagers.Sounds
{
    public class SoundManager : MonoBehaviour
    {

        private string _path = string.Empty;

        [SerializeField]
        private AudioSource _soundPlayer;
        [SerializeField]
        private AudioSource _musicPlayer;
        private MusicCollection _currentMusicPlaying;

        float _remTimeScale = 1.0f;

        private void Awake()
        {
            // Base URL for every load; callers append a category folder and a file name from
            // SoundsCollection.
            _path = "file://" + Application.streamingAssetsPath + "/GameResources/Sounds/";
        }

        private void Start()
        {
            ProfileManager.Instance.AddEventListener(OnEventHandler);
            _musicPlayer.loop = true;
            // Start creates the scene listener, so scene changes drive PlayMusic and the ambient
            // loops.
            BgMusicManager _bgMusicManager = new BgMusicManager();
            _bgMusicManager.Initialize();
        }


        private void Update()
        {
            
            // Pitch follows Time.timeScale for effect sources, so slowed game time slows sounds;
            // for example, timeScale 0.5 gives the child sources pitch 0.5. The list includes the
            // root source, so its pitch is set back to 1 afterwards.
            if (Time.timeScale != _remTimeScale)
            {
                _remTimeScale = Time.timeScale;
                AudioSource[] sources = _soundPlayer.GetComponentsInChildren<AudioSource>(); 
                foreach (var cTS in sources)
                {
                    cTS.pitch = _remTimeScale;
                }
                _soundPlayer.pitch = 1;
            }
        }

        private void OnEventHandler(object sender, ERespond e)
        {
            switch (e.Type)
            {
                // Data must be a boxed float. The new sound volume goes to the shared player and
                // every child source, while a music volume change touches only _musicPlayer.
                case "SoundVolumeChanged":
                    _soundPlayer.volume = (float)e.Data;
                    AudioSource[] spLayers = _soundPlayer.GetComponentsInChildren<AudioSource>();
                    foreach (var spL in spLayers)
                    {
                        spL.volume = (float) e.Data;
                    }
                    break;
                case "MusicVolumeChanged":
                    _musicPlayer.volume = (float)e.Data;
                    break;
                case "ProfileLoaded":
                    Initialize();
                    break;
            }
        }

        public void Initialize()
        {
            // Without a loaded profile the volumes keep their current values; ProfileLoaded calls
            // this again later.
            if (ProfileManager.Instance.CurrentProfile == null) return;
            _soundPlayer.volume = ProfileManager.Instance.GameConfig.SoundVolume;
            _musicPlayer.volume = ProfileManager.Instance.GameConfig.MusicVolume;
        }

        public void PlaySound(SystemSoundsCollection soundType, bool breakable = false, bool loop = false, bool uniq = false)
        {
            // With uniq set, a call is dropped while a child named after the same enum value
            // exists. Those children are created only when a non-breakable clip finishes loading,
            // so breakable sounds and loads still in progress are not counted.
            if (uniq)
            {
                if (_soundPlayer.transform.FindChild(soundType.ToString()) != null) return;    
            }
            // The other three overloads differ only in the folder and the SoundsCollection
            // dictionary they use.
            StartCoroutine(LoadExternalSound(_path + "System/" + SoundsCollection.SoundsSystemDic[soundType], GetAction(soundType.ToString(), breakable, loop)));
        }

        public void PlaySound(MapSoundsCollection soundType, bool breakable = false, bool loop = false, bool uniq = false)
        {
            if (uniq)
            {
                if (_soundPlayer.transform.FindChild(soundType.ToString()) != null) return;
            }
            StartCoroutine(LoadExternalSound(_path + "Map/" + SoundsCollection.SoundsMapDic[soundType], GetAction(soundType.ToString(), breakable, loop)));
        }

        public void PlaySound(RoomSoundsCollection soundType, bool breakable = false, bool loop = false, bool uniq = false)
        {
            if (uniq)
            {
                if (_soundPlayer.transform.FindChild(soundType.ToString()) != null) return;
            }
            StartCoroutine(LoadExternalSound(_path + "Level/" + SoundsCollection.SoundsRoomDic[soundType], GetAction(soundType.ToString(), breakable, loop)));
        }

        public void PlaySound(MiniGamesSoundCollection soundType, bool breakable = false, bool loop = false, bool uniq = false)
        {
            if (uniq)
            {
                if (_soundPlayer.transform.FindChild(soundType.ToString()) != null) return;
            }
            StartCoroutine(LoadExternalSound(_path + "Puzzle/" + SoundsCollection.MGSoundsDic[soundType], GetAction(soundType.ToString(), breakable, loop)));
        }

        public GameObject PlaySpecialSound(RoomSoundsCollection soundType)
        {
            // The child is created at once and returned so the caller can stop or destroy it. Its
            // AudioSource is added only after loading, always loops, and has no LifeTime attached.
            var myGameObject = new GameObject {name = soundType.ToString()};
            myGameObject.transform.parent = _soundPlayer.transform;
            StartCoroutine(LoadExternalSound(_path + "Level/" + SoundsCollection.SoundsRoomDic[soundType], GetAction(myGameObject)));
            // MusianSong also pauses background music; resuming is left to other calls such as
            // PlayMusic(true).
            if (soundType == RoomSoundsCollection.MusianSong)
                PauseMusic();
            return myGameObject;
        }

        public GameObject PlaySpecialSound(MiniGamesSoundCollection soundType)
        {
            var myGameObject = new GameObject { name = soundType.ToString() };
            myGameObject.transform.parent = _soundPlayer.transform;
            StartCoroutine(LoadExternalSound(_path + "Puzzle/" + SoundsCollection.MGSoundsDic[soundType], GetAction(myGameObject)));
            return myGameObject;
        }

        private Action<AudioClip> GetAction(GameObject go)
        {
            return audioClip =>
            {
                // The volume is read from the profile at load time, not from the shared player.
                var nas = go.AddComponent<AudioSource>();
                nas.clip = audioClip;
                nas.volume = ProfileManager.Instance.GameConfig.SoundVolume;
                nas.loop = true;
                nas.Play();
            };
        }

        private Action<AudioClip> GetAction(string nameObject, bool breakable, bool loop)
        {
            return audioClip =>
            {
                // Breakable sounds replace whatever clip the shared player holds, so a new one
                // cuts off the previous one. Other sounds get their own child object with a
                // LifeTime: looping ones use the no-argument Initialize, and one-shots are given
                // the clip length.
                if (breakable)
                {
                    _soundPlayer.clip = audioClip;
                    _soundPlayer.Play();
                }
                else
                {
                    var myGameObject = new GameObject { name = nameObject };
                    myGameObject.transform.parent = _soundPlayer.transform;
                    var nas = myGameObject.AddComponent<AudioSource>();
                    nas.clip = audioClip;
                    nas.volume = ProfileManager.Instance.GameConfig.SoundVolume;
                    nas.loop = loop;
                    var lt = myGameObject.AddComponent<LifeTime>();
                    if (loop)
                        lt.Initialize();
                    else
                        lt.Initialize(audioClip.length);
                    nas.Play();
                }
            };
        }

        public void PlayMusic(MusicCollection soundType, bool smoothTransition = true)
        {
            // Requesting the track already recorded as playing does nothing. None stops the music
            // immediately.
            if (_currentMusicPlaying == soundType)
                return;

            if (soundType == MusicCollection.None)
            {
                _currentMusicPlaying = MusicCollection.None;
                _musicPlayer.Stop();
                return;
            }

            Action<AudioClip> playAction = audioClip =>
                                    {
                                        // A crossfade happens only when some track was playing and
                                        // smoothTransition is set. Volume falls to 0 over 0.5 s;
                                        // after 0.5 s the clip is swapped and volume rises over 1
                                        // s to the profile's music volume. Otherwise the clip
                                        // switches at once at the current volume.
                                        if (_currentMusicPlaying != MusicCollection.None && smoothTransition)
                                        {
                                            iTween.ValueTo(gameObject, iTween.Hash("from", _musicPlayer.volume, "to", 0, "time", 0.5f, "easetype", iTween.EaseType.linear, "onupdate", (Action<object>)(xxx =>
                                            {
                                                _musicPlayer.volume = (float)xxx;
                                            })));
                                            StartCoroutine(Tavern.Common.Unity.Utils.Utils.SecondsMethod(0.5f, () =>
                                            {
                                                // _currentMusicPlaying changes only after the clip
                                                // has loaded, so the early-return check compares
                                                // against the track actually started.
                                                _currentMusicPlaying = soundType;
                                                _musicPlayer.clip = audioClip;
                                                _musicPlayer.Play();
                                                iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", ProfileManager.Instance.GameConfig.MusicVolume, "time", 1f, "easetype", iTween.EaseType.linear, "onupdate", (Action<object>)(xxx =>
                                                {
                                                    _musicPlayer.volume = (float)xxx;
                                                })));
                                            }));
                                        }
                                        else
                                        {
                                            _currentMusicPlaying = soundType;
                                            _musicPlayer.clip = audioClip;
                                            _musicPlayer.Play();
                                        }
                                    };
            StartCoroutine(LoadExternalSound(_path + "Music/" + SoundsCollection.MusicDic[soundType], playAction));
        }

        private IEnumerator LoadExternalSound(string url, Action<AudioClip> onLoadAction)
        {
            WWW www = new WWW(url);
            yield return www;
            // False requests a 2D clip. The callback runs with whatever clip WWW returns once the
            // request completes.
            AudioClip clip = www.GetAudioClip(false);
            onLoadAction(clip);
        }

        private IEnumerator LoadInternalSound(string path, Action<AudioClip> onLoadAction)
        {
            ResourceRequest request = Resources.LoadAsync(path);
            yield return request;
            // Loads from Resources instead; the callback gets null when the asset is missing or is
            // not an AudioClip.
            onLoadAction(request.asset as AudioClip);
        }

        public void PauseMusic()
        {
            _musicPlayer.Pause();
        }

        public void PlayMusic(bool play = true)
        {
            // Pauses or resumes the music together with every effect source under _soundPlayer,
            // the root included. ExitManager calls this on focus changes.
            if (play)
            {
                _musicPlayer.UnPause();
                var spLayers = _soundPlayer.GetComponentsInChildren<AudioSource>();
                foreach (var spL in spLayers)
                {
                    spL.UnPause();
                }
            }
            else
            {
                _musicPlayer.Pause();
                var spLayers = _soundPlayer.GetComponentsInChildren<AudioSource>();
                foreach (var spL in spLayers)
                {
                    spL.Pause();
                }
            }
        }

        public void AmbientSoundPlay(bool play)
        {
            if (play)
            {
                // Index 1 skips the first AudioSource returned, which is the root's own, and
                // targets the first child source in hierarchy order. At least one child source
                // must exist.
                _soundPlayer.GetComponentsInChildren<AudioSource>()[1].UnPause();
            }
            else
            {
                _soundPlayer.GetComponentsInChildren<AudioSource>()[1].Pause();
            }
        }

        public void FadeMusic(float duration)
        {
            // Fades music volume to 0 over duration seconds without stopping or pausing playback.
            // Volume returns only through a later volume event, Initialize, or a crossfade in
            // PlayMusic.
            iTween.ValueTo(gameObject, iTween.Hash("from", _musicPlayer.volume, "to", 0, "time", duration, "easetype", iTween.EaseType.linear, "onupdate", (Action<object>)(xxx =>
            {
                _musicPlayer.volume = (float) xxx;
            })));
        }

    }
}
