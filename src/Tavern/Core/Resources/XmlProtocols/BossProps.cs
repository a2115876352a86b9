using System;
using System.Xml.Serialization;

namespace Tavern.Core.Resources.XmlProtocols
{
    /// <summary>
    /// Type 0 none, 1 rogue, 2 debauchee, 3 thief. ExitParam is the rogue's order count, or the
    /// seconds the other bosses stay (0: they stay).
    /// </summary>
    [Serializable]
    public class BossProps
    {
        [XmlAttribute("type")]
        public int Type { get; set; }

        [XmlAttribute("timeEnter")]
        public float TimeEnter { get; set; }

        [XmlAttribute("exitParam")]
        public int ExitParam { get; set; }
    }
}
