/*
 * Maps the Dragons element's prizeForHead attribute as an integer.
 */
using System;
using System.Xml.Serialization;

namespace Tavern.Core.Resources.XmlProtocols
{
    [Serializable]
    public class DragonsParams
    {
        [XmlAttribute("prizeForHead")]
        public int PrizeForHead { get; set; }
    }
}
