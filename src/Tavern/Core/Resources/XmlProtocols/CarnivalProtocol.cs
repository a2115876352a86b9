/*
 * XmlSerializer mapping for the <Carnival> document: a lifes attribute, component and food
 * elements, customer and table lists, and the GoldPrize element.
 */
using System;
using System.Xml.Serialization;

namespace Tavern.Core.Resources.XmlProtocols
{
    [Serializable]
    [XmlRoot("Carnival")]
    public class CarnivalProtocol : IProtocol
    {
        [XmlAttribute("lifes")]
        public int Lifes { get; set; }

        [XmlElement("Dish")]
        public DefaultComponent Dish { get; set; }

        [XmlElement("GarbageCollector")]
        public DefaultComponentWithCoords GarbageCollector { get; set; }

        [XmlElement("FoodLeftovers")]
        public DefaultComponent FoodLeftOvers { get; set; }

        /// <summary>
        /// Element MeatMachine maps to Meat and FoodLeftovers maps to FoodLeftOvers; the XML names,
        /// not the property names, must match the files.
        /// </summary>
        [XmlElement("MeatMachine")]
        public FoodCarnival Meat { get; set; }

        [XmlElement("Beer")]
        public FoodCarnival Beer { get; set; }

        [XmlElement("Popcorn")]
        public FoodCarnival Popcorn { get; set; }

        /// <summary>
        /// Each &lt;Customer&gt; inside &lt;Customers&gt; becomes a CustomerProps, and each
        /// &lt;Table&gt; inside &lt;Tables&gt; becomes a RoomTables.
        /// </summary>
        [XmlArrayItem("Customer", typeof(CustomerProps))]
        [XmlArray("Customers")]
        public CustomerProps[] CustomerProps { get; set; }

        [XmlArray("Tables")]
        [XmlArrayItem("Table", typeof(RoomTables))]
        public RoomTables[] Table { get; set; }

        [XmlElement("GoldPrize")]
        public PrizeCarnival GoldPrizeEndLevel { get; set; }
    }

    [Serializable]
    public class PrizeCarnival
    {
        [XmlAttribute("heart1")]
        public int Heart1Left { get; set; }

        [XmlAttribute("heart2")]
        public int Heart2Left { get; set; }

        [XmlAttribute("heart3")]
        public int Heart3Left { get; set; }
    }

    [Serializable]
    public class FoodCarnival
    {
        /// <summary>
        /// A float, so fractional values such as 2.5 parse; an unparsable value makes the whole
        /// deserialization fail.
        /// </summary>
        [XmlAttribute("timeToCook")]
        public float CookTime { get; set; }
    }
}
