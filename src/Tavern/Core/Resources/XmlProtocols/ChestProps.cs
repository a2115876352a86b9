using System;
using System.Xml.Serialization;

namespace Tavern.Core.Resources.XmlProtocols
{
    /// <summary>
    /// A wardrobe chest: Type 1..9 is the wardrobe item, LevelToUnlock is one-based.
    /// </summary>
    [Serializable]
    public class ChestProps
    {
        [XmlAttribute("type")]
        public int Type { get; set; }

        [XmlAttribute("levelToUnlock")]
        public int LevelToUnlock { get; set; }

        [XmlElement("Coords")]
        public Coords Coords { get; set; }
    }
}
