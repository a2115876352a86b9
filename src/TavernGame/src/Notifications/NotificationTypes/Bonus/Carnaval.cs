/*
 * Grid of eight carnival level buttons in the bonus window; clicking one starts the Carnival scene
 * for that level. Start instantiates one button per entry of _pos, parents it, numbers it from 1
 * and listens to it. A click first tells the parent with LoadCarnaval, which BonusContent turns
 * into OnOk, then stores the level in GlobalParameters and loads the scene.
 */
using eSavca.Observer;
using eSavca.Observer.Unity;
using TavernGame.Notifications;
using TavernGame.Notifications.NotificationTypes;
using Tavern.Core.Profiler;
using Tavern.Core.Resources;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

namespace TavernGame.src.Notifications.NotificationTypes.Bonus
{
    class Carnaval : EMonoObject
    {
        [SerializeField]
        private GameObject _btnPrefab;

        private List<CarnavalBtn> _carnavalBtns;

        /// <summary>
        /// World positions for two rows of four buttons: indices 0 to 3 sit at y 2.5 and 4 to 7 at
        /// y -2.5. The button count follows this array's length.
        /// </summary>
        private Vector3[] _pos =
        {
            new Vector3(-2.4f, 2.5f, 0f),
            new Vector3(0.8f, 2.5f, 0f),
            new Vector3(4f, 2.5f, 0f),
            new Vector3(7.2f, 2.5f, 0f),
            new Vector3(-2.4f, -2.5f, 0f),
            new Vector3(0.8f, -2.5f, 0f),
            new Vector3(4f, -2.5f, 0f),
            new Vector3(7.2f, -2.5f, 0f)
        };

        void Start()
        {
            _carnavalBtns = new List<CarnavalBtn>();
            for (int i = 0; i < _pos.Length; i++)
            {
                var btn = Instantiate(_btnPrefab);
                // The position is set as a world position before parenting, and the parent call
                // keeps it in world space.
                btn.transform.position = _pos[i];
                btn.transform.parent = transform;
                _carnavalBtns.Add(btn.GetComponent<CarnavalBtn>());
                // Levels are one-based: the button at _pos[0] gets level 1 and the one at _pos[7]
                // gets level 8.
                _carnavalBtns[i].Init(i + 1);
                _carnavalBtns[i].AddEventListener(OnEventHandler);
            }
        }

        protected override void OnEventHandler(object sender, ERespond e)
        {
            switch (e.Type)
            {
                case "Clicked":
                    DispatchEvent(new ERespond("LoadCarnaval", null));
                    LoadCarnival(((CarnavalBtn) sender)._level);
                    break;
            }
        }

        void LoadCarnival(int level)
        {
            GlobalParameters.Instance.CarnivalLevel = level;
            // Parameters are reset to four zeros before the scene load.
            GlobalParameters.Instance.Parameters = new object[]{0, 0, 0, 0};
            Main.ScenesManager.LoadScene("Carnival", false);
        }


        public void OnDestroy()
        {
            // _carnavalBtns is created only in Start, so this loop relies on Start having run.
            foreach (var btn in _carnavalBtns)
            {
                btn.RemoveEventListener(OnEventHandler);
            }
        }
    }
}
