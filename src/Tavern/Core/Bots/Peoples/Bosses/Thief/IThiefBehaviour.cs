/*
 * Declares IThiefBehaviour, an IBotBehaviour that adds no members.
 */
namespace Tavern.Core.Bots.Peoples.Bosses.Thief
{
    public interface IThiefBehaviour : IBotBehaviour
    {
    }
}
