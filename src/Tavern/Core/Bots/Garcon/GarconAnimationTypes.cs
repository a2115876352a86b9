/*
 * Lists five idle animations, then five walk animations in matching order, so each walk value is
 * its idle value plus five.
 */
namespace Tavern.Core.Bots.Garcon
{
    public enum GarconAnimationTypes
    {
        IdleEmpty,
        IdleLeft,
        IdleRight,
        IdleRightLeft,
        IdleWithBroom,
     
        WalkEmpty,
        WalkLeft,
        WalkRight,
        WalkRightLeft,
        WalkWithBroom,
     }
}
