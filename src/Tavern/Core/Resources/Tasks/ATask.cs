/*
 * Base for queued tasks: wraps one worker, runs it and turns its result event into Status,
 * DataHolding and a single done event for TaskManager. Subclasses set ID, Type, Status and Worker
 * in Configure, which must run before Run.
 */
using Tavern.Core.Resources.Tasks.TaskWorkers;
using eSavca.Observer;

namespace Tavern.Core.Resources.Tasks
{
    public abstract class ATask : EObject
    {
        public string Description { get; protected set; }
        public int ID { get; protected set; }
        public TaskType Type { get; protected set; }
        public TaskStatus Status { get; protected set; }
        /// <summary>
        /// On success this is the worker's Data, which for the XML and bundle workers is the
        /// TaskTicket they filled; it stays null on failure.
        /// </summary>
        public object DataHolding { get; private set; }
        protected AWorker Worker;

        protected ATask()
        {
        }

        public virtual void Dispose()
        {
            Worker.Die();
        }

        public virtual void Run()
        {
            Status = TaskStatus.Running;
            Worker.AddEventListener(OnEventHandler);
            Worker.StartWork();
        }

        public override void OnEventHandler(object sender, ERespond e)
        {
            var worker = (AWorker)sender;
            // Unsubscribes first, so a later worker event is not handled a second time.
            worker.RemoveEventListener(OnEventHandler);

            switch (e.Type)
            {
                case "success" :
                    Status = TaskStatus.Success;
                    DataHolding = worker.Data;
                    break;

                // Any event type other than success, including failed, marks the task Failed.
                default :
                    Status = TaskStatus.Failed;
                    break;
            }

            // No payload; listeners identify the task through sender.
            DispatchEvent(new ERespond("done", null));
        }

        public abstract void Configure(int id, TaskType type, params object[] parameters);
    }
}
