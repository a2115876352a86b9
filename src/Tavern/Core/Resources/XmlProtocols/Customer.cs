/*
 * Maps one customer kind: the type, the male and female strings, the timing and rate values, the
 * payment, the chance values and the patience bonuses. The PayingByPatience list starts empty, so
 * it is never null after construction, and any elements found in the file are added to it.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Tavern.Core.Resources.XmlProtocols
{
    /// <summary>
    /// One guest kind of Customers.xml: Type 0 peasant, 1 kid, 2 elite, 3 knight. Times are in
    /// seconds, chances in percent.
    /// </summary>
    [Serializable]
    public class Customer
    {
        [XmlAttribute("type")]
        public int Type { get; set; }

        [XmlAttribute("male")]
        public string Male { get; set; }

        [XmlAttribute("female")]
        public string Female { get; set; }

        [XmlAttribute("peaceTime")]
        public float PeaceTime { get; set; }

        /// <summary>
        /// OrderTime is read as an integer while the other times are floats, so a fractional
        /// orderTime in the file makes deserialization fail.
        /// </summary>
        [XmlAttribute("orderTime")]
        public int OrderTime { get; set; }

        [XmlAttribute("eatingTime")]
        public float EatingTime { get; set; }

        [XmlAttribute("loosingPatienceSpeedAngered")]
        public float LoosingPatienceSpeedAngered { get; set; }

        [XmlAttribute("screamFrequency")]
        public float ScreamFrequency { get; set; }

        [XmlAttribute("paying")]
        public int Paying { get; set; }

        [XmlAttribute("breakTheChairChance")]
        public int BreakTheChairChance { get; set; }

        [XmlAttribute("messChance")]
        public int MessChance { get; set; }

        [XmlAttribute("orderSnaksChance")]
        public int OrderSnaksChance { get; set; }

        [XmlAttribute("sweetsRequireChance")]
        public int SweetsRequireChance { get; set; }

        /// <summary>
        /// The bonuses are repeated PayingByPatience elements placed directly under Customer, with
        /// no wrapper element.
        /// </summary>
        [XmlElement("PayingByPatience")]
        public List<PatienceBonus> PayingByPatience { get; set; } = new List<PatienceBonus>();
    }
}
