namespace Tavern.Common.Links.Const
{
    /// <summary>
    /// Achievement numbers as Main.GetWinValueOfAch maps them.
    /// </summary>
    public static class Achievement
    {
        public const int Carnival = 15;
    }
}
