/*
 * Gives the garcon behaviour methods that take targets and throw bar food, plus a settable slot
 * for the object it carries.
 */
using UnityEngine;

namespace Tavern.Core.Bots.Garcon
{
    public interface IGarconBehaviour : IBotBehaviour
    {
        void AddTarget(IGarconIterable targetIterable);

        void ThrowBarFood(IGarconIterable type);
    }

    public interface IGarconCarrier
    {
        GameObject CarryingGameObject
        {
            get;
            set;
        }
    }
}
