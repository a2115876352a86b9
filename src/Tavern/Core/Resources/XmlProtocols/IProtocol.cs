namespace Tavern.Core.Resources.XmlProtocols
{
    /// <summary>
    /// Marker for the classes XmlWorker deserializes; only the runtime type is used.
    /// </summary>
    public interface IProtocol
    {
    }
}
