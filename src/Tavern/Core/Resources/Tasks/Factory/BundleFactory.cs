/*
 * Overrides only Bundle, returning a worker for the given file path and ticket.
 */
using Tavern.Core.Resources.Tasks.TaskWorkers;
using Tavern.Core.Resources.XmlProtocols;

namespace Tavern.Core.Resources.Tasks.Factory
{
	public class BundleFactory : ATaskFactory
	{
	    public override BundleWorker Bundle(string url, TaskTicket ticket)
		{
			return new BundleWorker(url, ticket);
			
		}
	}
}
