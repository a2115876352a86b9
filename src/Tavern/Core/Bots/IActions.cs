/*
 * Defines the lifecycle of every bot state. OnEnable's flag defaults to true.
 */
using Tavern.Common.Unity;

namespace Tavern.Core.Bots
{
    public interface IActions
    {
        void OnEnable(bool resetLifeTime = true);

        void OnDisable();

        void Update();

        void OnDestoy();
    }
}
