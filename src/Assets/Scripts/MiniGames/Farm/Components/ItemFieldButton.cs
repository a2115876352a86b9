/*
 * Clickable farm item that reports presses and hovers to its listeners and animates its own
 * removal and selection. ColumnManager reads and writes Id, Pos and ColumnId and listens for
 * "Item:Die", which Collected sends before the item destroys itself. Selected starts a repeating
 * shrink-and-grow pulse on the graphic, and Unselected scales the graphic back to full size.
 */
namespace MiniGames.Farm.Components
{
    using eSavca.Observer;
    using System;
    using Tavern.Core.HighlightingSystem.View3D;
    using UnityEngine;

    internal class ItemFieldButton : _AButton3D
    {
        /// <summary>
        /// Item type, a 1-based index into the column's prefab list.
        /// </summary>
        public int Id;
        /// <summary>
        /// Slot in the column, 0 at the bottom; it sets the target height when items fall.
        /// </summary>
        public int Pos;
        public int ColumnId;
        
        [SerializeField]
        private GameObject _graphic;

        [SerializeField]
        private GameObject _destroyPrefab;
        
        private bool _downScale;

		#region protected methods
        protected override void OnEventHandler(object sender, ERespond e)
        {
        }

        public override void OnMouseButtonDown()
        {
            DispatchEvent(new ERespond("Item:MDown", (object)null));
        }

        public override void OnMouseButtonClick()
        {
           
        }

        public override void OnMouseOverObject()
        {
            DispatchEvent(new ERespond("Item:MOver", (object)null));
        }

        public override void OnMouseEnterObject()
        {
            
        }

        public override void OnMouseExitObject()
        {
            
        }

        /// <summary>
        /// Expects _graphic to have a first child with a Renderer, which is drawn at order 2 on the
        /// Default layer.
        /// </summary>
        public override void Init_AButton3D()
        {
            var gr1 = _graphic.transform.GetChild(0);
            gr1.GetComponent<Renderer>().sortingLayerName = "Default";
            gr1.GetComponent<Renderer>().sortingOrder = 2;
        }

		#endregion protected methods
        /// <summary>
        /// "Item:Die" goes out first so the column drops the item from its list, and the collider
        /// is turned off so it can't be clicked again while it animates.
        /// </summary>
        internal void Collected(Vector3 destinationPoint, bool flyToPoint = true)
        {
            DispatchEvent(new ERespond("Item:Die", (object)null)); 
            this.GetComponent<Collider>().enabled = false;
            var expl = (GameObject)Instantiate(_destroyPrefab);
            var pos = this.gameObject.transform.position;
            // z = -1 places the effect in front of the items.
            pos.z = -1;
            expl.transform.position = pos;
            var pss = expl.GetComponentsInChildren<ParticleSystem>();
            // Particles take the inherited HighlightColor, so the burst matches the item.
            foreach (var ps in pss)
                ps.startColor = HighlightColor;
            // Without a destination the item shrinks to nothing in place; otherwise it flies to
            // destinationPoint in world space, and both paths destroy it after 0.25 seconds.
            if (!flyToPoint)
            {
                iTween.ScaleTo(gameObject, iTween.Hash(
                        "scale", Vector3.zero,
                        "time", 0.25f,
                        "easetype", iTween.EaseType.easeInBack,
                        "oncomplete", new Action<object>(xxx =>
                        {
                            Destroy(gameObject);
                        })
                    ));
            }
            else
            {
                iTween.MoveTo(gameObject, iTween.Hash(
                    "position", destinationPoint,
                    "time", 0.25f,
                    "easetype", iTween.EaseType.easeInSine,
                    "islocal", false,
                    "oncomplete", new Action<object>(xxx =>
                    {
                        Destroy(gameObject);
                    })
                    ));
            }
        }

        /// <summary>
        /// Each finished tween calls Selected again, so the graphic keeps alternating between 0.85
        /// over 0.25 seconds and 1 over 0.5 seconds.
        /// </summary>
        internal void Selected()
        {
            _downScale = !_downScale;
            var scale = _downScale ? 0.85f : 1;
            var time = _downScale ? 0.25f : 0.5f;
            var type = _downScale ? iTween.EaseType.easeOutSine : iTween.EaseType.easeOutBack;
            iTween.ScaleTo(_graphic, iTween.Hash(
                        "scale", new Vector3(scale, scale, scale),
                        "time", time,
                        "easetype", type,
                        "oncomplete", new Action<object>(xxx =>
                        {
                            Selected();
                        })
                    ));
        }

        internal void Unselected()
        {
            // Clearing the flag means a later Selected starts with the shrink step.
            _downScale = false;
            iTween.ScaleTo(_graphic, iTween.Hash(
                        "scale", new Vector3(1, 1, 1),
                        "time", 0.25f,
                        "easetype", iTween.EaseType.easeOutBack)
                    );
        }
    }
}
