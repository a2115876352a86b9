using System;
using System.Xml.Serialization;

namespace Tavern.Core.Resources.XmlProtocols
{
    /// <summary>
    /// Root element "Localizator" of localizator.xml: one "Line" per text id.
    /// </summary>
    [Serializable]
    [XmlRoot("Localizator")]
    public class LocalizatorProtocol : IProtocol
    {
        [XmlElement("Line")]
        public LocalizatorLine[] Line { get; set; } = new LocalizatorLine[0];
    }
}
