/*
 * Base worker factory: every method throws NotSupportedException unless overridden, and each
 * concrete factory overrides only its own kind. An XmlTask given a BundleFactory would therefore
 * throw in Configure.
 */
using System;
using Tavern.Core.Resources.Tasks.TaskWorkers;
using Tavern.Core.Resources.XmlProtocols;

namespace Tavern.Core.Resources.Tasks.Factory
{
	public abstract class ATaskFactory
	{
		public virtual XmlWorker Xml(string url, IProtocol protocol, TaskTicket ticket)
		{
			throw new NotSupportedException();
		}

		public virtual BundleWorker Bundle(string url, TaskTicket ticket)
		{
			throw new NotSupportedException();
		}

		public virtual DemoWorker Demo(int a, int b)
		{
			throw new NotSupportedException();
		}
	}
}
