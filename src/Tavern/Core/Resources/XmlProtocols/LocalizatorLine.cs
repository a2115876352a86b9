/*
 * Maps one text line: its integer id attribute, with the element's text content as Value.
 */
using System;
using System.Xml.Serialization;

namespace Tavern.Core.Resources.XmlProtocols
{
    [Serializable]
    public class LocalizatorLine
    {
        [XmlAttribute("id")]
        public int ID { get; set; }

        [XmlText]
        public string Value { get; set; }
    }
}
