/*
 * Ticket slot whose sprite reflects the current profile's Ach2_TicketParts count. Start hides
 * every sprite and shows the one for that count, capped at 4. The slot stays closed, with its back
 * panel shown, until 4 parts are reached. While closed, hovering previews the fourth sprite at 75%
 * opacity.
 */
namespace TavernGame.src.Notifications.NotificationTypes.Wardrobe
{
    using System.Collections.Generic;
    using Tavern.Collections;
    using Tavern.Core.Profiler;
    using UnityEngine;
    using eSavca.Observer;
    using eSavca.Observer.Unity;

    internal class TicketButton : EMonoObject
    {
        [HideInInspector]
        public int ItemType;

        [SerializeField]
        private List<SpriteRenderer> _items;

        [SerializeField]
        private GameObject _back;

        private bool _isClosed;

        private SpriteRenderer _currentSprite;

        private void Start()
        {
            foreach (SpriteRenderer sr in this._items)
            {
                sr.color = new Color(1, 1, 1, 0);
            }
            int levelIndex = ProfileManager.Instance.CurrentProfile.Ach2_TicketParts;
            // Example: 2 parts show _items[1] and leave the slot closed; 6 parts are capped to 4,
            // showing _items[3] with the back panel hidden.
            levelIndex = levelIndex > 4 ? 4 : levelIndex;
            this._currentSprite = this._items[levelIndex - 1];
            this._items[levelIndex - 1].color = new Color(1, 1, 1, 1);
            this._isClosed = levelIndex < 4;
            this._back.SetActive(this._isClosed);
        }

        protected override void OnEventHandler(object sender, ERespond e)
        {
        }

        private void OnMouseEnter()
        {
            Main.SoundManager.PlaySound(SystemSoundsCollection.MouseOnAchObject, true);
            if (this._isClosed)
            {
                // The fourth sprite is shown only while hovered; exiting hides it again.
                this._items[3].color = new Color(1, 1, 1, 0.75f);
            }
            DispatchEvent(new ERespond("TicketBtn:MouseOver"));
        }

        private void OnMouseExit()
        {
            if (this._isClosed)
            {
                this._items[3].color = new Color(1, 1, 1, 0);
            }
            DispatchEvent(new ERespond("TicketBtn:MouseOut"));
        }
    }
}
