/*
 * Maps a room: wrapped Tables and Customers lists, one Boss element, four point lists repeated
 * with no wrapper, and one Drinks element.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Tavern.Core.Resources.XmlProtocols
{
    /// <summary>
    /// Root element "Room": one level layout. BenchForWaiting, Candies, Snacks and Musician are
    /// read only for their count (present or not).
    /// </summary>
    [Serializable]
    [XmlRoot("Room")]
    public class RoomProtocol : IProtocol
    {
        /// <summary>
        /// The wrapper is Tables and each item is Table, while the C# list property itself is named
        /// Table.
        /// </summary>
        [XmlArray("Tables")]
        [XmlArrayItem("Table", typeof(RoomTables))]
        public List<RoomTables> Table { get; set; } = new List<RoomTables>();

        [XmlArray("Customers")]
        [XmlArrayItem("Customer", typeof(CustomerProps))]
        public List<CustomerProps> CustomerProps { get; set; } = new List<CustomerProps>();

        /// <summary>
        /// Boss starts as a new BossProps, so it is never null, even when the file has no Boss
        /// element.
        /// </summary>
        [XmlElement("Boss")]
        public BossProps Boss { get; set; } = new BossProps();

        [XmlElement("BenchForWaiting")]
        public List<Coords> BenchForWaiting { get; set; } = new List<Coords>();

        [XmlElement("Candies")]
        public List<Coords> Candies { get; set; } = new List<Coords>();

        [XmlElement("Snacks")]
        public List<Coords> Snacks { get; set; } = new List<Coords>();

        [XmlElement("Musician")]
        public List<Coords> Musician { get; set; } = new List<Coords>();

        /// <summary>
        /// Drinks, unlike Boss, has no default and is null when the element is missing.
        /// </summary>
        [XmlElement("Drinks")]
        public DrinksProps Drinks { get; set; }
    }
}
