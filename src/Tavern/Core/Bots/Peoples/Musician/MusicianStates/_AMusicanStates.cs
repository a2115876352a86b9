/*
 * Musician states over a base class whose lifecycle hooks do nothing. An unsupported Idle or Play
 * call logs an exception instead of throwing, so it is reported and the game continues. Idle
 * attaches the guitar to its holder and plays the idle animation; Play moves to the playing state.
 * Playing moves the guitar to the other holder, starts the song, announces playing and may unlock
 * an achievement. It then counts down PlayTime, pausing and resuming the song with the time scale.
 * When time runs out, it destroys the sound, hands control back through PlayingDone and announces
 * the stop.
 */
using System;
using System.Reflection;
using Tavern.Common.EventSystem.Streams;
using Tavern.Common.Links;
using Tavern.Core.Profiler;
using UnityEngine;

namespace Tavern.Core.Bots.Peoples.Musician.MusicianStates
{
    public class MusicIdle : _AMusStates
    {
        private readonly Transform _handHolder;
        private readonly Transform _guitar;

        public MusicIdle(MusicBehaviour musician, Transform handHolder, Transform guitar)
            : base(musician)
        {
            _handHolder = handHolder;
            _guitar = guitar;
        }

        public override void OnEnable(bool resetLifeTime = true)
        {
            _guitar.parent = _handHolder;
            // Zeroes both local position and local rotation so the guitar sits exactly on the
            // holder.
            _guitar.localPosition = _guitar.localEulerAngles = Vector3.zero;
            Musician.PlayAnimation(MusicAnimationTypes.Idle.ToString());
        }

        public override void Update()
        {
            Musician.AnimationMixerTick();
        }

        public override void Play()
        {
            Musician.SetState(Musician.StatePlay);
        }

        public override void OnDestoy()
        {
        }
    }

    public class MusicPlay : _AMusStates
    {
        private float _timeToWork;
        private readonly float _addLife;

        private GameObject _soundPlaying;
        private bool _pause;
        private readonly Transform _handHolder;
        private readonly Transform _guitar;

        public MusicPlay(MusicBehaviour musician, Transform handHolder, Transform guitar, Resources.XmlProtocols.MusicianParams mParams)
            : base(musician)
        {
            _handHolder = handHolder;
            _guitar = guitar;
            _timeToWork = mParams.PlayTime;
            _addLife = mParams.AddLifePercent;
        }

        public override void OnEnable(bool resetLifeTime = true)
        {
            Musician.PlayAnimation(MusicAnimationTypes.Playing.ToString());

            _guitar.parent = _handHolder;
            _guitar.localPosition = _guitar.localEulerAngles = Vector3.zero;
            _soundPlaying = Links.Instance.Main.PlaySpecialRoomSound(Tavern.Collections.RoomSoundsCollection.MusianSong);

            GameStream.DispatchEvent(GameStreamEvent.MusicianPlaying, null);

            // Sets the achievement flag when CustomersCountOnMusicStart is at least the win value
            // returned for 14. The counter is zeroed either way.
            if (Core.Resources.GlobalParameters.Instance.CustomersCountOnMusicStart >=
                Links.Instance.Main.GetWinValueOfAch(14))
            {
                ProfileManager.Instance.CurrentProfile.Ach14_PlayMusic = true;
            }
            Core.Resources.GlobalParameters.Instance.CustomersCountOnMusicStart = 0;
        }

        public override void Update()
        {
            Musician.AnimationMixerTick();

            // deltaTime is 0 while timeScale is 0, so the countdown also stops during a pause.
            _timeToWork -= Time.deltaTime;
            

            // The _pause flag makes Pause and Play run once per change of time scale rather than
            // on every frame.
            if (Time.timeScale == 0)
            {
                if (!_pause)
                {
                    _pause = true;
                    AudioSource audio = _soundPlaying.GetComponent<AudioSource>();
                    audio.Pause();
                }
            }
            else
            {
                if (_pause)
                {
                    _pause = false;
                    AudioSource audio = _soundPlaying.GetComponent<AudioSource>();
                    audio.Play();
                }
            }
            
            
            // This runs on the frame the time reaches zero. PlayingDone switches to idle, so this
            // state does not reach the block again.
            if (_timeToWork <= 0)
            {
                UnityEngine.Object.Destroy(_soundPlaying);
                Musician.PlayingDone();
                Links.Instance.Main.StopPlaySpecialRoomSound();
                GameStream.DispatchEvent(GameStreamEvent.MusicianStopPlaying, null);
            }
        }

        public override void Play()
        {
        }

        public override void OnDestoy()
        {
            // The check also passes over a sound that was already destroyed, because Unity objects
            // compare equal to null after destruction.
            if (_soundPlaying != null)
                UnityEngine.Object.Destroy(_soundPlaying);
        }
    }

    public abstract class _AMusStates : IActions, IMusActions
    {
        protected readonly MusicBehaviour Musician;

        protected _AMusStates(MusicBehaviour musician)
        {
            Musician = musician;
        }



        private string ProtocolCorruptedMess(string methodName)
        {
            // For example, calling Idle on MusicPlay logs ">> STATES COOK PROTOCOL: is forbiden to
            // call Idle from MusicPlay state".
            return ">> STATES COOK PROTOCOL: is forbiden to call " + methodName + " from " + GetType().Name + " state";
        }


        //---------------------------------------------
        public virtual void OnEnable(bool resetLifeTime=true)
        {
        }

        public virtual void OnDisable()
        {
        }

        public virtual void Update()
        {
        }

        public virtual void OnDestoy()
        {
        }

        public virtual void OnDestroy()
        {
        }
        //---------------------------------------------


        public virtual void Idle()
        {
            Debug.LogException(new Exception(ProtocolCorruptedMess(MethodBase.GetCurrentMethod().Name)));
        }

        public virtual void Play()
        {
            Debug.LogException(new Exception(ProtocolCorruptedMess(MethodBase.GetCurrentMethod().Name)));
        }

    }
}
