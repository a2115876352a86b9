/*
 * Selects the Normal or Half wrap mode. Normal is 0 and is the default.
 */
namespace Tavern.Core.Localizator
{
    public enum WrapType
    {
        Normal,
        Half
    }
}
