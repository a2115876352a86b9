using System;
using System.Xml.Serialization;

namespace Tavern.Core.Resources.XmlProtocols
{
    /// <summary>
    /// Gold to earn in a level for each of its three stars.
    /// </summary>
    [Serializable]
    public class StarsGold
    {
        [XmlAttribute("firstStar")]
        public int FirstStar { get; set; }

        [XmlAttribute("secondStar")]
        public int SecondStar { get; set; }

        [XmlAttribute("thirdStar")]
        public int ThirdStar { get; set; }
    }
}
