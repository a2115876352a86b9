/*
 * Maps an item with an integer depth attribute and Default and Upgrade child variants, each null
 * if missing.
 */
using System;
using System.Xml.Serialization;

namespace Tavern.Core.Resources.XmlProtocols
{
    [Serializable]
    public class UpgradableItem
    {
        [XmlAttribute("depth")]
        public int Depth { get; set; }

        [XmlElement("Default")]
        public UpgradableComponent Default { get; set; }

        [XmlElement("Upgrade")]
        public UpgradableComponent Upgrade { get; set; }
    }
}
