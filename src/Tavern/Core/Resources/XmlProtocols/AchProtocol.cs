/*
 * XmlSerializer mapping for <Ach>, holding a list of <AchObject type winValue> entries inside an
 * <AchObjects> wrapper.
 */
using System;
using System.Xml.Serialization;

namespace Tavern.Core.Resources.XmlProtocols
{
    [Serializable]
    [XmlRoot("Ach")]
    public class AchProtocol : IProtocol
    {
        [XmlArray("AchObjects")]
        [XmlArrayItem("AchObject", typeof(AchXmlElement))]
        public AchXmlElement[] Achs { get; set; }
        
    }

    [Serializable]
    public class AchXmlElement
    {
        /// <summary>
        /// XML names come from these attributes, not from the property names; an absent attribute
        /// leaves 0.
        /// </summary>
        [XmlAttribute("type")]
        public int Type { get; set; }

        [XmlAttribute("winValue")]
        public int WinValue { get; set; }
    }
}
