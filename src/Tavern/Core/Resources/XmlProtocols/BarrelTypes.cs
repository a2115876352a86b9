namespace Tavern.Core.Resources.XmlProtocols
{
    /// <summary>
    /// Keys of GlobalParameters.RoomTypeContent.
    /// </summary>
    public enum BarrelTypes
    {
        Eatery = 0,
        Barshop = 1,
        Tavern = 2
    }
}
