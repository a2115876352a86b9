/*
 * Lists the bubbles a customer can show. FoodMeat, FoodHoney and FoodPopcorn are 9, 10 and 11, so
 * FoodMeat plus a carnival FoodType from 0 to 2 gives the matching bubble.
 */
namespace TavernGame.Scenes.Room.Customers.GuiElements
{
    public enum BubbleType
    {
        WaitingForSit,        
        CleanTable,
        SnackReq,        
        CandyReq,
        ReadyToPay,
        CallingGarcon,
        FoodEatery,
        FoodBarrel,
        FoodTavern,
        FoodMeat,
        FoodHoney,
        FoodPopcorn,
        Anger
    }
}
