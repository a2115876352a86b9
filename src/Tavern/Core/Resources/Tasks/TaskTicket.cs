/*
 * Names a load with a fixed ID and carries its result back: the worker stores the loaded object in
 * Data, and the caller switches on ID.
 */
namespace Tavern.Core.Resources.Tasks
{
    public class TaskTicket
    {
        private IdStruct _id;

        private struct IdStruct
        {
            public string Value;
        }

        public object Data { get; set; }

        public string ID
        {
            get { return _id.Value; }
        }

        public TaskTicket(string id)
        {
            _id.Value = id;
        }
    }
}
