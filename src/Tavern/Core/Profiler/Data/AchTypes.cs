/*
 * Numbers fifteen achievements, from Ach1 at 0 to Ach15 at 14, so each value is one less than its
 * suffix.
 */
namespace Tavern.Core.Profiler.Data
{
    public enum AchTypes
    {
        Ach1,
        Ach2,
        Ach3,
        Ach4,
        Ach5,
        Ach6,
        Ach7,
        Ach8,
        Ach9,
        Ach10,
        Ach11,
        Ach12,
        Ach13,
        Ach14,
        Ach15
    }
}
