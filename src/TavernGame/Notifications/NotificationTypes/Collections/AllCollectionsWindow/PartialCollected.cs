/*
 * Lays out a partly gathered collection: its four pieces in four slots, and the composed picture
 * at half opacity in the main slot. Slots the player does not own yet are then swapped for
 * placeholders. AllCollections calls AddItems on each change, and every call first clears all five
 * containers, so views from earlier collections do not pile up.
 */
using Tavern.Common.Unity.Utils;
using UnityEngine;

namespace TavernGame.Notifications.NotificationTypes.Collections.AllCollectionsWindow
{
class PartialCollected : MonoBehaviour
{
    [SerializeField] private Transform _container1;
    [SerializeField] private Transform _container2;
    [SerializeField] private Transform _container3;
    [SerializeField] private Transform _container4;
    [SerializeField] private Transform _mainContainer;
    [SerializeField] private GameObject _noItemPrefab;

    public void AddItems(GameObject item1, GameObject item2, GameObject item3, GameObject item4, int currentToShow, GameObject composedItem)
    {
        ClearAll();

        var itm1 = Instantiate(item1);
        var itm2 = Instantiate(item2);
        var itm3 = Instantiate(item3);
        var itm4 = Instantiate(item4);
        var itmComp = Instantiate(composedItem);

        itm1.transform.parent = _container1;
        itm2.transform.parent = _container2;
        itm3.transform.parent = _container3;
        itm4.transform.parent = _container4;
        itmComp.transform.parent = _mainContainer;
        itmComp.transform.localScale=Vector3.one;


        itm1.transform.localPosition =  itm2.transform.localPosition = itm3.transform.localPosition =itm4.transform.localPosition=itmComp.transform.localPosition = Vector3.zero;
        // The half-alpha composed sprite at sorting order 2 works as a faded preview of the
        // finished set.
        itmComp.GetComponent<SpriteRenderer>().color=new Color(1, 1, 1, 0.5f);
        itmComp.GetComponent<SpriteRenderer>().sortingOrder = 2;

        // Slots fill in order; with currentToShow 2, slots 3 and 4 get placeholders while slots 1
        // and 2 keep their pieces.
        Hide(_container4, currentToShow < 4);
        Hide(_container3, currentToShow < 3);
        Hide(_container2, currentToShow < 2);
        Hide(_container1, currentToShow < 1);
    }

    private void ClearAll()
    {
        _container1.ClearContainer();
        _container2.ClearContainer();
        _container3.ClearContainer();
        _container4.ClearContainer();
        _mainContainer.ClearContainer();
    }

    private void Hide(Transform container, bool val=true)
    {
        if (val)
        {
            // The real piece is removed before the placeholder goes in, so a slot never holds
            // both.
            container.ClearContainer();
            var noitem = Instantiate(_noItemPrefab);
            noitem.transform.parent = container;
            noitem.transform.localPosition = Vector3.zero;
        }
    }

}
}
