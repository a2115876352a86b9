/*
 * Base event holding an untyped event type and target, both set once in the constructor and never
 * reassigned; Type is the key dispatchers match listeners on.
 */
namespace Tavern.Common.EventSystem
{
    public class BaseEvent
    {
        private readonly object _type;
        private readonly object _target;

        public BaseEvent(object eventType, object target)
        {
            _type = eventType;
            _target = target;
        }

        public object Type
        {
            get { return _type; }
        }

        public object Target
        {
            get { return _target; }
        }
    }
}
