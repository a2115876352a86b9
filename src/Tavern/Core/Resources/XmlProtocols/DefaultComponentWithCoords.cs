/*
 * Adds an optional Coords child element to DefaultComponent's bundleLink.
 */
using System;
using System.Xml.Serialization;

namespace Tavern.Core.Resources.XmlProtocols
{
    [Serializable]
    public class DefaultComponentWithCoords : DefaultComponent
    {
        [XmlElement("Coords")]
        public Coords Coords { get; set; }
    }
}
