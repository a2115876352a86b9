/*
 * A serializable struct, edited in the Unity inspector, that pairs a debauchee animation type with
 * two animation clips and exposes them through IAnimationMixer.
 */
using System;
using Tavern.Common.Unity.AnimationMixer;
using UnityEngine;

namespace Tavern.Core.Bots.Peoples.Bosses.Debauchee
{
    [Serializable]
    public struct DebaucheeAnimationCollector : IAnimationMixer
    {
        [SerializeField]
        DebaucheeAnimationTypes AnimationType;
        [SerializeField]
        AnimationClip AnimationClip1;
        [SerializeField]
        AnimationClip AnimationClip2;

        /// <summary>
        /// Explicit implementation: these members can be reached only through an IAnimationMixer
        /// reference, and the enum value is boxed as Enum.
        /// </summary>
        Enum IAnimationMixer.Type { get { return AnimationType; } }
        AnimationClip IAnimationMixer.AnimClip1 { get { return AnimationClip1; } }
        AnimationClip IAnimationMixer.AnimClip2 { get { return AnimationClip2; } }
    }             
}
