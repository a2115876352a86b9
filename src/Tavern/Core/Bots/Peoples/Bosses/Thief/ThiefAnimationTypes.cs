/*
 * Enumerates the Thief boss's animations: Idle is 0 and Action is 1.
 */
namespace Tavern.Core.Bots.Peoples.Bosses.Thief
{
    public enum ThiefAnimationTypes
    {
        Idle,
        Action
    }
}
