/*
 * Declares the contracts for each kind of object the garcon handles: stations for baskets, brooms,
 * drinks and snacks, the garbage collector, table mess, dishes, seated customers and the rogue
 * boss, and carnival machines. Most extend IG3DObjects and so give a mark position. The rogue boss
 * and customer contracts extend only IGarconIterable and expose a settable transform instead.
 * Stations share an Accessibility check and a collider, while dishes carry the most state: an
 * optional order, highlight, leftovers, garbage and poison.
 */
using Tavern.Core.Bots.Peoples.Customers;
using UnityEngine;


namespace Tavern.Core.Bots.Garcon
{
    #region Basket with Cadies
    public interface IGBasketWithCadiesIterator : IGarconIterable, IG3DObjects
    {
        bool Accessibility();

        Collider GetCollider();
    }
    #endregion
    #region Broom
    public interface IGBroomIterator : IGarconIterable, IG3DObjects
    {

        Collider GetCollider();
        
        GameObject GetBroom();
        
        GameObject GetBucket();

        void InUse();

        bool Accessibility();
    }
    #endregion
    #region Drinks
    public interface IGDrinksIterator : IGarconIterable, IG3DObjects
    {
        bool Accessibility();

        Collider GetCollider();
    }

    #endregion
    #region GarbageCollector
    public interface IGGarbageCollectorIterator : IGarconIterable, IG3DObjects
    {
        void AddGarbage(GameObject garbage);
    }
    #endregion
    #region Snacks
    public interface IGSnacksIterator : IGarconIterable, IG3DObjects
    {
        bool Accessibility();
        Collider GetCollider();
    }
    #endregion
    #region RogueBoss
    /// <summary>
    /// Same shape as IGCustomerIterator, but a separate type, so an object is treated as either one
    /// only if it implements that interface.
    /// </summary>
    public interface IGRogueBossIterator : IGarconIterable
    {
        Transform LifeViewerTransform
        {
            get;
            set;
        }
    }
    #endregion
    #region Customers
    public interface IGCustomerIterator : IGarconIterable
    {        
        Transform LifeViewerTransform
        {
            get;
            set;
        }
    }
    #endregion
    #region TableMess
    public interface IGTableMessIterator : IGarconIterable, IG3DObjects
    {
        void MessCleaned();
    }
    #endregion
    #region Dish
    public interface IGDishIterator : IGarconIterable, IG3DObjects
    {
        /// <summary>
        /// Nullable, so callers must handle a dish that has no order.
        /// </summary>
        CustomerOrder? CustomerOrder();

        GameObject GetGameObject();
		GameObject GetGameObjectNoCover();
        void DishGone();

        void ActivateHighLight(bool val);
        GameObject GetFoodInside();
        
        void UnsubscribeFromCustomerMark();
        void UpdateHighlightMaterial();

        void ShowLeftOvers(bool val);
        bool IsGarbageOnTheDish();
        /// <summary>
        /// Takes a handler of the eSavca.Observer.ChangedEventHandler type to register on the dish.
        /// </summary>
        void AddEmulEventListener(eSavca.Observer.ChangedEventHandler eventHandler);
        void DispatchEventLeaveTable();

        void TurnFoodIntoGarbage();

        void ReplaceFoodWith(GameObject newFood);
        void PoisonTheFood(GameObject poisonFx);
        bool PoisonedFood();
    }
    #endregion
    #region Carnival
    public interface IGCarnival : IGarconIterable, IG3DObjects
    {
        /// <summary>
        /// The three machine interfaces below each pair this cooking state with a Take method that
        /// hands the food back through the dish contract.
        /// </summary>
        bool IsFoodDone();
        void FoodLauchCook();
    }

    /// <summary>
    /// Honey, meat and popcorn here match the HONEY, MEAT and POPCORN values in
    /// CustomerOrder.FoodTypes.
    /// </summary>
    public interface IGHoneyMachineIterator : IGarconIterable, IG3DObjects, IGCarnival
    {
        IGDishIterator TakeHoney();
    }

    public interface IGMeatMachineIterator : IGarconIterable, IG3DObjects, IGCarnival
    {
        IGDishIterator TakeMeat();
    }

    public interface IGPopcornMachineIterator : IGarconIterable, IG3DObjects, IGCarnival
    {
        IGDishIterator TakePopcorn();
    }

    #endregion
}
