/*
 * Lists six upgradable object kinds, with Chair at 0 and WallDecor at 5.
 */
namespace Tavern.Core.Profiler.Data
{
    public enum UpgradableObjects
    {
        Chair,
        Table,
        Bar,
        Window,
        Entrance,
        WallDecor
    }
}
