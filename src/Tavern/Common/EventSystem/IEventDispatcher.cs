/*
 * Declares the event callback signature and a dispatcher contract whose listeners register either
 * globally or per event type, keyed by any object.
 */
namespace Tavern.Common.EventSystem {

	public delegate void EventCallback (BaseEvent e);

	public interface IEventDispatcher {
		void AddGlobalListener (EventCallback listener);
		void RemoveGlobalListener (EventCallback listener);
		void AddEventListener (object eventType, EventCallback listener);
		void RemoveEventListener (object eventType, EventCallback listener);
		void DispatchEvent (BaseEvent e);
		bool HasEventListener (object eventType);
	}
}
