/*
 * Exposes a bot's current state as read-only and its previous state as settable.
 */
using UnityEngine;

namespace Tavern.Core.Bots
{
    public interface IBotBehaviour
    {
        IActions CurrentState
        {
            get;
        }

        IActions PreviousState
        {
            get;
            set;
        }
    }
}
