/*
 * Tracks a task's status. Waiting is 0, so an unset status reads Waiting.
 */
namespace Tavern.Core.Resources.Tasks
{
    public enum TaskStatus
    {
        Waiting,
        Running,
        Failed,
        Success
    }
}
