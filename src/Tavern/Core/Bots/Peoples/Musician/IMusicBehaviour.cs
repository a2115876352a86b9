/*
 * Declares IMusicBehaviour, an IBotBehaviour that adds no members.
 */
namespace Tavern.Core.Bots.Peoples.Musician
{
    public interface IMusicBehaviour : IBotBehaviour
    {
    }
}
