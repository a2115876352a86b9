/*
 * Maps an element whose only data is a bundleLink attribute string.
 */
using System;
using System.Xml.Serialization;

namespace Tavern.Core.Resources.XmlProtocols
{
    [Serializable]
    public class DefaultComponent
    {
        [XmlAttribute("bundleLink")]
        public string BundleLink { get; set; }
    }
}
