/*
 * Blocks clicks on a recovery timer while it runs. Setting Processing turns the collider off,
 * StartRecoveryProcess sets it and launches _timing, and the "CookingTiming:Done" event clears it
 * so the collider works again.
 */
using System;
using UnityEngine;

namespace TavernGame.Scenes.GuiElements
{
    class RecoveryTimeView : MonoBehaviour
    {
        [SerializeField]
        DrinksRecovery _timing;

        internal Collider ColliderObject;

        bool _processing;

        internal bool Processing
        {
            get { return _processing; }
            // ColliderObject must be assigned before the first set, because the setter
            // dereferences it.
            set 
            {
                _processing = value;
                ColliderObject.enabled = !value;
            }
        }

        void Start()
        {
            _timing.AddEventListener(OnEventHandler);
        }

        /// <summary>
        /// Disables input without launching the timer, so the collider comes back only when
        /// Processing is next set to false.
        /// </summary>
        internal void PreStartProcess()
        {
            Processing = true;
        }

        internal void StartRecoveryProcess(int recoveryTime)
        {
            Processing = true;
            _timing.Launch(recoveryTime);
        }

        void OnDestroy()
        {
            _timing.RemoveEventListener(OnEventHandler);
        }

        void OnEventHandler(object sender, eSavca.Observer.ERespond e)
        {
            switch (e.Type)
            {
                case "CookingTiming:Done":
                    Processing = false;
                    break;
            }
        }
    }
}
