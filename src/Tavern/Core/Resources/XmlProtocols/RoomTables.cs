using System;
using System.Xml.Serialization;

namespace Tavern.Core.Resources.XmlProtocols
{
    /// <summary>
    /// A table place; Type 0..2 picks the table art (normal rooms only).
    /// </summary>
    [Serializable]
    public class RoomTables
    {
        [XmlAttribute("type")]
        public int Type { get; set; }

        [XmlElement("Coords")]
        public Coords Coords { get; set; }

        [XmlAttribute("angle")]
        public float Angle { get; set; }
    }
}
