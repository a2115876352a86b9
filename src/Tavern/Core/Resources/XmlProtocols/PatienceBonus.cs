using System;
using System.Xml.Serialization;

namespace Tavern.Core.Resources.XmlProtocols
{
    /// <summary>
    /// Extra pay, in percent of the bill, for a guest whose patience (0..100) ends in
    /// (FromPercent, ToPercent].
    /// </summary>
    [Serializable]
    public class PatienceBonus
    {
        [XmlAttribute("from")]
        public float FromPercent { get; set; }

        [XmlAttribute("to")]
        public float ToPercent { get; set; }

        [XmlAttribute("bonus")]
        public float BonusPercent { get; set; }
    }
}
