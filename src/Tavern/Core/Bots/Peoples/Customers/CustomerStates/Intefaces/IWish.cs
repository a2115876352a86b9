namespace Tavern.Core.Bots.Peoples.Customers.CustomerStates.Intefaces
{
    /// <summary>
    /// Marks a state in which the customer shows a wish bubble.
    /// </summary>
    public interface IWish
    {
    }
}
