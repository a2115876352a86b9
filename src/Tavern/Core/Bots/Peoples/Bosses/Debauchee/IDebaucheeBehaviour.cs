/*
 * Adds a way to hand the Debauchee the transform of a dish to poison.
 */
using UnityEngine;

namespace Tavern.Core.Bots.Peoples.Bosses.Debauchee
{
    internal interface IDebaucheeBehaviour : IBotBehaviour
    {
         void SetDishToPoison(Transform dishTransform);
    }
}
