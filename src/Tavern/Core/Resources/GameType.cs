/*
 * Distinguishes trial, standard and collector's games. Trial is the default, 0.
 */
namespace Tavern.Core.Resources
{
    public enum GameType
    {
        Trial,
        Standard,
        Collectors
    }
}
