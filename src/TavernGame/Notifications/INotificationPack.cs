/*
 * Exposes the Action that a notification pack holds for when it closes.
 */
using System;

namespace TavernGame.Notifications
{
    interface INotificationPack
    {
        Action OnCloseAction { get; }
    }
}
