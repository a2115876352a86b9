/*
 * Points a tutorial arrow at one host object and waits for that host to report a click.
 * SetHostToListen subscribes to the host, creates the arrow from the "Tutorial/TutorialArrow"
 * resource on first use and moves it onto the host. The arrow adjust methods require that call
 * first, because the arrow exists only after it. On the host's "OnMouseButtonClick" event, the
 * pointer unsubscribes, destroys the arrow and itself, and dispatches "TutorialPointer:TaskDone".
 */
using eSavca.Observer;
using eSavca.Observer.Unity;
using UnityEngine;

namespace Tavern.Common.Unity.Utils.Tutorial
{
    public class TutorialPointer : EMonoObject
    {
        private EMonoObject _host;
        private GameObject _tutorialArrow;

        public void SetHostToListen(EMonoObject eMonoBehaviour)
        {
            // Switching hosts drops the old subscription, so only the latest host can finish the
            // task. The existing arrow is reused.
            if (_host != null)
            {
                _host.RemoveEventListener(OnEventHandler);
            }

            _host = eMonoBehaviour;
            _host.AddEventListener(OnEventHandler);

            if (_tutorialArrow == null)
            {
                _tutorialArrow = (GameObject) Instantiate(Resources.Load("Tutorial/TutorialArrow"));
            }
            _tutorialArrow.transform.position = _host.transform.position;
        }

        public void AdjustArrowTo(Vector3 addToPos)
        {
            // Adds an offset to the current position. Call it after SetHostToListen, since that
            // call resets the arrow onto the host.
            _tutorialArrow.transform.position += addToPos;
        }

        public void SetArrowRotation(Vector3 vector3)
        {
            _tutorialArrow.transform.eulerAngles = vector3;
        }

        public void SetArrowPosition(Vector3 vector3)
        {
            _tutorialArrow.transform.position = vector3;
        }

        private void AutoDie()
        {
            _host.RemoveEventListener(OnEventHandler);

            // Remove pointer arrow -->>
            Destroy(_tutorialArrow.gameObject);
            Destroy(this);
        }

        #region EVENT PROCESSING

        protected override void OnEventHandler(object sender, ERespond e)
        {
            if (e.Type == "OnMouseButtonClick")
            {
                AutoDie();
                // Unity defers Destroy until the end of the frame, so this component can still
                // dispatch after AutoDie.
                DispatchEvent(new ERespond("TutorialPointer:TaskDone"));
            }
        }
        #endregion
    }
}
