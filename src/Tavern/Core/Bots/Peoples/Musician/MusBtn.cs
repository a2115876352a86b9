/*
 * Clickable 3D button for the musician. A click sends MusBtn:Clicked to its listeners unless the
 * button is blocked. The Block setter switches the highlight between the not-ready and ready
 * colours from Settings. The other mouse hooks do nothing.
 */
using Tavern.Common.Unity.Utils;
using Tavern.Core.HighlightingSystem.View3D;
using UnityEngine;

namespace Tavern.Core.Bots.Peoples.Musician
{
    public class MusBtn : _AButton3DRoom
    {
        private bool _blocked;

        private void Start()
        {
            // The highlight stays fully transparent until Block is set for the first time.
            HighlightColor = new Color(0,0,0,0);
        }

        protected override void OnEventHandler(object sender, eSavca.Observer.ERespond e)
        {
        }

        public override void OnMouseButtonDown()
        {
        }

        public override void OnMouseButtonClick()
        {
            if (Block)
                return;

            DispatchEvent(new eSavca.Observer.ERespond("MusBtn:Clicked", null));
        }

        public override void OnMouseOverObject()
        {
        }

        public override void OnMouseEnterObject()
        {
        }

        public override void OnMouseExitObject()
        {
        }

        public override void Init_AButton3D()
        {
        }

        public bool Block
        {
            get { return _blocked; }
            set
            {
                _blocked = value;

                HighlightColor = value
                    ? Settings.ColorNotReadyToIteractWithGarcon
                    : Settings.ColorReadyToIteractWithGarcon;
            }
        }
    }
}
