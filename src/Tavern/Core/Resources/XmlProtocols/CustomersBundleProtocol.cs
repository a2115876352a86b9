/*
 * XmlSerializer mapping for the <CustomersData> document that GlobalParameters loads from
 * Customers.xml into CustomersData. It holds customer and boss lists plus the Musician and Buffs
 * elements.
 */
using System;
using System.Xml.Serialization;

namespace Tavern.Core.Resources.XmlProtocols
{
    [Serializable]
    [XmlRoot("CustomersData")]
    public class CustomersBundleProtocol : IProtocol
    {
        [XmlArray("Customers")]
        [XmlArrayItem("Customer", typeof(Customer))]
        public Customer[] Customers { get; set; }

        /// <summary>
        /// Each &lt;Boss&gt; element is read as BossExtended, so it carries the inherited type and
        /// bundleLink attributes as well as the extended timing ones.
        /// </summary>
        [XmlArray("Bosses")]
        [XmlArrayItem("Boss", typeof(BossExtended))]
        public BossExtended[] Bosses { get; set; }

        [XmlElement("Musician")]
        public MusicianParams Musician { get; set; }

        [XmlElement("Buffs")]
        public BuffsParam Buffs { get; set; }
    }

    [Serializable]
    public class MusicianParams
    {
        /// <summary>
        /// Attribute names differ from property names here: playingTime maps to PlayTime and
        /// addingLife maps to AddLifePercent.
        /// </summary>
        [XmlAttribute("playingTime")]
        public float PlayTime { get; set; }

        [XmlAttribute("addingLife")]
        public float AddLifePercent { get; set; }
    }

    [Serializable]
    public class BuffsParam
    {
        /// <summary>
        /// Eight float attributes, each read under the name in its XmlAttribute; an absent one
        /// stays 0.
        /// </summary>
        [XmlAttribute("childToPeasant")]
        public float ChildToPeasant { get; set; }

        [XmlAttribute("knightToPeasant")]
        public float KnightToPeasant { get; set; }

        [XmlAttribute("peasantToChild")]
        public float PeasantToChild { get; set; }

        [XmlAttribute("eliteToChild")]
        public float EliteToChild { get; set; }

        [XmlAttribute("childToElite")]
        public float ChildToElite { get; set; }

        [XmlAttribute("knightToElite")]
        public float KnightToElite { get; set; }

        [XmlAttribute("peasantToKnight")]
        public float PeasantToKnight { get; set; }

        [XmlAttribute("eliteToKnight")]
        public float EliteToKnight { get; set; }
    }

    [Serializable]
    public class Boss
    {
        [XmlAttribute("type")]
        public int Type { get; set; }

        [XmlAttribute("bundleLink")]
        public string BundleLink { get; set; }
    }

    /// <summary>
    /// Only the extended attributes are declared here; type and bundleLink are inherited from Boss.
    /// </summary>
    [Serializable]
    public class BossExtended : Boss
    {
        /// <summary>
        /// orderTime and eatingTime are ints, so a value such as 1.5 fails deserialization, which
        /// XmlWorker reports as failed. peaceTime is a float and accepts it.
        /// </summary>
        [XmlAttribute("orderTime")]
        public int OrderTime { get; set; }

        [XmlAttribute("eatingTime")]
        public int EatingTime { get; set; }

        [XmlAttribute("peaceTime")]
        public float PeaceTime { get; set; }

        [XmlAttribute("poisonFoodFrequency")]
        public int PoisonFoodFreq { get; set; }

        /// <summary>
        /// teleportingFrequency maps to ThiefTeleportingFrq, waitAndSteal to ThiefDelayBeforeSteal
        /// and paying to RogueBossPaying.
        /// </summary>
        [XmlAttribute("teleportingFrequency")]
        public int ThiefTeleportingFrq { get; set; }

        [XmlAttribute("waitAndSteal")]
        public int ThiefDelayBeforeSteal { get; set; }

        [XmlAttribute("paying")]
        public int RogueBossPaying { get; set; }
    }
}
