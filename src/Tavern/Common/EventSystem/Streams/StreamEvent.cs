/*
 * Event that carries an arbitrary payload in Data; its Target is always null because the
 * constructor passes null to the base.
 */
namespace Tavern.Common.EventSystem.Streams
{
    public class StreamEvent : BaseEvent
    {
        private readonly object _data;

        public StreamEvent(object eventType, object data) : base(eventType, null)
        {
            _data = data;
        }

        public object Data
        {
            get { return _data; }
        }
    }
}
