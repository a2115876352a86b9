using System;
using System.Xml.Serialization;

namespace Tavern.Core.Resources.XmlProtocols
{
    /// <summary>
    /// A room object placed on the floor and turned by Angle (bench, broom, drinks).
    /// </summary>
    [Serializable]
    public class PlacedComponent : DefaultComponentWithCoords
    {
        [XmlAttribute("angle")]
        public float Angle { get; set; }

        [XmlElement("Bonus")]
        public ComponentBonus Bonus { get; set; }
    }
}
