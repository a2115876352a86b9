/*
 * Groups the effect elements of the FX node, each a DefaultComponent that holds one bundleLink. An
 * element missing from the file leaves its property null, so code that reads these must check each
 * one before use.
 */
using System;
using System.Xml.Serialization;

namespace Tavern.Core.Resources.XmlProtocols
{
    /// <summary>
    /// Effect art; an empty link skips KidScream, Derbis and Hearts.
    /// </summary>
    [Serializable]
    public class FXProps
    {
        [XmlElement("KidScream")]
        public DefaultComponent KidScream { get; set; }

        [XmlElement("Derbis")]
        public DefaultComponent Derbis { get; set; }

        [XmlElement("Hearts")]
        public DefaultComponent Hearts { get; set; }

        [XmlElement("RogueNoise")]
        public DefaultComponent RogueNoise { get; set; }

        [XmlElement("Teleport")]
        public DefaultComponent Teleport { get; set; }

        [XmlElement("Poison")]
        public DefaultComponent Poison { get; set; }

        [XmlElement("Appearance")]
        public DefaultComponent Appearance { get; set; }
    }
}
