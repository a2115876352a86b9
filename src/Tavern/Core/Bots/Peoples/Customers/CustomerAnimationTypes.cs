/*
 * Lists customer animations grouped as standing, on a bench, seated at a table, then leaving. The
 * seated values 5 to 10 share names with RogueAnimationTypes but not their numbers.
 */
namespace Tavern.Core.Bots.Peoples.Customers
{
    public enum CustomerAnimationTypes
    {
        StandingIdle,
        StandingAnger,
        BenchIdle,
        BenchAnger,
        SittingAtTheTableTemp,
        SittingAtTheTableReadingMenu,
        SittingAtTheTableCallingGarcon,
        SittingAtTheTableWaitingOrder,
        SittingAtTheTableAnger,
        SittingAtTheTableEating,
        SittingAtTheTableWishing,
        LeavingUnpleased,
        LeavingHappy
    }
}
