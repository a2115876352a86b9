using System;
using System.Xml.Serialization;

namespace Tavern.Core.Resources.XmlProtocols
{
    /// <summary>
    /// Collection.Type is the collection (1..11) whose piece the first star gives; 0 gives gold.
    /// </summary>
    [Serializable]
    public class StarsProps
    {
        [XmlElement("Collection")]
        public TypeAttribute Collection { get; set; }

        [XmlElement("GoldForTheStar")]
        public StarsGold GoldForTheStar { get; set; }
    }
}
