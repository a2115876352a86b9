/*
 * Supplies demo tasks, each wired to a new DemoFactory that builds the adding worker.
 */
using Tavern.Core.Resources.Tasks.Factory;
using Tavern.Core.Resources.Tasks.TaskTypes;

namespace Tavern.Core.Resources.Tasks.Facilities
{
    internal class DemoFacility : ATaskFacility
    {
        protected override ATask CreateTask()
        { 
            ATaskFactory factory = new DemoFactory();
            return new DemoTask(factory);
        }
    }
}
