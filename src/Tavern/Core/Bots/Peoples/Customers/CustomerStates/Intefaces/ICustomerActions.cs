/*
 * The customer's state contract: on top of the bot lifecycle it covers sitting, ordering, eating,
 * candy, snack and cleaning requests, noise and paying. MakeOrder returns the order as an int.
 * Four Update methods take a percent as a float, while UpdateMoneyForFood takes no argument.
 */
namespace Tavern.Core.Bots.Peoples.Customers.CustomerStates.Intefaces
{
    public interface ICustomerActions : IActions
    {
        int GetCustomerID();

        bool IsReadyForIteration();

        void SitAtTheTable();

        int MakeOrder();

        void StartEat();

        void RequestCandies();

        void OnGetCandy();

        void RequestCleanTable();

        void OnTableClear();

        void Pay();

        void CallSecondObjects();

        void OnTableNoise();

        void OnGetSnacks();

        void UpdatePieceTime(float percent);

        void UpdateMoneyForFood();

        void UpdateOrderSnacks(float percent);

        void UpdateOrderCandy(float percent);

        void UpdateMessTable(float percent);
    }
}
