/*
 * Runs the achievements scene. Start subscribes to the back button and to every icon in the
 * inspector list, copies each entry's type onto its icon, and dims the icons whose conditions the
 * current profile does not meet. Hover events from the icons reach OnEventHandler, which passes
 * the hovered type to the static description bar. A click on the back button or the Escape key
 * leads to the main menu, and OnDestroy unsubscribes the icons.
 */
using System.Collections.Generic;
using eSavca.Observer;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using Tavern.Core.Profiler;
using Tavern.Core.Profiler.Data;
using UnityEngine;

namespace TavernGame.Scenes.Ach
{
    /// <summary>
    /// Класс сцены Achiv, обрабатывающий диспетчеры.
    /// </summary>
    internal class Achiv : MonoBehaviour
    {
        [SerializeField]
        private ThreeStates_Button _backBtn;
        [SerializeField]
        private AchDescBar _descBar;
        [SerializeField]
        private AchDescBarStatic _descBarStatic;
        /// <summary>
        /// Each entry pairs an achievement type with its icon; list order does not matter because
        /// the type travels with the icon.
        /// </summary>
        [SerializeField]
        private List<AchObj> _achObjects;


        private void Start()
        {
            _backBtn.AddEventListener(OnEventHandler);
            // The animated description bar is hidden at start; the handler below drives only the
            // static bar.
            _descBar.gameObject.SetActive(false);
            foreach (var a in _achObjects)
            {
                // The handler reads AchType from the sender, so without this copy every icon would
                // report the enum's default value.
                a.Ach.AchType = a.Type;
                a.Ach.AddEventListener(OnEventHandler);
                // Counter achievements stay locked while the profile value is below the win value.
                // For example, a win value of 10 with 7 recorded leaves the icon dimmed, while 10
                // or more keeps it bright. Flag achievements stay locked while their profile flag
                // is false.
                var winVal = Main.AchManager.GetWinValue(a.Type);
                switch (a.Type)
                {
                    case Tavern.Core.Profiler.Data.AchTypes.Ach1:
                        if (ProfileManager.Instance.CurrentProfile.Ach1_Bosses < winVal)
                        {
                            a.Ach.Closed();
                        }
                        break;
                    case Tavern.Core.Profiler.Data.AchTypes.Ach2:
                        if (ProfileManager.Instance.CurrentProfile.Ach2_WardrobeTicket < winVal)
                        {
                            a.Ach.Closed();
                        }
                        break;
                    case Tavern.Core.Profiler.Data.AchTypes.Ach3:
                        if (!ProfileManager.Instance.CurrentProfile.Ach3_Done)
                        {
                            a.Ach.Closed();
                        }
                        break;
                    case Tavern.Core.Profiler.Data.AchTypes.Ach4:
                        if (ProfileManager.Instance.CurrentProfile.Ach4_CollectedItems < winVal)
                        {
                            a.Ach.Closed();
                        }
                        break;
                    case Tavern.Core.Profiler.Data.AchTypes.Ach5:
                        if (ProfileManager.Instance.CurrentProfile.Ach5_MoneySpent < winVal)
                        {
                            a.Ach.Closed();
                        }
                        break;
                    case Tavern.Core.Profiler.Data.AchTypes.Ach6:
                        if (ProfileManager.Instance.CurrentProfile.Ach6_Stars < winVal)
                        {
                            a.Ach.Closed();
                        }
                        break;
                    case Tavern.Core.Profiler.Data.AchTypes.Ach7:
                        if (!ProfileManager.Instance.CurrentProfile.Ach7_Tutorial)
                        {
                            a.Ach.Closed();
                        }
                        break;
                    case Tavern.Core.Profiler.Data.AchTypes.Ach8:
                        if (ProfileManager.Instance.CurrentProfile.Ach8_ServClients < winVal)
                        {
                            a.Ach.Closed();
                        }
                        break;
                    case Tavern.Core.Profiler.Data.AchTypes.Ach9:
                        if (!ProfileManager.Instance.CurrentProfile.Ach9_KlondikeGold)
                        {
                            a.Ach.Closed();
                        }
                        break;
                    case Tavern.Core.Profiler.Data.AchTypes.Ach10:
                        if (ProfileManager.Instance.CurrentProfile.Ach10_Dragons < winVal)
                        {
                            a.Ach.Closed();
                        }
                        break;
                    case Tavern.Core.Profiler.Data.AchTypes.Ach11:
                        // This check compares with the literal 5 instead of the fetched win value.
                        if (ProfileManager.Instance.CurrentProfile.Ach11_LevelsNoClientLose < 5)
                        {
                            a.Ach.Closed();
                        }
                        break;
                    case Tavern.Core.Profiler.Data.AchTypes.Ach12:
                        if (ProfileManager.Instance.CurrentProfile.Ach12_BuyUprades < winVal)
                        {
                            a.Ach.Closed();
                        }
                        break;
                    case Tavern.Core.Profiler.Data.AchTypes.Ach13:
                        if (!ProfileManager.Instance.CurrentProfile.Ach13_Tavern)
                        {
                            a.Ach.Closed();
                        }
                        break;
                    case Tavern.Core.Profiler.Data.AchTypes.Ach14:
                        if (!ProfileManager.Instance.CurrentProfile.Ach14_PlayMusic)
                        {
                            a.Ach.Closed();
                        }
                        break;
                    case Tavern.Core.Profiler.Data.AchTypes.Ach15:
                        if (!ProfileManager.Instance.CurrentProfile.Ach15_Carnival)
                        {
                            a.Ach.Closed();
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        private void OnEventHandler(object sender, ERespond e)
        {
            switch (e.Type)
            {
                case "Clicked":
                    // The cast assumes "Clicked" comes only from the back button; a sender of
                    // another type raising it would make the cast throw.
                    if ((ThreeStates_Button)sender == _backBtn)
                    {
                        Main.ScenesManager.LoadScene("MainMenu");
                    }
                    break;
                case "AchBtn:MouseOver":
                    // The sender is cast to AchObjButton, so only icons should raise this event
                    // type.
                    _descBarStatic.ShowInfo(((AchObjButton)sender).AchType);
                    break;
                case "AchBtn:MouseOut":
                    break;
                default:
                    break;
            }
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Escape calls the back button's own click method instead of loading the scene
                // directly.
                _backBtn.OnMouseButtonClick();
            }
        }

        private void OnDestroy()
        {
            foreach (var a in _achObjects)
            {
                // Listeners are removed from the icons, mirroring the AddEventListener calls made
                // in Start.
                a.Ach.RemoveEventListener(OnEventHandler);
            }
        }

        /// <summary>
        /// Настройка ачивок.
        /// </summary>
        [System.Serializable]
        private struct AchObj
        {
            /// <summary>
            /// Тип ачивки.
            /// </summary>
            public AchTypes Type;
            /// <summary>
            /// Ссылка на ачивку.
            /// </summary>
            public AchObjButton Ach;
        }
    }
}
