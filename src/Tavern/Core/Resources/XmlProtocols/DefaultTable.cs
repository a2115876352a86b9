using System;
using System.Xml.Serialization;

namespace Tavern.Core.Resources.XmlProtocols
{
    /// <summary>
    /// Table art for the three table types; Bonus, Price and AvailableOnLevel are read on the
    /// Upgrade variant only.
    /// </summary>
    [Serializable]
    public class DefaultTable
    {
        [XmlAttribute("bundleLinkType0")]
        public string BundleLinkType0 { get; set; }

        [XmlAttribute("bundleLinkType1")]
        public string BundleLinkType1 { get; set; }

        [XmlAttribute("bundleLinkType2")]
        public string BundleLinkType2 { get; set; }

        [XmlElement("Bonus")]
        public ComponentBonus Bonus { get; set; }

        [XmlAttribute("price")]
        public int Price { get; set; }

        [XmlAttribute("availableOnLevel")]
        public int AvailableOnLevel { get; set; }
    }
}
