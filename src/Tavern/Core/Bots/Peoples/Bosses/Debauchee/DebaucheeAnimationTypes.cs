/*
 * Enumerates the Debauchee boss's animations, numbered 0 to 2 in order.
 */
namespace Tavern.Core.Bots.Peoples.Bosses.Debauchee
{
    public enum DebaucheeAnimationTypes
    {
        Idle,
        Action,
        Walk
    }
}
