/*
 * Holds one GarconAnimationTypes value and two clips set in the inspector, and exposes them only
 * through explicit IAnimationMixer members, so callers can reach them through that interface
 * alone; the animation type is returned boxed as a System.Enum.
 */
using System;
using Tavern.Common.Unity.AnimationMixer;
using UnityEngine;

namespace Tavern.Core.Bots.Garcon
{
    /// <summary>
    /// Inspector-filled pairing of a waiter animation type with its two clips.
    /// </summary>
    [Serializable]
    public struct GarconAnimationCollector : IAnimationMixer
    {
        [SerializeField] private GarconAnimationTypes AnimationType;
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
