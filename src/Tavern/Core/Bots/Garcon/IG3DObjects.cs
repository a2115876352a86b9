/*
 * Adds a world position for the garcon's mark to an iterable target.
 */
using UnityEngine;

namespace Tavern.Core.Bots.Garcon
{
    public interface IG3DObjects : IGarconIterable
    {
        Vector3 GarconMarkPosition
        {
            get;
        }
    }
}
