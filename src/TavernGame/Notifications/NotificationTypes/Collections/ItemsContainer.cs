/*
 * Holds the four piece sprites of a collection and animates them for GettingCollectionItem.
 * PlaceItems fills the four slots and covers unowned pieces with placeholders. ActivatePiece fades
 * one piece in and CastIntoOne shrinks the whole container, and each reports completion with an
 * event. All of its tweens ignore time scale, so they run while the game is paused.
 */
using eSavca.Observer.Unity;
using UnityEngine;
using eSavca.Observer;

namespace TavernGame.Notifications.NotificationTypes.Collections
{
    class ItemsContainer : EMonoObject
    {
        [SerializeField] private GameObject _noItem;
        [SerializeField] private Transform _container1;
        [SerializeField] private Transform _container2;
        [SerializeField] private Transform _container3;
        [SerializeField] private Transform _container4;

        /// <summary>
        /// Keeps the spawned pieces so that ActivatePiece can reach them by index 0 to 3.
        /// </summary>
        private GameObject[] _pieces = new GameObject[4];

        public void PlaceItems(GameObject item1, GameObject item2, GameObject item3, GameObject item4, int currentToShow)
        {
            _pieces[0] = Instantiate(item1);
            _pieces[1] = Instantiate(item2);
            _pieces[2] = Instantiate(item3);
            _pieces[3] = Instantiate(item4);

            _pieces[0].transform.parent = _container1;
            _pieces[1].transform.parent = _container2;
            _pieces[2].transform.parent = _container3;
            _pieces[3].transform.parent = _container4;

            _pieces[0].transform.localPosition =  _pieces[1].transform.localPosition =  _pieces[2].transform.localPosition = _pieces[3].transform.localPosition = Vector3.zero;

            // Piece i (0-based) is visible only when currentToShow > i. The piece at index
            // currentToShow is also the one whose placeholder shrinks away, leaving it ready for
            // ActivatePiece.
            SetAlpha(_pieces[3].GetComponent<SpriteRenderer>(), currentToShow<4? 0 : 1, currentToShow==3);
            SetAlpha(_pieces[2].GetComponent<SpriteRenderer>(), currentToShow < 3 ? 0 : 1, currentToShow == 2);
            SetAlpha(_pieces[1].GetComponent<SpriteRenderer>(), currentToShow < 2 ? 0 : 1, currentToShow == 1);
            SetAlpha(_pieces[0].GetComponent<SpriteRenderer>(), currentToShow < 1 ? 0 : 1, currentToShow == 0);

        }


        public void ActivatePiece(int pieceNr)
        {
            var sprite = _pieces[pieceNr].GetComponent<SpriteRenderer>();
            var color = sprite.color;
            var alpha = color.a;
            // Tweens alpha from its current value to 1 while scale runs from 2 at alpha 0 down to
            // 1 at alpha 1, so the piece seems to drop into place; easeOutBack may briefly carry
            // the value past 1.
            iTween.ValueTo(sprite.gameObject, iTween.Hash("from", alpha, "to", 1, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack, "ignoretimescale", true, "onupdate",
                (System.Action<object>)(xxx =>
                {
                    // color is a struct copy captured by the closure, so it has to be assigned
                    // back to sprite.color on every update.
                    color.a = (float)xxx;
                    sprite.color = color;
                    sprite.transform.localScale = Vector3.one*(2-(float) xxx);
                }), "oncomplete", (System.Action<object>)(xx =>
                {
                    DispatchEvent(new ERespond("ItemsContainer:ActivateDone", null));
                })));

        }

        public void CastIntoOne()
        {
            // Scaling the whole container to zero hides all four pieces together before "CastDone"
            // fires.
            iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.25f, "easetype", iTween.EaseType.easeInCubic, "ignoretimescale", true, "oncomplete",
                (System.Action<object>)(xxx =>
                {
                 
                    DispatchEvent(new ERespond("ItemsContainer:CastDone", null));
         
                })));
            

        }

        private void SetAlpha(SpriteRenderer sprite, float alpha, bool hideNoItems)
        {
            var color = sprite.color;
            color.a = alpha;
            sprite.color = color;
            // Callers in this class pass only 0 or 1, so an exact comparison picks out the hidden
            // case.
            if (alpha == 0)
            {
                var noitem=Instantiate(_noItem);
                noitem.transform.parent = sprite.transform.parent;
                noitem.transform.localPosition = Vector3.zero;
                // A placeholder flagged this way shrinks to nothing over 0.5 s, clearing the slot
                // for the piece about to be activated.
                if (hideNoItems)
                {
                    iTween.ScaleTo(noitem, iTween.Hash("scale", Vector3.zero, "time", 0.5f, "easetype", iTween.EaseType.easeInBack, "ignoretimescale", true));
                }
            }
        }

        protected override void OnEventHandler(object sender, ERespond e)
        {
        }
    }
}
