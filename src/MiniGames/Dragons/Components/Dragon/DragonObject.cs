/*
 * Drives one dragon head: it rises from a start point to a target, waits a few seconds, then sinks
 * back and destroys itself, or sinks early when hit by a tomato. _timeLife links the phases: -1
 * keeps Update idle, the rise's oncomplete sets it to 4 to start the countdown, and OnHit sets it
 * back to -1. Both ways out go through MoveDown, whose oncomplete dispatches Dragon:Die before
 * destroying the object.
 */
namespace MiniGames.Dragons.Components.Dragon
{
    using System;
    using Tavern.Collections;
    using Tavern.Common.Links;
    using Tavern.Common.Unity.Utils;
    using Tavern.Core.Profiler;
    using UnityEngine;
    using eSavca.Observer;
    using eSavca.Observer.Unity;

    class DragonObject : EMonoObject
    {
        [SerializeField]
        private SplachOnFace _splashManager;
        [SerializeField]
        private EarsManager _earsManager;

        public int ID { get; private set; }

        //время жизни дракона, в секундах
        private float _timeLife = -1f;

        /// <summary>
        /// Start position, kept so MoveDown can return the head to where it came from.
        /// </summary>
        private Vector3 _fromPos;
 
        //-------------------------------------------------------------------------------
        public void Initialize(int depth, Vector3 from, Vector3 to, float zRot, int id)
        {
            ID = id;

            gameObject.transform.position = _fromPos = from;
            gameObject.transform.eulerAngles = new Vector3(0, 0, zRot);

            Utils.SetSortingPropsToChilders("Default", depth, gameObject);

            Links.Instance.Main.PlaySound(MiniGamesSoundCollection.DragonsHeadAppear);

            iTween.MoveTo(gameObject, iTween.Hash("position", to, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack, "oncomplete",
                    (Action<object>)((xxx) =>
                    {
                        _earsManager.Flit();

                        _timeLife = 4;
                    })));
        }

        //-------------------------------------------------------------------------------
        //вызывается из коллизии при контакте с ним томата
        public void OnHit()
        {
            Links.Instance.Main.PlaySound(MiniGamesSoundCollection.DragonsMissleHitDragon);
            MoveDown(1f);
            // Reset so the Update countdown does not also call MoveDown while the hit sink is
            // running.
            _timeLife = -1f;
            DispatchEvent(new ERespond("Dragon:Hit", null));
            ProfileManager.Instance.CurrentProfile.Ach10_Dragons++;
        }

        //-------------------------------------------------------------------------------
        private void MoveDown(float timeDown)
        {
            // The ears stop before sinking, whichever path called this.
            _earsManager.StopFlitting();
            iTween.MoveTo(gameObject, iTween.Hash("position", _fromPos, "time", timeDown, "easetype", iTween.EaseType.linear, "oncomplete",
                    (Action<object>)((xxx) =>
                    {
                        DispatchEvent(new ERespond("Dragon:Die", null));
                        Destroy(gameObject);
                    })));
        }

        //-------------------------------------------------------------------------------
        private void Update()
        {
            // Values at or below zero mean no countdown is active; a 4-second life at 60 frames
            // per second ends after about 240 frames.
            if (_timeLife <= 0)
                return;

            _timeLife -= Time.deltaTime;
            if (_timeLife <= 0)
            {
                Links.Instance.Main.PlaySound(MiniGamesSoundCollection.DragonsHeadHiding);
                MoveDown(0.25f);
            }
        }

        protected override void OnEventHandler(object sender, ERespond e)
        {
        }
    }
}
