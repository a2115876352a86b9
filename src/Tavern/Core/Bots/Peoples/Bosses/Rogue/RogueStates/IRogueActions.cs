using UnityEngine;

namespace Tavern.Core.Bots.Peoples.Bosses.Rogue.RogueStates
{
    /// <summary>
    /// The Rogue's state contract: all six methods also appear in ICustomerActions, covering
    /// readiness, ordering, eating and table cleaning.
    /// </summary>
    interface IRogueActions : IActions
    {
        bool IsReadyForIteration();

        void CallSecondObjects();

        int MakeOrder();

        void StartEat();

        void RequestCleanTable();

        void OnTableClear();
    }
}
