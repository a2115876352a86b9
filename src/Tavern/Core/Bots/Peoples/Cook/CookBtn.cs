/*
 * Turns mouse input on the cook's 3D button into cook events. A click is first checked against the
 * tutorial step. If it passes, it goes to the cook as "Cook:MouseClick" and is then raised from
 * the button. Hovering highlights related cook objects and takes its color from the cook. Leaving
 * sends "Cook:MouseExit".
 */
using eSavca.Observer;

using Tavern.Common.EventSystem.Streams;
using Tavern.Common.Links;
using Tavern.Core.Bots.Garcon;
using Tavern.Core.HighlightingSystem.View3D;
using Tavern.Core.Profiler;
using UnityEngine;

namespace Tavern.Core.Bots.Peoples.Cook
{
    class CookBtn : _AButton3DRoom
    {
        /// <summary>
        /// Cook that receives the click, hover and exit events sent by this button; assigned in the
        /// Unity inspector.
        /// </summary>
        [SerializeField] private CookBehaviour _cook;



        protected override void OnEventHandler(object sender, ERespond e)
        {
        }

        public override void OnMouseButtonDown()
        {

        }
        public override void OnMouseButtonClick()
        {
            // An index of -1 means no tutorial is running, so the click passes straight through;
            // otherwise the tutorial step decides.
            if (ProfileManager.Instance.CurrentProfile.TutorialCurrentIndex != -1)
            {
                int grMarks = 0;
                // Asks listeners for the garcon mark count; the check below reads grMarks right
                // after the dispatch, and if nobody answers it stays 0.
                this.DispatchEvent(new ERespond(nr =>
                {
                    grMarks = (int) nr;
                }, "Cook:GetGarconsNrMark"));


                // Only real step 5 with no garcon marks, or any step above 12, lets the click
                // through; at step 7, for example, the method returns and nothing is sent.
                if ((Links.Instance.TutorialManager.GetRealIndex == 5 && grMarks == 0) ||
                    Links.Instance.TutorialManager.GetRealIndex > 12)
                {
                }
                else
                {
                    return;
                }
            }

            _cook.DispatchEvent(new ERespond("Cook:MouseClick"));
            this.DispatchEvent(new ERespond("OnMouseButtonClick"));
        }
        public override void OnMouseOverObject()
        {
            GameStream.DispatchEvent(GameStreamEvent.HighlightSecondaryObjects, new Pack { Parameters = new object[] { typeof(IGCook) } });
            // A null reply from the cook turns the highlight off; any other reply is cast to a
            // Color and used as the highlight.
            _cook.DispatchEvent(new ERespond(barTwisterColor =>
            {
                if (barTwisterColor == null)
                {
                    Off();
                }
                else
                {
                    HighlightColor = (Color)barTwisterColor;
                }
            }, "Cook:MouseOver"));
        }
        public override void OnMouseEnterObject()
        {
            GameStream.DispatchEvent(GameStreamEvent.HighlightSecondaryObjects, new Pack { Parameters = new object[] { typeof(IGCook) } });
            _cook.DispatchEvent(new ERespond(barTwisterColor =>
            {
                if (barTwisterColor == null)
                {
                    Off();
                }
                else
                {
                    HighlightColor = (Color)barTwisterColor;
                }
            }, "Cook:MouseOver"));
        }
        public override void OnMouseExitObject()
        {
            _cook.DispatchEvent(new ERespond("Cook:MouseExit"));
        }
        public override void Init_AButton3D()
        {
        }
    }
}
