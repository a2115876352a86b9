using System;
using System.Xml.Serialization;

namespace Tavern.Core.Resources.XmlProtocols
{
    /// <summary>
    /// Gold held by a small, middle and big nugget.
    /// </summary>
    [Serializable]
    public class KlondikeParams
    {
        [XmlAttribute("bigPiece")]
        public int BigPiece { get; set; }

        [XmlAttribute("middlePiece")]
        public int MiddlePiece { get; set; }

        [XmlAttribute("smallPiece")]
        public int SmallPiece { get; set; }
    }
}
