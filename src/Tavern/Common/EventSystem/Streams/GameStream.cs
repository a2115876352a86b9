/*
 * Process-wide static front for a single shared EventDispatcher. It limits typed subscriptions to
 * GameStreamEvent keys and wraps payloads in StreamEvent, so code can publish or listen without
 * holding an instance. Global listeners added here receive every event sent through this stream.
 */
namespace Tavern.Common.EventSystem.Streams
{
    public static class GameStream
    {
        private static readonly EventDispatcher Dispatcher = new EventDispatcher();

        public static void AddGlobalListener(EventCallback listener)
        {
            Dispatcher.AddGlobalListener(listener);
        }

        public static void RemoveGlobalListener(EventCallback listener)
        {
            Dispatcher.RemoveGlobalListener(listener);
        }

        public static void AddEventListener(GameStreamEvent eventType, EventCallback listener)
        {
            // The enum value is boxed to object. Boxed enums with equal values are Equal and hash
            // alike, so later dispatches and removals with the same value find this entry.
            Dispatcher.AddEventListener(eventType, listener);
        }

        public static void RemoveEventListener(GameStreamEvent eventType, EventCallback listener)
        {
            Dispatcher.RemoveEventListener(eventType, listener);
        }

        public static void DispatchEvent(StreamEvent e)
        {
            Dispatcher.DispatchEvent(e);
        }

        public static void DispatchEvent(GameStreamEvent eventType, object data = null)
        {
            Dispatcher.DispatchEvent(new StreamEvent(eventType, data));
        }

        public static bool HasEventListener(GameStreamEvent eventType)
        {
            return Dispatcher.HasEventListener(eventType);
        }
    }
}
