/*
 * Hoverable item slot that plays a sound and raises ItemBtn:MouseOver and ItemBtn:MouseOut as the
 * pointer enters and leaves. Once Closed is called, the back panel is shown and the item sprite is
 * hidden, appearing at 75% opacity only while hovered.
 */
namespace TavernGame.src.Notifications.NotificationTypes.Wardrobe
{
    using Tavern.Collections;
    using UnityEngine;
    using eSavca.Observer;
    using eSavca.Observer.Unity;

    internal class ItemObjButton : EMonoObject
    {
        [HideInInspector]
        public int ItemType;

        [SerializeField]
        private SpriteRenderer _item;

        [SerializeField]
        private GameObject _back;

        private bool _isClosed;

        private void Start()
        {
            this._back.SetActive(this._isClosed);
        }

        protected override void OnEventHandler(object sender, ERespond e)
        {
        }

        /// <summary>
        /// Can be called before Start; Start then keeps the back panel visible because it reads
        /// _isClosed.
        /// </summary>
        public void Closed()
        {
            this._isClosed = true;
            this._back.SetActive(true);
            this._item.color = new Color(1, 1, 1, 0);
        }

        private void OnMouseEnter()
        {
            Main.SoundManager.PlaySound(SystemSoundsCollection.MouseOnAchObject, true);
            if (this._isClosed)
            {
                this._item.color = new Color(1, 1, 1, 0.75f);
            }
            DispatchEvent(new ERespond("ItemBtn:MouseOver"));
        }

        private void OnMouseExit()
        {
            if (this._isClosed)
            {
                this._item.color = new Color(1, 1, 1, 0);
            }
            DispatchEvent(new ERespond("ItemBtn:MouseOut"));
        }
    }
}
