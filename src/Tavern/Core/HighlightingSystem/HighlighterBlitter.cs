using UnityEngine;

namespace Tavern.Core.HighlightingSystem
{
    /// <summary>
    /// Low level delegates. Do not use them in your code
    /// </summary>
    public delegate void HighlightingEventHandler(bool state, bool zWrite);
}
