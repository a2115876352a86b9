/*
 * Marks an object the garcon can iterate over, listing its secondary iterations as System.Type
 * values.
 */
using UnityEngine;

namespace Tavern.Core.Bots.Garcon
{
    public interface IGarconIterable
    {
        System.Collections.Generic.List<System.Type> SecondaryIterations
        {
            get;
        }
    }
}
