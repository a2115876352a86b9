/*
 * Builds the bonus mini-game menu. On Start it spawns one button per level at fixed positions,
 * parents each under this object and initializes it with a level name. A click from a button is
 * forwarded as a LoadMG event, then flags the profile for a bonus run and loads that button's
 * scene. OnDestroy removes the listeners added in Start.
 */
using System.Collections.Generic;
using eSavca.Observer;
using eSavca.Observer.Unity;
using Tavern.Core.Profiler;
using Tavern.Core.Resources;
using UnityEngine;
using static TavernGame.Main;

namespace Assets.Scripts.Tavern.Notifications.NotificationTypes.Bonus
{
    internal class MgTab : EMonoObject
    {
        [SerializeField] private GameObject _btnPrefab;
        /// <summary>
        /// _pos and _levels are read by the same index, so they must stay the same length; the loop
        /// runs over _pos.
        /// </summary>
        private Vector3[] _pos = {
                                     new Vector3(-1.5f, 2, 0),
                                     new Vector3(2.5f, 2, 0),
                                     new Vector3(6.5f, 2, 0),
                                     new Vector3(-1.5f, -2, 0),
                                     new Vector3(2.5f, -2, 0)
                                 };
        private string[] _levels = { "Farm", "Klondike", "Kitchen", "Paddock", "Dragons" };
        private List<MgBtn> _mgBtns;

        private void Start()
        {
            _mgBtns = new List<MgBtn>();
            for (int i = 0; i < _pos.Length; i++)
            {
                var obj = Instantiate(_btnPrefab);
                obj.transform.position = _pos[i];
                obj.transform.parent = transform;
                _mgBtns.Add(obj.GetComponent<MgBtn>());
                _mgBtns[i].Init(_levels[i]);
                _mgBtns[i].AddEventListener(OnEventHandler);
            }
        }

        protected override void OnEventHandler(object sender, ERespond e)
        {
            switch (e.Type)
            {
                case ERespond.Clicked:
                    DispatchEvent(new ERespond("LoadMG", null));
                    // The sender is cast to MgBtn, so only MgBtn instances may be registered with
                    // this handler.
                    LoadMG((((MgBtn)sender)._levelName));
                    break;
            }
        }

        private void LoadMG(string level)
        {
            ProfileManager.Instance.CurrentProfile.BonusMiniGameTrigger = true;
            GlobalParameters.Instance.Parameters = new object[] { 0, 120, 0, 0 };
            ScenesManager.LoadScene(level, false);
        }

        public void OnDestroy()
        {
            foreach (var mgBtn in _mgBtns)
            {
                mgBtn.RemoveEventListener(OnEventHandler);
            }
        }
    }
}
