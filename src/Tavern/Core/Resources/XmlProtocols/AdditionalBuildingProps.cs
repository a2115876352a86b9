using System;
using System.Xml.Serialization;

namespace Tavern.Core.Resources.XmlProtocols
{
    /// <summary>
    /// A mini-game building: Type 1..5 (Farm, Klondike, Kitchen, Paddock, Dragons). LevelPrize
    /// holds the gold per kitchen round in its type attributes.
    /// </summary>
    [Serializable]
    public class AdditionalBuildingProps
    {
        [XmlAttribute("type")]
        public int Type { get; set; }

        [XmlAttribute("availableAfterLevel")]
        public int AvailableAfterLevel { get; set; }

        [XmlAttribute("entryPrice")]
        public int EntryPrice { get; set; }

        [XmlAttribute("entryStars")]
        public int EntryStars { get; set; }

        [XmlAttribute("winGold")]
        public int WinGold { get; set; }

        [XmlAttribute("levelTime")]
        public int LevelTime { get; set; }

        [XmlAttribute("sleepTime")]
        public int SleepTime { get; set; }

        [XmlElement("Coords")]
        public Coords Coords { get; set; }

        [XmlArray("LevelPrize")]
        [XmlArrayItem("Prize", typeof(TypeAttribute))]
        public TypeAttribute[] LevelPrize { get; set; } = new TypeAttribute[0];
    }
}
