/*
 * A 3D shelf button that tells listeners whether it is being pressed for the first time or again,
 * and plays shop sounds. The first press makes it flash and dispatches "OnShelfItemPress" and
 * "OnMouseButtonClick". Later presses dispatch "OnShelfItemPress2" until TryToUnpress stops the
 * flashing and clears the pressed state.
 */
using eSavca.Observer;
using static TavernGame.Main;
using Tavern.Collections;
using Tavern.Core.HighlightingSystem.View3D;

namespace TavernGame.Scenes.Shop.Shelf
{
    internal class ShelfButton : _AButton3D
    {
        /// <summary>
        /// Set by the first press and cleared only by TryToUnpress.
        /// </summary>
        private bool _pressTrigger;

        #region Inspector

        [UnityEngine.SerializeField]
        private SystemSoundsCollection _onMouseOverSound = SystemSoundsCollection.BtnMouseOver;

        #endregion Inspector

        protected override void OnEventHandler(object sender, ERespond e)
        {
        }

        #region Interaction

        public override void OnMouseButtonDown()
        {
            if (!_pressTrigger)
            {
                FlashingOn(1f);
                DispatchEvent(new ERespond("OnShelfItemPress", null));
                DispatchEvent(new ERespond("OnMouseButtonClick", null));
                _pressTrigger = true;
            }
            else
            {
                DispatchEvent(new ERespond("OnShelfItemPress2", null));
            }

            // Plays on every press, first or repeated.
            SoundManager.PlaySound(SystemSoundsCollection.ShopSelect);
        }

        public override void OnMouseButtonClick()
        {
        }

        public override void OnMouseOverObject()
        {
        }

        public override void OnMouseEnterObject()
        {
            // The hover sound is set in the Inspector and defaults to BtnMouseOver.
            SoundManager.PlaySound(_onMouseOverSound);
        }

        public override void OnMouseExitObject()
        {
        }

        public override void Init_AButton3D()
        {
        }

        /// <summary>
        /// Метод создан для того, чтобы поведение позади разрешило использовать
        /// кнопку полбше.
        /// НЕ РЕКОММЕНДУЕТСЯ ИСПОЛЬЗОВАТЬ В ДРУГИХ СЛУЧАЯХ
        /// </summary>
        internal void TryToUnpress()
        {
            FlashingOff();
            _pressTrigger = false;
        }

        #endregion Interaction
    }
}
