/*
 * Lists the Rogue's seated animations, named like CustomerAnimationTypes members but numbered from
 * 0, so their values differ from the customer enum's.
 */
namespace Tavern.Core.Bots.Peoples.Bosses.Rogue
{
    public enum RogueAnimationTypes
    {
        SittingAtTheTableReadingMenu,
        SittingAtTheTableCallingGarcon,
        SittingAtTheTableWaitingOrder,
        SittingAtTheTableAnger,
        SittingAtTheTableEating,
        SittingAtTheTableWishing,
    }
}
