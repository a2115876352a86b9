/*
 * Maps a point given as float x and y attributes; a missing attribute stays 0.
 */
using System;
using System.Xml.Serialization;

namespace Tavern.Core.Resources.XmlProtocols
{
    [Serializable]
    public class Coords
    {
        [XmlAttribute("x")]
        public float X { get; set; }

        [XmlAttribute("y")]
        public float Y { get; set; }
    }
}
