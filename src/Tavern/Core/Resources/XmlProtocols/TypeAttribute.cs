/*
 * Maps an element that carries only an integer type attribute.
 */
using System;
using System.Xml.Serialization;

namespace Tavern.Core.Resources.XmlProtocols
{
    [Serializable]
    public class TypeAttribute
    {
        [XmlAttribute("type")]
        public int Type { get; set; }
    }
}
