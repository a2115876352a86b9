/*
 * Supplies XML tasks, each wired to a new XmlFactory that builds the deserializing worker.
 */
using Tavern.Core.Resources.Tasks.Factory;
using Tavern.Core.Resources.Tasks.TaskTypes;

namespace Tavern.Core.Resources.Tasks.Facilities
{
    internal class XmlFacility : ATaskFacility
    {
        protected override ATask CreateTask()
        {
            ATaskFactory factory = new XmlFactory();
            return new XmlTask(factory);
        }
    }
}
