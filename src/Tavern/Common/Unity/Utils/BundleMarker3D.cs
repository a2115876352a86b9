using UnityEngine;

namespace Tavern.Common.Unity.Utils
{
    /// <summary>
    /// Marks a part of a 3D art bundle (a container to parent things to, a collider, an object to
    /// show) so the code finds it by type.
    /// </summary>
    public class BundleMarker3D : MonoBehaviour
    {
        public enum MarkerTypes
        {
            BarCookContainer,
            BarDishContainer,
            BarDrinksContainer,
            BarSnaksContainer,
            BarSweetmeatsContainer,
            BarTwisterContainer,
            BarTwister_PaperContainer,
            BarTwister_PaperObject,
            BarTwister_Rotator,
            BasketCandies_Candy,
            BasketCandies_Collider,
            BenchAssHolder,
            BenchObject,
            Boss2Container,
            Boss2TeleportToPoint,
            ChairAssHolder,
            CustomerCollider,
            DishCover,
            Drinks_Collider,
            Drinks_Object,
            GarbagePet,
            MessKiller_Broom,
            MessKiller_Bucket,
            MessKiller_Collider,
            MessKiller_Shadow,
            Snacks_Collider,
            Snacks_Food,
            TableChairContainer
        }

        public MarkerTypes MarkerType;
    }
}
