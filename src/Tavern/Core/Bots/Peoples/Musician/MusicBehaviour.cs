/*
 * Musician bot. A serializable struct pairs an animation type with two clips for the mixer, and
 * the behaviour switches between an idle state and a playing state. Initialize must run first: it
 * sets up the collector, builds both states, enters idle and subscribes to the button. A click
 * blocks the button and asks the current state to play. When playing ends, PlayingDone returns to
 * idle, then shrinks the musician and destroys it.
 */
using Tavern.Common.Unity.AnimationMixer;
using Tavern.Common.Unity.Utils;
using Tavern.Core.Bots.Peoples.Musician.MusicianStates;
using Tavern.Core.Resources.XmlProtocols;
using UnityEngine;
using UnityEngine.UI;

namespace Tavern.Core.Bots.Peoples.Musician
{
    [System.Serializable]
    public struct MusicAnimationCollector : IAnimationMixer
    {
        [SerializeField]
        private MusicAnimationTypes AnimationType;
        [SerializeField]
        private AnimationClip AnimationClip1;
        [SerializeField]
        private AnimationClip AnimationClip2;
        System.Enum IAnimationMixer.Type
        {
            get
            {
                return AnimationType;
            }
        }
        AnimationClip IAnimationMixer.AnimClip1
        {
            get
            {
                return AnimationClip1;
            }
        }
        AnimationClip IAnimationMixer.AnimClip2
        {
            get
            {
                return AnimationClip2;
            }
        }
    }
    public class MusicBehaviour : _AnimationCollector<MusicAnimationCollector>, IBotBehaviour, IMusicBehaviour
    {
        [SerializeField]
        private MusBtn _btn;

        [SerializeField]
        private Transform _rightHandHolder;

        [SerializeField]
        private Transform _leftHandHolder;

        [SerializeField]
        private Transform _guitar;

        [SerializeField]
        private GameObject _fxDissapear;

        protected override void OnEventHandler(object sender, eSavca.Observer.ERespond e)
        {
            switch (e.Type)
            {
                case "MusBtn:Clicked":
                    // The button is blocked first, so later clicks are ignored. MusicPlay.Play
                    // does nothing, which means only a click while idle starts the song.
                    _btn.Block = true;
                    ((_AMusStates)CurrentState).Play();
                    break;
            }
        }

        #region IBotBehaviour

        public IActions CurrentState { get; private set; }

        public IActions PreviousState { get; set; }

        public MusicIdle StateIdle { get; private set; }
        public MusicPlay StatePlay { get; private set; }

        #endregion

        #region IMusicBehaviour

        public void Initialize(MusicianParams mParams)
        {
            Initialize();

            StateIdle = new MusicIdle(this, _rightHandHolder, _guitar);
            StatePlay = new MusicPlay(this, _leftHandHolder, _guitar, mParams);

            //---------------------------------------------
            SetState(StateIdle);
            _btn.AddEventListener(OnEventHandler);
            //---------------------------------------------
        }

        #endregion

        /// <summary>
        /// Enters the new state through OnEnable without calling OnDisable on the old state.
        /// </summary>
        protected internal void SetState(_AMusStates state)
        {
            CurrentState = state;
            CurrentState.OnEnable();
        }

        protected internal void PlayingDone()
        {
            SetState(StateIdle);

            // After a 0.5 s delay it spawns the effect and starts a 0.25 s shrink to zero.
            // Destruction comes 0.5 s after that callback, about 1 s after PlayingDone.
            StartCoroutine(Common.Unity.Utils.Utils.SecondsMethod(0.5f, () =>
            {
                GameObject go = Instantiate(_fxDissapear);
                Vector3 pos = transform.position;
                // The effect takes the musician's x and z but sits at a fixed height of 2.
                pos.y = 2;
                go.transform.position = pos;
                iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.25f));
                Destroy(gameObject, 0.5f);
            }));

        }

        private void Update()
        {
            // The null check covers frames that run before Initialize.
            if (CurrentState != null) CurrentState.Update();
        }

        private void OnDestroy()
        {
            _btn.RemoveEventListener(OnEventHandler);

            if (CurrentState != null) CurrentState.OnDestoy();
        }
    }
}
