/*
 * Mixer base whose parameterless Initialize hands every element of AnimationsList, cast to
 * IAnimationMixer, to the inherited Initialize overload in list order.
 */
using System;
using System.Collections.Generic;
using Tavern.Common.Unity.AnimationMixer;

namespace Tavern.Common.Unity.AnimationMixer
{
    public abstract class _AnimationCollector<T> : _AnimationMixer
    {
        public List<T> AnimationsList;


        public void Initialize()
        {
            var animMixer = new List<IAnimationMixer>(AnimationsList.Count);
            // An element that does not implement IAnimationMixer throws InvalidCastException here;
            // null elements are added as null.
            AnimationsList.ForEach(mixerInterface => animMixer.Add((IAnimationMixer)mixerInterface));
            Initialize(animMixer);
        }
    }
}
