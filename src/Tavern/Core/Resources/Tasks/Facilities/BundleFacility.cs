/*
 * Supplies bundle tasks, each with its own BundleFactory, so that Configure can build the asset
 * bundle worker.
 */
using Tavern.Core.Resources.Tasks.Factory;
using Tavern.Core.Resources.Tasks.TaskTypes;

namespace Tavern.Core.Resources.Tasks.Facilities
{
    internal class BundleFacility : ATaskFacility
    {
        protected override ATask CreateTask()
        {
            ATaskFactory factory = new BundleFactory();
            return new BundleTask(factory);
        }
    }
}
