/*
 * Reads the map as four wrapped lists (Buildings and AdditionalBuildings of Building items, Chests
 * of Chest, Animals of Animal) plus one Castle element.
 */
using System;
using System.Xml.Serialization;

namespace Tavern.Core.Resources.XmlProtocols
{
    /// <summary>
    /// Root element "Map" of Map.xml.
    /// </summary>
    [Serializable]
    [XmlRoot("Map")]
    public class MapProtocol : IProtocol
    {
        /// <summary>
        /// The arrays start empty, so a missing wrapper element leaves a zero-length array instead
        /// of null.
        /// </summary>
        [XmlArray("Buildings")]
        [XmlArrayItem("Building", typeof(BuildingProps))]
        public BuildingProps[] Buildings { get; set; } = new BuildingProps[0];

        [XmlArray("AdditionalBuildings")]
        [XmlArrayItem("Building", typeof(AdditionalBuildingProps))]
        public AdditionalBuildingProps[] AdditionalBuildings { get; set; } = new AdditionalBuildingProps[0];

        [XmlArray("Chests")]
        [XmlArrayItem("Chest", typeof(ChestProps))]
        public ChestProps[] Chests { get; set; } = new ChestProps[0];

        [XmlArray("Animals")]
        [XmlArrayItem("Animal", typeof(AnimalProps))]
        public AnimalProps[] Animals { get; set; } = new AnimalProps[0];

        /// <summary>
        /// Castle has no default and stays null when the element is missing.
        /// </summary>
        [XmlElement("Castle")]
        public CastleProps Castle { get; set; }
    }
}
