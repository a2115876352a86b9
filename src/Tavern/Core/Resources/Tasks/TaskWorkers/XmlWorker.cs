/*
 * Deserializes an XML document into a new object of the protocol's runtime type and stores it in
 * the ticket's Data. Internal builds read the text asset through Unity Resources, and other builds
 * read the path directly with XmlReader. The work is synchronous, and every exception inside it
 * becomes a failed event.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Tavern.Core.Resources.XmlProtocols;
using UnityEngine;
using Object = System.Object;

namespace Tavern.Core.Resources.Tasks.TaskWorkers
{
	public class XmlWorker : AWorker
	{
        private readonly IProtocol _protocol;
        private readonly string _url = string.Empty;

        public XmlWorker(string url, IProtocol protocol, TaskTicket ticket)
		{
			_url = url;
			_protocol = protocol;
            Data = ticket;
        }

		internal override void StartWork()
		{
			try
			{
				// The protocol instance only supplies the type; Deserialize returns a new object
				// and leaves the passed instance untouched.
				Type typeOfProtocol = _protocol.GetType();
			    XmlSerializer deserializer = new XmlSerializer(typeOfProtocol);

                var stream = new MemoryStream();

                if (Settings.isInternal)
                {
                    // Resources.Load takes paths without the extension, so the last four
                    // characters are cut: GameResources/XMLs/Customers/Customers.xml becomes
                    // GameResources/XMLs/Customers/Customers. If nothing loads, ta is null,
                    // reading bytes throws, and control ends in the catch.
                    var ta = UnityEngine.Resources.Load(_url.Substring(0, _url.Length - 4)) as TextAsset;
                    stream = new MemoryStream(ta.bytes);
                }

                using (var reader = Settings.isInternal ? System.Xml.XmlReader.Create(stream) : System.Xml.XmlReader.Create(_url))
			    {
			        ((TaskTicket)Data).Data = deserializer.Deserialize(reader);
			        // Sent inside the using block, so listeners run before the reader is disposed.
			        DispatchEvent(new eSavca.Observer.ERespond("success", (Object)null));
			    }
            }
			catch (Exception e)
			{
				// Reported as "failed", so the task ends Failed, its caller takes its failure branch
				// and the queue goes on to the next task.
				DispatchEvent(new eSavca.Observer.ERespond("failed", " XmlWorker: " + e.Message));
            }
        }

		internal override void Die()
		{
		}
	}
}
