/*
 * Serializable record pairing a cook animation type with two clips, set in the Unity inspector. It
 * is read only through explicit IAnimationMixer members, so it is handled through the same
 * interface as the other bots' collectors. Type returns the tag boxed as an Enum.
 */
using System;
using Tavern.Common.Unity.AnimationMixer;
using UnityEngine;

namespace Tavern.Core.Bots.Peoples.Cook
{
    [Serializable]
    public struct CookAnimationCollector : IAnimationMixer
    {
        [SerializeField] private CookAnimationTypes AnimationType;
        [SerializeField] private AnimationClip AnimationClip1;
        [SerializeField] private AnimationClip AnimationClip2;

        #region IAnimationMixer impl

        Enum IAnimationMixer.Type
        {
            get { return AnimationType; }
        }

        AnimationClip IAnimationMixer.AnimClip1
        {
            get { return AnimationClip1; }
        }

        AnimationClip IAnimationMixer.AnimClip2
        {
            get { return AnimationClip2; }
        }

        #endregion
    }
}
