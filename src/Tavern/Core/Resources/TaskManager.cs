/*
 * Runs load tasks one at a time from a FIFO queue and reports each result to the callback given
 * when the task was queued. CreateTask picks a facility by TaskType, and the facility builds and
 * configures the task. BuildTask appends the task and starts it only if the queue was empty. When
 * the running task signals done, OnEventHandler removes it, calls its callback with the task as
 * payload, disposes it and starts the next queued task.
 */
using System.Collections.Generic;
using System.Linq;
using Tavern.Core.Resources.Tasks;
using Tavern.Core.Resources.Tasks.Facilities;
using eSavca.Observer;

namespace Tavern.Core.Resources
{
    public class TaskManager : EObject
    {
        /// <summary>
        /// The head of the list is the running task; the rest wait in order.
        /// </summary>
        private readonly List<TaskHolder> _tasksPool = new List<TaskHolder>();

        private struct TaskHolder
        {
            public ATask Task;
            public ChangedEventHandler CallOnDone;
            public int ID;
        }

        private static readonly TaskManager _instance = new TaskManager();
        public static TaskManager Instance { get { return _instance; } }

        public void CreateTask(TaskDescription taskDescription, ChangedEventHandler onDoneCall)
        {
            // A TaskType without a case here is dropped: no task is queued and the callback is
            // never called.
            switch (taskDescription.Type)
            {
                case TaskType.Demo :
                    BuildTask(new DemoFacility(), taskDescription, onDoneCall);
                    break;
                case TaskType.Bundle :
                    BuildTask(new BundleFacility(), taskDescription, onDoneCall);
                    break;
                case TaskType.Xml :
                    BuildTask(new XmlFacility(), taskDescription, onDoneCall);
                    break;
            }
        }

        private void BuildTask(ATaskFacility facility, TaskDescription taskDescription, ChangedEventHandler onDoneCall)
        {
            // The new ID is one past the last queued task's ID, or 0 when the queue is empty; with
            // tasks 3 and 4 waiting, the next gets 5. IDs restart at 0 each time the queue drains.
            var id = _tasksPool.Count == 0 ? 0 : _tasksPool[_tasksPool.Count - 1].Task.ID + 1;

            _tasksPool.Add(new TaskHolder()
                {
                    Task = facility.GetTask(id, taskDescription),
                    CallOnDone = onDoneCall,
                    ID = id
                });
            
            // ID 0 means the queue was empty, so nothing is running and this task must be started
            // here; otherwise the completion handler will reach it.
            if (id == 0)
                RunNextTask();
        }

        private void RunNextTask()
        {
            if (_tasksPool.Count == 0)
                return;

            var holder = _tasksPool.First();
            var task = holder.Task;

            // The manager listens only to the task it starts, so done events come from the head
            // task.
            task.AddEventListener(OnEventHandler);
            task.Run();
        }

        public override void OnEventHandler(object sender, ERespond e)
        {
            var task = (ATask)sender;
            // Taken before removal: the head is the task that was started, so its callback is the
            // one to call.
            var holder = _tasksPool[0];

            // Removes only the first entry with the finished task's ID; break leaves the loop
            // right after Remove changes the list.
            foreach (var item in _tasksPool.Where(item => item.ID == task.ID))
            {
                _tasksPool.Remove(item);
                break;
            }

            // Checked before the callback, which may queue new tasks. If the callback queues onto
            // an empty list, that task starts itself as ID 0.
            var wasEmpty = _tasksPool.Count == 0;
            holder.CallOnDone(this, new ERespond("task done", task));
            // Disposed after the callback so the callback can still read Status and DataHolding.
            task.Dispose();
            if (!wasEmpty)
                RunNextTask();
        }

        public override string ToString()
        {
            return "--> Task Manager: ";
        }
    }
}
