/*
 * Serializable record that pairs a thief animation type with two animation clips, filled in
 * through the Unity inspector. It is exposed only through explicit IAnimationMixer members, so it
 * can be handled through the same interface as other bots' collectors. Type returns the tag boxed
 * as an Enum.
 */
using System;
using Tavern.Common.Unity.AnimationMixer;
using UnityEngine;

namespace Tavern.Core.Bots.Peoples.Bosses.Thief
{
    [Serializable]
    public struct ThiefAnimationCollector :  IAnimationMixer
    {
        [SerializeField] private ThiefAnimationTypes AnimationType;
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
