/*
 * Min and max float attributes read by XmlSerializer, taken as read with no ordering or clamping
 * here.
 */
using System;
using System.Xml.Serialization;

namespace Tavern.Core.Resources.XmlProtocols
{
    [Serializable]
    public class Interval
    {
        [XmlAttribute("min")]
        public float Min { get; set; }

        [XmlAttribute("max")]
        public float Max { get; set; }
    }
}
