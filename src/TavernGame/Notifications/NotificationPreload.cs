/*
 * Gives lazy, cached access to the one NotificationPreload in the loaded scene, which holds the
 * bonus-window notification reference.
 */
using Tavern.Common.Notifications;
using UnityEngine;

namespace TavernGame.Notifications
{
    class NotificationPreload : MonoBehaviour
    {
        public _ANotification _bonusWindow;

        private static NotificationPreload _instance = null;

        public static NotificationPreload Instance()
        {
            if (_instance == null)
            {
                // The result is cached after the first find; while none exists it stays null and
                // is searched for again.
                _instance = FindObjectOfType(typeof(NotificationPreload)) as NotificationPreload;
            }
            return _instance;
        }
    }
}
