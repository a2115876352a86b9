/*
 * The pet's state contract, adding idle and burning everything.
 */
namespace Tavern.Core.Bots.Pet.PetStates
{
    interface IPetActions : IActions
    {
        void Idle();

        void BurnAll();
    }
}
