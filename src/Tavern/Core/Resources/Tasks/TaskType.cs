/*
 * Kinds of task: XML, bundle or demo. Xml is 0 and is the default.
 */
namespace Tavern.Core.Resources.Tasks
{
    public enum TaskType
    {
        Xml,
        Bundle,
        Demo
    }
}
