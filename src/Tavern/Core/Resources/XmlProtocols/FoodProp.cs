using System;
using System.Xml.Serialization;

namespace Tavern.Core.Resources.XmlProtocols
{
    /// <summary>
    /// Type 0..2 is the dish kind; TimePreparing is the cook time in seconds.
    /// </summary>
    [Serializable]
    public class FoodProp : DefaultComponent
    {
        [XmlAttribute("type")]
        public int Type { get; set; }

        [XmlAttribute("timePreparing")]
        public float TimePreparing { get; set; }
    }
}
