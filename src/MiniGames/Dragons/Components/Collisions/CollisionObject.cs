/*
 * Receives tomato hits for a dragon, sticks the splat onto this object and tells the dragon it was
 * hit.
 */
namespace MiniGames.Dragons.Components.Collisions
{
    using MiniGames.Dragons.Components.Dragon;
    using UnityEngine;
 
    class CollisionObject : MonoBehaviour
    {
        //идентификатор дракона, в которого попали
        public int ID;

        [SerializeField]
        private SpriteRenderer _dragonSprite;

        //-------------------------------------------------------------------------------
        public void HitDragon(TomatoSplat tomatoSplash)
        {
            // One order above the dragon sprite so the splat draws over it; parenting makes it
            // move with this object.
            tomatoSplash.SetDepth(_dragonSprite.sortingOrder + 1);
            tomatoSplash.transform.parent = this.transform;
            DragonObject db = _dragonSprite.GetComponent<DragonObject>();
            db.OnHit();
        }
    }
}
