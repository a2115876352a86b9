/*
 * Pairs a deserialization outcome with its result, held as an untyped object.
 */
using System;
using Tavern.Core.Profiler.Data;

namespace Tavern.Core.Profiler
{
    [Serializable]
    public struct DeserializeResult
    {
        public DeserializeResultType Type;
        public Object Data;
    }
}
