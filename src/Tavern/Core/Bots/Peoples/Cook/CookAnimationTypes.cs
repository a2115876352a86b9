/*
 * Enumerates the cook's animations: Idle is 0 and Working is 1.
 */
namespace Tavern.Core.Bots.Peoples.Cook
{
    public enum CookAnimationTypes
    {
        Idle,
        Working
    }
}
