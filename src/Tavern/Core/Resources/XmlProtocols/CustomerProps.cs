using System;
using System.Xml.Serialization;

namespace Tavern.Core.Resources.XmlProtocols
{
    /// <summary>
    /// One guest of a level: Type matches Customer.Type, Sex is "male" or "female", TimeEnter is
    /// the delay in seconds after the previous guest.
    /// </summary>
    [Serializable]
    public class CustomerProps
    {
        [XmlAttribute("type")]
        public int Type { get; set; }

        [XmlAttribute("sex")]
        public string Sex { get; set; }

        [XmlAttribute("timeEnter")]
        public float TimeEnter { get; set; }
    }
}
