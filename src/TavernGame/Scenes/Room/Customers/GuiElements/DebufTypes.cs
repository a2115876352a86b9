/*
 * Names the kinds of customer debuf, from PeaceTime at 0 to LifeTime at 5.
 */
using TavernGame.Scenes.Room.Customers.GuiElements;

namespace TavernGame.Scenes.Room.Customers.GuiElements
{
    public enum DebufTypes
    {        
        PeaceTime,        
        MessTable,
        MoneyForFood,        
        OrderCandy,        
        OrderSnacks,
        LifeTime        
    }
    
}
