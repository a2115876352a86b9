/*
 * Reads the Shop root as six fixed children, Tomato, Corn, Carrots, Cheese, Egg and Meat, each
 * mapped to VegetableProps. An item missing from the file leaves its property null, and the
 * serializer skips element names it does not know.
 */
using System;
using System.Xml.Serialization;

namespace Tavern.Core.Resources.XmlProtocols
{
    /// <summary>
    /// Root element "Shop" of Shop.xml.
    /// </summary>
    [Serializable]
    [XmlRoot("Shop")]
    public class VegetablesProtocol : IProtocol
    {
        [XmlElement("Tomato")]
        public VegetableProps Tomato { get; set; }

        [XmlElement("Corn")]
        public VegetableProps Corn { get; set; }

        [XmlElement("Carrots")]
        public VegetableProps Carrots { get; set; }

        [XmlElement("Cheese")]
        public VegetableProps Cheese { get; set; }

        [XmlElement("Egg")]
        public VegetableProps Egg { get; set; }

        [XmlElement("Meat")]
        public VegetableProps Meat { get; set; }
    }
}
