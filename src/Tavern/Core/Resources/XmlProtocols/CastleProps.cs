/*
 * Maps the castle element's xmlLink attribute as a string and its princeMaxImpress attribute as an
 * integer.
 */
using System;
using System.Xml.Serialization;

namespace Tavern.Core.Resources.XmlProtocols
{
    [Serializable]
    public class CastleProps
    {
        [XmlAttribute("xmlLink")]
        public string XmlLink { get; set; }

        [XmlAttribute("princeMaxImpress")]
        public int PrinceMaxImpress { get; set; }
    }
}
