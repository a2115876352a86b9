using System;
using System.Xml.Serialization;

namespace Tavern.Core.Resources.XmlProtocols
{
    /// <summary>
    /// Shop price of one ingredient; LevelAvailable is one-based.
    /// </summary>
    [Serializable]
    public class VegetableProps
    {
        [XmlAttribute("price")]
        public int Price { get; set; }

        [XmlAttribute("levelAvailable")]
        public int LevelAvailable { get; set; }
    }
}
