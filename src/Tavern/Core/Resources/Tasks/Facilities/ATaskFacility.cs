/*
 * Creates a task through the subclass's CreateTask and configures it with ID, type and parameters
 * before returning it.
 */
namespace Tavern.Core.Resources.Tasks.Facilities
{
    internal abstract class ATaskFacility
    {
        public ATask GetTask(int id, TaskDescription description)
        {
            var task = CreateTask();
            task.Configure(id, description.Type, description.Parameters);
            return task;
        }

        protected abstract ATask CreateTask();
    }
}
