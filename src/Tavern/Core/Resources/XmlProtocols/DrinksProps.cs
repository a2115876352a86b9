/*
 * Maps the Drinks element's recoveryTime attribute as an integer.
 */
using System;
using System.Xml.Serialization;

namespace Tavern.Core.Resources.XmlProtocols
{
    [Serializable]
    public class DrinksProps
    {
        [XmlAttribute("recoveryTime")]
        public int RecoveryTime { get; set; }
    }
}
