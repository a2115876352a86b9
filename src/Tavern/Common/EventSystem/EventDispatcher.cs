/*
 * Publish-subscribe hub. Listeners register either globally, to receive every event, or under a
 * type key that is matched against BaseEvent.Type through the key's Equals and GetHashCode.
 * DispatchEvent calls the global listeners first, then the listeners for the event's type, each
 * list in registration order. Any exception a listener throws is swallowed, so the listeners after
 * it still run.
 */
using System;
using System.Collections.Generic;

namespace Tavern.Common.EventSystem
{
    public class EventDispatcher : IEventDispatcher
    {
        private readonly Dictionary<object, List<EventCallback>> _listeners = new Dictionary<object, List<EventCallback>>();
        private readonly List<EventCallback> _globalListeners = new List<EventCallback>();

        public void AddGlobalListener(EventCallback listener)
        {
            _globalListeners.Add(listener);
        }

        public void RemoveGlobalListener(EventCallback listener)
        {
            _globalListeners.Remove(listener);
        }

        public void AddEventListener(object eventType, EventCallback listener)
        {
            // Registering the same callback twice stores it twice, so it runs twice per event and
            // takes two removals to drop.
            if (!_listeners.ContainsKey(eventType))
                _listeners[eventType] = new List<EventCallback>();

            _listeners[eventType].Add(listener);
        }

        public void RemoveEventListener(object eventType, EventCallback listener)
        {
            if (!_listeners.ContainsKey(eventType))
                return;

            _listeners[eventType].Remove(listener);

            // Dropping an emptied list is what makes HasEventListener return false once the last
            // listener for a type is removed.
            if (_listeners[eventType].Count == 0)
                _listeners.Remove(eventType);
        }

        public virtual void DispatchEvent(BaseEvent e)
        {
            foreach (var callback in _globalListeners)
                try
                {
                    callback(e);
                }
                catch (Exception)
                {
                }

            // A null e.Type makes ContainsKey throw ArgumentNullException, after the global
            // listeners have already run.
            if (!_listeners.ContainsKey(e.Type))
                return;

            var callbacks = _listeners[e.Type];

            foreach (var callback in callbacks)
                try
                {
                    callback(e);
                }
                catch (Exception)
                {
                }
        }

        public bool HasEventListener(object eventType)
        {
            return _listeners.ContainsKey(eventType);
        }
    }
}
