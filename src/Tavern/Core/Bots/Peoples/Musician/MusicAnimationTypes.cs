/*
 * Enumerates the musician's animations: Idle is 0 and Playing is 1.
 */
namespace Tavern.Core.Bots.Peoples.Musician
{
    public enum MusicAnimationTypes
    {
        Idle,
        Playing
    }
}
