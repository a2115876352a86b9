/*
 * Declares IThiefActions, an IActions that adds no members.
 */
namespace Tavern.Core.Bots.Peoples.Bosses.Thief.ThiefStates
{
    public interface IThiefActions : IActions
    {
    }
}
