/*
 * Serializable struct, filled in the Inspector, that pairs a rogue animation type with two clips.
 * Callers read these through the explicit IAnimationMixer members.
 */
using System;
using Tavern.Common.Unity.AnimationMixer;
using UnityEngine;

namespace Tavern.Core.Bots.Peoples.Bosses.Rogue
{
  [Serializable]
  public struct RogueAnimationCollector : IAnimationMixer
  {
    [SerializeField]
    RogueAnimationTypes AnimationType;
    [SerializeField]
    AnimationClip AnimationClip1;
    [SerializeField]
    AnimationClip AnimationClip2;

    Enum IAnimationMixer.Type { get{ return AnimationType; } }
    AnimationClip IAnimationMixer.AnimClip1 { get { return AnimationClip1; } }
    AnimationClip IAnimationMixer.AnimClip2 { get { return AnimationClip2; } }
  }

}
