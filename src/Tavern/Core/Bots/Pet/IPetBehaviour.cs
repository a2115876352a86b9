/*
 * Adds a garbage-burning action to the pet's bot behaviour.
 */
using UnityEngine;

namespace Tavern.Core.Bots.Pet
{
    public interface IPetBehaviour : IBotBehaviour
    {
        void BurnGarbage();
    }
}
