/*
 * Overrides only Demo, building a worker that adds its two numbers.
 */
using Tavern.Core.Resources.Tasks.TaskWorkers;

namespace Tavern.Core.Resources.Tasks.Factory
{
	public class DemoFactory : ATaskFactory
	{
		public override DemoWorker Demo(int a, int b)
		{
			return new DemoWorker(a, b);
		}
	}
}
