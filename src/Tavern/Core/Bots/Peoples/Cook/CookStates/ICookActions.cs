/*
 * The cook's state contract, adding idle, work and a forced stop of work.
 */
namespace Tavern.Core.Bots.Peoples.Cook.CookStates
{
    interface ICookActions : IActions
    {
        void Idle();

        void Work();

        void ForceStopWork();
    }
}
