/*
 * Maps the art of a room type: a background bundle link attribute, upgradable items with Default
 * and Upgrade variants, placed components, plain bundle-linked components, a garbage collector
 * with coordinates, a wrapped list of Food items and the FX group. No element is required by the
 * serializer, so any of these properties can be null when the file leaves its element out.
 */
using System;
using System.Xml.Serialization;

namespace Tavern.Core.Resources.XmlProtocols
{
    /// <summary>
    /// Root element "Taverna": the art and upgrades of one room type (Eatery.xml, BarrelHouse.xml,
    /// Tavern.xml).
    /// </summary>
    [Serializable]
    [XmlRoot("Taverna")]
    public class TavernaProtocol : IProtocol
    {
        [XmlAttribute("bgBundleLink")]
        public string BgBundleLink { get; set; }

        [XmlElement("Windows")]
        public UpgradableItem Windows { get; set; }

        [XmlElement("WallDecoration")]
        public UpgradableItem WallDecoration { get; set; }

        [XmlElement("Entrance")]
        public UpgradableItem Entrance { get; set; }

        [XmlElement("BarCounter")]
        public UpgradableItem BarCounter { get; set; }

        [XmlElement("Chair")]
        public UpgradableItem Chair { get; set; }

        /// <summary>
        /// Table uses UpgradableTable, whose variants are DefaultTable, not the UpgradableComponent
        /// used by the other upgradable items.
        /// </summary>
        [XmlElement("Table")]
        public UpgradableTable Table { get; set; }

        [XmlElement("Bench")]
        public PlacedComponent Bench { get; set; }

        [XmlElement("BarDrinks")]
        public PlacedComponent BarDrinks { get; set; }

        [XmlElement("Broom")]
        public PlacedComponent Broom { get; set; }

        [XmlElement("BarTwister")]
        public DefaultComponent BarTwister { get; set; }

        [XmlElement("BarSweetmeats")]
        public DefaultComponent BarSweetmeats { get; set; }

        [XmlElement("BarSnaks")]
        public DefaultComponent BarSnaks { get; set; }

        [XmlElement("Dish")]
        public DefaultComponent Dish { get; set; }

        [XmlElement("FoodLeftOvers")]
        public DefaultComponent FoodLeftOvers { get; set; }

        [XmlElement("TableMess")]
        public DefaultComponent TableMess { get; set; }

        [XmlElement("GarbageCollector")]
        public DefaultComponentWithCoords GarbageCollector { get; set; }

        /// <summary>
        /// Unlike the arrays in MapProtocol this one has no empty default, so a missing FoodProps
        /// wrapper leaves it null.
        /// </summary>
        [XmlArray("FoodProps")]
        [XmlArrayItem("Food", typeof(FoodProp))]
        public FoodProp[] FoodProps { get; set; }

        [XmlElement("FX")]
        public FXProps FX { get; set; }
    }
}
