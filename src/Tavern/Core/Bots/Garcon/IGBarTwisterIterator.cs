namespace Tavern.Core.Bots.Garcon
{
    /// <summary>
    /// The bar twister, where the waiter leaves order slips for the cook.
    /// </summary>
    public interface IGBarTwisterIterator : IGarconIterable, IG3DObjects
    {
    }
}
