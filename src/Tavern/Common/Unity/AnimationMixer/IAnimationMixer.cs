/*
 * Describes an animation mixer by an Enum-typed key and a pair of Unity animation clips.
 */
using System;
using UnityEngine;

namespace Tavern.Common.Unity.AnimationMixer
{
    public interface IAnimationMixer
    {
        Enum Type { get; }
        AnimationClip AnimClip1 { get; }
        AnimationClip AnimClip2 { get; }
    }
}
