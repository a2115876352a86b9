/*
 * Room container kinds. None is 0, so a default value means no zone.
 */
namespace TavernGame.Scenes.Room.RoomContainers
{
    public enum RoomContainerTypes
    {
        None,
        WaitingZone,        
        BenchZone,
        ChairZone
    }
}
