/*
 * Declares ICookBehaviour, an IBotBehaviour that adds no members.
 */
namespace Tavern.Core.Bots.Peoples.Cook
{
    public interface ICookBehaviour : IBotBehaviour
    {
    }
}
