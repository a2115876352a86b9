/*
 * Bundle task configured from parameters [0], the path converted with ToString, and [1], a
 * TaskTicket. A missing entry throws IndexOutOfRangeException and a wrong type throws
 * InvalidCastException.
 */
using Tavern.Core.Resources.Tasks.Factory;
using Tavern.Core.Resources.Tasks.TaskWorkers;

namespace Tavern.Core.Resources.Tasks.TaskTypes
{
    internal class BundleTask : ATask
    {
        private readonly ATaskFactory _factory;

        public BundleTask(ATaskFactory factory)
        {
            _factory = factory;
        }

        public override void Configure(int id, TaskType type, params object[] parameters)
        {
            Description = "Bundle task";
            Type = type;
            ID = id;
            Status = TaskStatus.Waiting;
            Worker = _factory.Bundle(parameters[0].ToString(), (TaskTicket)parameters[1]);
        }
    }
}
