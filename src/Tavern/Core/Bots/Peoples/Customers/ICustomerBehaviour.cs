/*
 * Defines the order a customer places and the behaviour other objects use to drive a customer. A
 * CustomerOrder ties a food number to a customer ID and a mark. Because CustomerOrder is a struct,
 * assignment copies it, so changes to a copy do not reach the original.
 */
using UnityEngine;

namespace Tavern.Core.Bots.Peoples.Customers
{
    public struct CustomerOrder
    {
        public int FoodType;

        public int CustomerID;

        public CustomerMark Mark;

        /// <summary>
        /// The carnival's foods, numbered as its customers expect them and its machines make them.
        /// </summary>
        public static class FoodTypes
        {
            /// <summary>
            /// These are plain int constants rather than an enum, so FoodType accepts any int, and
            /// nothing here limits it to 0, 1 or 2.
            /// </summary>
            public const int MEAT = 0;
            public const int HONEY = 1;
            public const int POPCORN = 2;
        }
    }

    public interface ICustomerBehaviour : IBotBehaviour
    {
        string CustomerType { get; }

        int ID { get; set; }

        void SitTheTable();

        int TookOrder();

        void Pay();

        void DeactivateCollider();

        void GetDishWithFood(GameObject dish);

        void ActivateDish();

        void DishToGarbage();

        void CurrentFoodDone();

        void ReleaseDish();

        void OnTableMess(bool val);

        void OnTableNoise();

        void GetSweets();

        void GetSnacks(GameObject snacksGO);

        /// <summary>
        /// Unlike the other giving methods, this reports through a bool whether the drinks were
        /// given.
        /// </summary>
        bool TryToGiveDrinks();

        void ClaimBenchBonus();

        /// <summary>
        /// Takes the debuf kind as a string rather than a DebufTypes value, so names are not
        /// checked at compile time.
        /// </summary>
        void SetDebuf(string debufType, float addValue);

        void RobbedByAThief(); 
    }

    public interface ICustomerLinker
    {
        CustomerBehaviour CustomerBehaviour { get; }
    }
}
