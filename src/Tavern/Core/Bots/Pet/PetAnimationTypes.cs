/*
 * Enumerates the pet's animations: Idle is 0 and Burning is 1.
 */
namespace Tavern.Core.Bots.Pet
{
    public enum PetAnimationTypes
    {
        Idle,            
        Burning
    }
}
