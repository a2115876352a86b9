/*
 * Shop help button: it keeps the base three-state click handling, then shows the shop help
 * notification with an empty callback.
 */
using Tavern.Common.Notifications;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using Tavern.Core.Localizator.Data;

namespace TavernGame.Scenes.Shop
{
    class ShopHelpBtn : ThreeStates_Button
    {
        #region Overrides
        public override void OnMouseButtonClick()
        {
            base.OnMouseButtonClick();
            Main.Notifications.Show(NotificationType.InfoHelpShop, null, () => { }, true);
        }
        #endregion
    }
}
