using System;
using System.Xml.Serialization;

namespace Tavern.Core.Resources.XmlProtocols
{
    /// <summary>
    /// Root element "CustomersData", loaded from Customers.xml into GlobalParameters.CustomersData.
    /// </summary>
    [Serializable]
    [XmlRoot("CustomersData")]
    public class CustomersBundleProtocol : IProtocol
    {
        [XmlArray("Customers")]
        [XmlArrayItem("Customer", typeof(Customer))]
        public Customer[] Customers { get; private set; }

        /// <summary>
        /// Each "Boss" item is read as BossExtended, so the base Boss attributes and the extended
        /// ones come from the same element.
        /// </summary>
        [XmlArray("Bosses")]
        [XmlArrayItem("Boss", typeof(BossExtended))]
        public BossExtended[] Bosses { get; private set; }

        [XmlElement("Musician")]
        public MusicianParams Musician { get; private set; }

        [XmlElement("Buffs")]
        public BuffsParam Buffs { get; private set; }
    }

    /// <summary>
    /// Read from the playingTime and addingLife attributes.
    /// </summary>
    [Serializable]
    public class MusicianParams
    {
        [XmlAttribute("playingTime")]
        public float PlayTime { get; private set; }

        [XmlAttribute("addingLife")]
        public float AddLifePercent { get; private set; }
    }

    /// <summary>
    /// Eight float factors, one per attribute, each named for a pair of customer kinds.
    /// </summary>
    [Serializable]
    public class BuffsParam
    {
        [XmlAttribute("childToPeasant")]
        public float ChildToPeasant { get; private set; }

        [XmlAttribute("knightToPeasant")]
        public float KnightToPeasant { get; private set; }

        [XmlAttribute("peasantToChild")]
        public float PeasantToChild { get; private set; }

        [XmlAttribute("eliteToChild")]
        public float EliteToChild { get; private set; }

        [XmlAttribute("childToElite")]
        public float ChildToElite { get; private set; }

        [XmlAttribute("knightToElite")]
        public float KnightToElite { get; private set; }

        [XmlAttribute("peasantToKnight")]
        public float PeasantToKnight { get; private set; }

        [XmlAttribute("eliteToKnight")]
        public float EliteToKnight { get; private set; }
    }

    /// <summary>
    /// Only type and bundleLink; the timing attributes are on BossExtended.
    /// </summary>
    [Serializable]
    public class Boss
    {
        [XmlAttribute("type")]
        public int Type { get; private set; }

        [XmlAttribute("bundleLink")]
        public string BundleLink { get; private set; }
    }

    [Serializable]
    public class BossExtended : Boss
    {
        [XmlAttribute("orderTime")]
        public int OrderTime { get; private set; }

        [XmlAttribute("eatingTime")]
        public int EatingTime { get; private set; }

        [XmlAttribute("peaceTime")]
        public float PeaceTime { get; private set; }

        [XmlAttribute("poisonFoodFrequency")]
        public int PoisonFoodFreq { get; private set; }

        [XmlAttribute("teleportingFrequency")]
        public int ThiefTeleportingFrq { get; private set; }

        [XmlAttribute("waitAndSteal")]
        public int ThiefDelayBeforeSteal { get; private set; }

        [XmlAttribute("paying")]
        public int RogueBossPaying { get; private set; }
    }
}
