/*
 * Declares IDebaucheeActions, an IActions that adds no members.
 */
namespace Tavern.Core.Bots.Peoples.Bosses.Debauchee.DebaucheeStates
{
    public interface IDebaucheeActions : IActions
    {
    }
}
