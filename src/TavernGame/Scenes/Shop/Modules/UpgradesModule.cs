/*
 * Shows one of three building tabs in the shop's upgrade section and records the chosen building
 * on the profile. Awake names and subscribes three radio buttons, and Start presses one of them
 * according to the player's progress. The "ActivateTag" handler then stores the building index as
 * ShopCurrentUpgBuiding and dispatches the matching "Show…Upgrades" event.
 */
using eSavca.Observer;
using eSavca.Observer.Unity;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton.Radio;
using Tavern.Core.Profiler;
using UnityEngine;

/// <summary>
/// ВЗАИМОДЕЙСТВИЕ С МОДУЛЕМ STARS
/// он показывает кол-во звезд. Используем это
/// </summary>
namespace TavernGame.Scenes.Shop.Modules
{
    internal class UpgradesModule : EMonoObject
    {
        [SerializeField]
        private ThreeStates_RadioButton _eateryBtn;

        [SerializeField]
        private ThreeStates_RadioButton _barrelBtn;

        [SerializeField]
        private ThreeStates_RadioButton _tavernBtn;

        #region MonoBehaviour_Dependence

        private void Awake()
        {
            // These names are the strings the handler matches against e.Data, so renaming one here
            // needs the same change in its case label.
            _eateryBtn.IdName = "eatery";
            _barrelBtn.IdName = "barrel";
            _tavernBtn.IdName = "tavern";
            _eateryBtn.AddEventListener(OnEventHandler);
            _barrelBtn.AddEventListener(OnEventHandler);
            _tavernBtn.AddEventListener(OnEventHandler);
        }

        private void Start()
        {
            // The initial tab depends on unlocked level: below 18 eatery, 18–32 barrel, 33 and
            // above tavern; level 20, for example, opens barrel.
            if (ProfileManager.Instance.CurrentProfile.CurrentUnlockedLevel < 18)
            {
                // A simulated press on the radio button, so the first selection goes through the
                // same event path as a real click.
                _eateryBtn.OnMouseButtonDown();
            }
            else if (ProfileManager.Instance.CurrentProfile.CurrentUnlockedLevel < 33)
            {
                _barrelBtn.OnMouseButtonDown();
            }
            else
            {
                _tavernBtn.OnMouseButtonDown();
            }
        }        
        #endregion MonoBehaviour_Dependence

        protected override void OnEventHandler(object sender, ERespond e)
        {
            switch (e.Type)
            {
                case "ActivateTag":
                    {
                        // Ветвление событий
                        switch (e.Data.ToString())
                        {
                            case "eatery":
                                // Index 0, 1 or 2 per building is written before the event is
                                // dispatched, so listeners can already read it from the profile.
                                ProfileManager.Instance.CurrentProfile.ShopCurrentUpgBuiding = 0;
                                DispatchEvent(new ERespond("ShowEateryUpgrades", null));
                                break;
                            case "barrel":
                                ProfileManager.Instance.CurrentProfile.ShopCurrentUpgBuiding = 1;
                                DispatchEvent(new ERespond("ShowBarrelUpgrades", null));
                                break;
                            case "tavern":
                                ProfileManager.Instance.CurrentProfile.ShopCurrentUpgBuiding = 2;
                                DispatchEvent(new ERespond("ShowTavernUpgrades", null));
                                break;
                        }
                    }
                    break;
            }
        }
    }
}
