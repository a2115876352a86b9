using System;
using System.Xml.Serialization;

namespace Tavern.Core.Resources.XmlProtocols
{
    /// <summary>
    /// One variant of an upgradable object; Bonus, Price and AvailableOnLevel (stars needed) are
    /// read on the Upgrade variant only.
    /// </summary>
    [Serializable]
    public class UpgradableComponent : DefaultComponentWithCoords
    {
        [XmlElement("Bonus")]
        public ComponentBonus Bonus { get; set; }

        [XmlAttribute("price")]
        public int Price { get; set; }

        [XmlAttribute("availableOnLevel")]
        public int AvailableOnLevel { get; set; }
    }
}
