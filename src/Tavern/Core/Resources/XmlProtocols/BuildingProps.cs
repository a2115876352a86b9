using System;
using System.Xml.Serialization;

namespace Tavern.Core.Resources.XmlProtocols
{
    /// <summary>
    /// A building of levels: Type is the room type (BarrelTypes), LevelToUnlock the index of its
    /// first level.
    /// </summary>
    [Serializable]
    public class BuildingProps
    {
        [XmlAttribute("type")]
        public int Type { get; set; }

        [XmlAttribute("levelToUnlock")]
        public int LevelToUnlock { get; set; }

        [XmlElement("Coords")]
        public Coords Coords { get; set; }

        [XmlArray("Levels")]
        [XmlArrayItem("Level", typeof(LevelProps))]
        public LevelProps[] Levels { get; set; } = new LevelProps[0];
    }
}
