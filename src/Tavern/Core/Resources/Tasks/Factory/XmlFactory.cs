/*
 * Overrides only Xml, returning a worker that deserializes the path into the ticket using the
 * protocol's type.
 */
using Tavern.Core.Resources.Tasks.TaskWorkers;
using Tavern.Core.Resources.XmlProtocols;

namespace Tavern.Core.Resources.Tasks.Factory
{
	public class XmlFactory : ATaskFactory
	{
		public override XmlWorker Xml(string url, IProtocol protocol, TaskTicket ticket)
		{
            return new XmlWorker(url, protocol, ticket);
		}
	}
}
