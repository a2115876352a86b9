/*
 * Scroller controller that overrides UpdateBarValue to do nothing with the scroll position.
 */
namespace TavernGame.Notifications.NotificationTypes.Profiler
{
    using Tavern.Components.Scroller.Controller;

    internal class ScrollProfiles : _AScrollerController
    {
        protected override void UpdateBarValue(float pos)
        {
        }
    }
}
