using System.Collections.Generic;

namespace eSavca.Observer
{
    /// <summary>
    /// Observable object: DispatchEvent calls every listener at once, with this object as sender.
    /// Listeners are called from a copy, so one may remove itself while being called.
    /// </summary>
    public class EObject
    {
        private readonly List<ChangedEventHandler> _listeners = new List<ChangedEventHandler>();

        /// <summary>
        /// A listener already added is not added again.
        /// </summary>
        public void AddEventListener(ChangedEventHandler handler)
        {
            if (!_listeners.Contains(handler)) _listeners.Add(handler);
        }

        public void RemoveEventListener(ChangedEventHandler handler)
        {
            _listeners.Remove(handler);
        }

        public void DispatchEvent(ERespond e)
        {
            foreach (var handler in _listeners.ToArray())
                handler(this, e);
        }

        public virtual void OnEventHandler(object sender, ERespond e)
        {
        }
    }
}
