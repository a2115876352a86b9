using System;
using System.Xml.Serialization;

namespace Tavern.Core.Resources.XmlProtocols
{
    /// <summary>
    /// Type 1..5 picks the room bonus group (GlobalParameters.SetUpgradableBonus); 6 is the drinks
    /// and bench buff.
    /// </summary>
    [Serializable]
    public class ComponentBonus
    {
        [XmlAttribute("type")]
        public int Type { get; set; }

        [XmlAttribute("percent")]
        public float Percent { get; set; }
    }
}
