/*
 * XML task configured from { path, protocol, ticket } in that order.
 */
using Tavern.Core.Resources.Tasks.Factory;
using Tavern.Core.Resources.Tasks.TaskWorkers;
using Tavern.Core.Resources.XmlProtocols;

namespace Tavern.Core.Resources.Tasks.TaskTypes
{
    internal class XmlTask : ATask
    {
        private readonly ATaskFactory _factory;

        public XmlTask(ATaskFactory factory)
        {
            _factory = factory;
        }

        public override void Configure(int id, TaskType type, params object[] parameters)
        {
            Description = "Xml task";
            Type = type;
            ID = id;
            Status = TaskStatus.Waiting;
            // parameters[0] may be any object whose ToString gives the path, such as the
            // StringBuilder from GlobalParameters. A wrong type at [1] or [2] throws
            // InvalidCastException.
            Worker = _factory.Xml(parameters[0].ToString(), (IProtocol)parameters[1], (TaskTicket)parameters[2]);
        }
    }
}
