/*
 * Lets a room container take in a customer controller.
 */
namespace TavernGame.Scenes.Room.RoomContainers
{
    interface IRoomContainer
    {
        void Add(Customers.CustomerController customer);
    }
}
