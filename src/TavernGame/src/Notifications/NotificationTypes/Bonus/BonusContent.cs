/*
 * Tabbed bonus window with five localized tab titles, each tab showing one entry of _content.
 * Initialize fills _titles and labels the tab buttons in order, so _tabButtons, _titles and
 * _content must line up by index. Launch reopens the tab stored in the profile's CurrentBonusTab
 * once the scale-in finishes, and ActivateContent stores each new choice back there. The OK
 * button, the carnival child's LoadCarnaval and the minigame child's LoadMG all close the window
 * through OnOk; LoadMG first sets the profile's CarnivalTabTrigger.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Common.Unity.Utils;
using eSavca.Observer;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton.Radio;
using Tavern.Core.Localizator;
using Tavern.Core.Profiler;
using Tavern.Core.Resources;
using UnityEngine;
using Tavern.Collections;
using TavernGame.Notifications;
using TavernGame.Notifications.NotificationTypes;
using eSavca.Observer.Unity;


namespace TavernGame.src.Notifications.NotificationTypes.Bonus
{
    internal class BonusContent : TavernGame.Notifications._ANotification
    {
        [SerializeField]
        private ThreeStates_Button _btnOk;
        [SerializeField]
        private TextMesh _title;
        [SerializeField]
        private ThreeStates_RadioButton[] _tabButtons;
        [SerializeField]
        private GameObject[] _content;
        [SerializeField] 
        private EMonoObject _carnaval;
        [SerializeField] 
        private EMonoObject _mgTab;

        private Action _callOnOk;
        /// <summary>
        /// Filled in tab order, so index i titles both _tabButtons[i] and _content[i].
        /// </summary>
        private List<string> _titles = new List<string>();


        private GameObject _currentContent;

        public override System.Action OnCloseAction
        {
            get { return _callOnOk; }
        }

        public override void Initialize(Pack dataPack, Action callOnOk)
        {
            _callOnOk = callOnOk;

            _titles.Add(LocalizatorManager.Instance.GetString(328));
            _titles.Add(LocalizatorManager.Instance.GetString(329));
            _titles.Add(LocalizatorManager.Instance.GetString(330));
            _titles.Add(LocalizatorManager.Instance.GetString(331));
            _titles.Add(LocalizatorManager.Instance.GetString(359));

            _btnOk.SetTitle = LocalizatorManager.Instance.GetString(332);
            // Each button takes the title at its own index, so there can be at most five tab
            // buttons, one per entry in _titles.
            for (int i = 0; i < _tabButtons.Length; i++)
            {
                _tabButtons[i].AddEventListener(OnEventHandler);
                _tabButtons[i].SetTitle = _titles[i];
            }

            gameObject.SetActive(false);
        }

        public override void Launch()
        {
            Main.SoundManager.PlaySound(SystemSoundsCollection.BadCastleEndLevel);

            gameObject.SetActive(true);
            transform.localScale = Vector3.zero;
            iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack, "oncomplete", new Action<object>((xxx) =>
            {
                // This presses the button for the saved tab index, so CurrentBonusTab must be
                // below the number of tab buttons.
                _tabButtons[ProfileManager.Instance.CurrentProfile.CurrentBonusTab].OnMouseButtonDown();
                _btnOk.AddEventListener(OnEventHandler);
                // The child listeners are attached only after the scale-in, together with the OK
                // button.
                _carnaval.AddEventListener(OnEventHandler);
                _mgTab.AddEventListener(OnEventHandler);
                // CarnivalTabTrigger is cleared and saved each time the window opens; LoadMG sets
                // it back to true just before closing.
                ProfileManager.Instance.CurrentProfile.CarnivalTabTrigger = false;
                ProfileManager.Instance.SaveProfile();
            })));

            var mousePosWorld = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            mousePosWorld.z = 0;
            transform.position = mousePosWorld;
            iTween.MoveTo(gameObject, iTween.Hash("position", Vector3.zero, "time", 0.4f, "easetype", iTween.EaseType.easeOutSine, "islocal", true, "ignoretimescale", false));

            
        }

        

        protected override void OnEventHandler(object sender, ERespond e)
        {
            switch (e.Type)
            {
                case "Clicked":
                    if ((ThreeStates_Button)sender == _btnOk)
                    {
                        DispatchEvent(new ERespond("OnOk", null));
                    }

                    break;
                case "LoadCarnaval":
                    DispatchEvent(new ERespond("OnOk", null));
                    break;
                case "LoadMG":
                    ProfileManager.Instance.CurrentProfile.CarnivalTabTrigger = true;
                    DispatchEvent(new ERespond("OnOk", null));
                    break;
                case "ActivateTag":
                    // Tab names map to indices 0 to 4 in _titles order; for example, Music selects
                    // index 2. An unlisted name changes nothing.
                    switch (e.Data.ToString())
                    {
                        case "Concept":
                            ActivateContent(0);
                            break;
                        case "Wallpappers":
                            ActivateContent(1);
                            break;
                        case "Music":
                            ActivateContent(2);
                            break;
                        case "Carnaval":
                            ActivateContent(3);
                            break;
                        case "MiniGames":
                            ActivateContent(4);
                            break;
                    }

                    break;
            }
        }

        /// <summary>
        /// Stores the chosen index in the profile, retitles the window and recalculates its text
        /// bounds.
        /// </summary>
        void ActivateContent(int type)
        {
            ProfileManager.Instance.CurrentProfile.CurrentBonusTab = type;
            _title.text = _titles[type];
            _title.GetComponent<TextBounds>().ResetAndRecalculate();
            foreach (var obj in _content)
            {
                // Only the content object at index type stays active; for example, type 1
                // activates _content[1] and hides the rest.
                obj.SetActive(obj.Equals(_content[type]));
            }
        }
    }
}
