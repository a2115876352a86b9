/*
 * Carries a task's type and raw parameters from the caller to the facility.
 */
namespace Tavern.Core.Resources.Tasks
{
    public class TaskDescription
    {
        /// <summary>
        /// An object[] passed alone becomes Parameters itself rather than being wrapped in another
        /// array; this is how GlobalParameters hands over { path, protocol, ticket }.
        /// </summary>
        public TaskDescription(TaskType type, params object[] parameters)
        {
            Type = type;
            Parameters = parameters;
        }

        public TaskType Type { get; private set; }
        public object[] Parameters { get; private set; }
    }
}
