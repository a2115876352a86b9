/*
 * Reports the pointer hovering over or leaving an edge zone as MouseOver and MouseOut events.
 * MouseOver is sent on every frame Unity calls OnMouseOver. PauseRayCast silences both events
 * until ResumeRayCase arrives, and LeftCorner is set by the listener to tell the two zones apart.
 */
using eSavca.Observer;
using eSavca.Observer.Unity;
using Tavern.Common.EventSystem;
using Tavern.Common.EventSystem.Streams;

namespace TavernGame.Scenes.GameMap.CameraManipulator
{
    class CornerTrigger : EMonoObject
    {
        public bool LeftCorner { get; set; }
        /// <summary>
        /// Set by PauseRayCast and cleared by ResumeRayCase; while true, no events are dispatched.
        /// </summary>
        private bool _pause;

        private void Awake()
        {
            GameStream.AddEventListener(GameStreamEvent.PauseRayCast, OnManipulation);
            GameStream.AddEventListener(GameStreamEvent.ResumeRayCase, OnManipulation);
        }

        private void OnManipulation(BaseEvent e)
        {
            switch ((GameStreamEvent)e.Type)
            {
                case GameStreamEvent.PauseRayCast:
                    _pause = true;
                    break;
                case GameStreamEvent.ResumeRayCase:
                    _pause = false;
                    break;
            }
        }

        protected override void OnEventHandler(object sender, ERespond e)
        {
        }

        private void OnMouseOver()
        {
            if (!_pause)
            {
                DispatchEvent(new ERespond("MouseOver"));
            }
        }

        private void OnMouseExit()
        {
            if (!_pause)
            {
                DispatchEvent(new ERespond("MouseOut"));
            }
        }
    }
}
