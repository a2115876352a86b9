/*
 * Maps a table's Default and Upgrade variants, each a DefaultTable, with no depth attribute,
 * unlike UpgradableItem.
 */
using System;
using System.Xml.Serialization;

namespace Tavern.Core.Resources.XmlProtocols
{
    [Serializable]
    public class UpgradableTable
    {
        [XmlElement("Default")]
        public DefaultTable Default { get; set; }

        [XmlElement("Upgrade")]
        public DefaultTable Upgrade { get; set; }
    }
}
