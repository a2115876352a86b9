/*
 * Demo task whose worker adds two integers.
 */
using Tavern.Core.Resources.Tasks.Factory;
using Tavern.Core.Resources.Tasks.TaskWorkers;

namespace Tavern.Core.Resources.Tasks.TaskTypes
{
    internal class DemoTask : ATask
    {
        private readonly ATaskFactory _factory;

        public DemoTask(ATaskFactory factory)
        {
            _factory = factory;
        }

        public override void Configure(int id, TaskType type, params object[] parameters)
        {
            Description = "Demo task";
            Type = type;
            ID = id;
            Status = TaskStatus.Waiting;
            // Both values go through ToString and int.Parse, so a boxed 2 and the string "2" both
            // work, while non-numeric text throws FormatException.
            Worker = _factory.Demo(int.Parse(parameters[0].ToString()), int.Parse(parameters[1].ToString()));
        }
    }
}
