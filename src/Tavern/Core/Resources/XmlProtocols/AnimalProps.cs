/*
 * Maps one animal: integer type and flip attributes, plus a Coords child element giving its
 * coordinates.
 */
using System;
using System.Xml.Serialization;

namespace Tavern.Core.Resources.XmlProtocols
{
    [Serializable]
    public class AnimalProps
    {
        [XmlAttribute("type")]
        public int Type { get; set; }

        [XmlAttribute("flip")]
        public int Flip { get; set; }

        [XmlElement("Coords")]
        public Coords Coords { get; set; }
    }
}
