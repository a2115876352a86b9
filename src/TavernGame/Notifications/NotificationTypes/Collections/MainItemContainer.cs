/*
 * Spawns one prefab copy into the serialized container at local origin; GettingCollectionItem uses
 * it for the composed picture.
 */
using UnityEngine;

namespace TavernGame.Notifications.NotificationTypes.Collections
{
    class MainItemContainer : MonoBehaviour
    {
        [SerializeField] private Transform _container;
        public void PlaceItem(GameObject item)
        {
           var itm= Instantiate(item);
            itm.transform.parent = _container;
            itm.transform.localPosition = Vector3.zero;

        }
    }
}
