/*
 * FileNotFound is 0, so a default DeserializeResult reports a missing file.
 */
namespace Tavern.Core.Profiler
{
    public enum DeserializeResultType
    {
        FileNotFound,
        FileEmpty,
        Success,
        Error
    }
}
