/*
 * Serializable inspector record pairing a customer animation type with two clips, exposed to the
 * animation mixer only through IAnimationMixer because its members are explicit interface
 * implementations.
 */
using Tavern.Common.Unity.AnimationMixer;
using System;
using UnityEngine;

namespace Tavern.Core.Bots.Peoples.Customers
{
    [Serializable]
    public struct CustomersAnimationCollector : IAnimationMixer
    {
        [SerializeField] private CustomerAnimationTypes AnimationType;
        [SerializeField] private AnimationClip AnimationClip1;
        [SerializeField] private AnimationClip AnimationClip2;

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
    }
}
