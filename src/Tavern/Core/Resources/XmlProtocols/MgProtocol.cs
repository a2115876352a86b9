/*
 * Reads one Dragons and one Klondike parameter element; either stays null when missing from the
 * file.
 */
using System;
using System.Xml.Serialization;

namespace Tavern.Core.Resources.XmlProtocols
{
    /// <summary>
    /// Root element "MG" of MG.xml.
    /// </summary>
    [Serializable]
    [XmlRoot("MG")]
    public class MgProtocol : IProtocol
    {
        [XmlElement("Dragons")]
        public DragonsParams Dragons { get; set; }

        [XmlElement("Klondike")]
        public KlondikeParams Klondike { get; set; }
    }
}
