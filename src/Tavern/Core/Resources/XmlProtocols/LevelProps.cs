using System;
using System.Xml.Serialization;

namespace Tavern.Core.Resources.XmlProtocols
{
    /// <summary>
    /// One level on the map: its layout file (relative to the data path), the ingredients it
    /// costs to enter and its star rewards.
    /// </summary>
    [Serializable]
    public class LevelProps
    {
        [XmlAttribute("xmlLink")]
        public string XmlLink { get; set; }

        [XmlAttribute("tomato")]
        public int Tomato { get; set; }

        [XmlAttribute("corn")]
        public int Corn { get; set; }

        [XmlAttribute("carrots")]
        public int Carrots { get; set; }

        [XmlAttribute("cheese")]
        public int Cheese { get; set; }

        [XmlAttribute("egg")]
        public int Egg { get; set; }

        [XmlAttribute("meat")]
        public int Meat { get; set; }

        [XmlElement("Coords")]
        public Coords Coords { get; set; }

        [XmlElement("StarsRewards")]
        public StarsProps StarsRewards { get; set; }
    }
}
