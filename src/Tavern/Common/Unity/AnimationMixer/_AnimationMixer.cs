using System.Collections.Generic;
using eSavca.Observer;
using eSavca.Observer.Unity;
using UnityEngine;

namespace Tavern.Common.Unity.AnimationMixer
{
    /// <summary>
    /// Plays the clips of IAnimationMixer pairs on the Animation component by the pair's type name.
    /// A pair's second clip, when it has one, alternates with the first each time one ends.
    /// </summary>
    public abstract class _AnimationMixer : EMonoObject
    {
        private const string SecondClipSuffix = "_2";

        private readonly Dictionary<string, IAnimationMixer> _mixers = new Dictionary<string, IAnimationMixer>();
        private string _currentType;
        private bool _loop;

        protected Animation AnimationObject { get; private set; }

        protected string CurrentPlayingAnimation { get; private set; }

        protected void Initialize(List<IAnimationMixer> mixers)
        {
            // Inactive children count too: a boss entering later (the thief) is set up while hidden.
            AnimationObject = GetComponentsInChildren<Animation>(true)[0];
            foreach (var mixer in mixers)
            {
                string name = mixer.Type.ToString();
                _mixers[name] = mixer;
                if (mixer.AnimClip1 != null) AnimationObject.AddClip(mixer.AnimClip1, name);
                if (mixer.AnimClip2 != null) AnimationObject.AddClip(mixer.AnimClip2, name + SecondClipSuffix);
            }
        }

        public void PlayAnimation(string name)
        {
            PlayAnimation(name, false);
        }

        /// <summary>
        /// loop keeps the first clip running, e.g. for work and walk cycles.
        /// </summary>
        public void PlayAnimation(string name, bool loop)
        {
            _currentType = name;
            _loop = loop;
            Play(name);
        }

        /// <summary>
        /// length receives the clip's length.
        /// </summary>
        public void PlayAnimation(string name, ref float length)
        {
            PlayAnimation(name);
            length = AnimationObject[name].length;
        }

        /// <summary>
        /// The walk clip runs looped; the path follower blends it in and out by speed.
        /// </summary>
        public void PrepareAnimationForPathFinder(string name)
        {
            PlayAnimation(name, true);
        }

        /// <summary>
        /// The art's clips call this with their events; the bot hears "AnimationTalk:" and the event's string.
        /// </summary>
        public void AnimationTalk(AnimationEvent animationEvent)
        {
            OnEventHandler(this, new ERespond("AnimationTalk:" + animationEvent.stringParameter, animationEvent.floatParameter));
        }

        public void AnimationMixerTick()
        {
            if (_currentType == null || AnimationObject.isPlaying) return;
            IAnimationMixer mixer;
            bool hasSecond = _mixers.TryGetValue(_currentType, out mixer) && mixer.AnimClip2 != null;
            Play(hasSecond && CurrentPlayingAnimation == _currentType ? _currentType + SecondClipSuffix : _currentType);
        }

        private void Play(string clipName)
        {
            CurrentPlayingAnimation = clipName;
            AnimationObject[clipName].wrapMode = _loop ? WrapMode.Loop : WrapMode.Once;
            AnimationObject.Play(clipName);
        }
    }
}
