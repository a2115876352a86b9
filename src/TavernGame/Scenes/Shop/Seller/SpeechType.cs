/*
 * Lists the shop seller's lines, with None at 0, the no-items lines at 1 to 4, and UpgradeType1 to
 * UpgradeType5 at 5 to 9.
 */
namespace TavernGame.Scenes.Shop.Seller
{
    public enum SpeechType
    {
        None,
        Noitems,
        NoitemsEatery,
        NoitemsBarrel,
        NoitemsTavern,
        UpgradeType1,
        UpgradeType2,
        UpgradeType3,
        UpgradeType4,
        UpgradeType5,
        CongratulationMessage
    }
}
