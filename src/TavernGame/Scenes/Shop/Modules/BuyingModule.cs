/*
 * Runs the shop's purchase panel: the quantity shown, the total cost, and the plus, minus and buy
 * buttons for whichever shelf item was last passed to NewProductSelected. Selecting a product sets
 * the unit price and a quantity of one. Recalculate then derives the total and decides which
 * buttons are blocked, and UpdateView copies quantity and total into the two text meshes. Buying
 * resets the panel and checks the player's gold. It then adds ingredients or marks a room upgrade
 * on the current profile, charges gold, updates achievement counters, saves the profile and
 * dispatches "OnBuy".
 */
using eSavca.Observer;
using eSavca.Observer.Unity;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using Tavern.Core.Profiler;
using Tavern.Core.Profiler.Data;
using UnityEngine;

/// <summary>
/// НЕ МОЖЕТ ПОКАЗЫВАТЬ MAINSTAR, так как не обладает информацией об текущем состоянии выбранного улучшения
/// </summary>
namespace TavernGame.Scenes.Shop.Modules
{
    internal class BuyingModule : EMonoObject
    {
        [SerializeField]
        private ThreeStates_Button _btnPlus;

        [SerializeField]
        private ThreeStates_Button _btnMinus;

        [SerializeField]
        private ThreeStates_Button _btnBuy;

        [SerializeField]
        private TextMesh _amountText;

        [SerializeField]
        private TextMesh _costText;

        /// <summary>
        /// Quantity to buy; NewProductSelected sets it to 1, and the minus button is blocked at 1,
        /// so clicks keep it at 1 or more.
        /// </summary>
        private int _amountCount;
        private int _priceItem;
        /// <summary>
        /// Cached _priceItem * _amountCount, refreshed by Recalculate and AmountPlus; the buy
        /// branch charges exactly this value.
        /// </summary>
        private int _priceTotal;
        /// <summary>
        /// Decides both the profile field a purchase changes and whether Plus may stay enabled in
        /// Recalculate.
        /// </summary>
        private ItemsShelfType _currentType;

        private void Start()
        {
            // Установка Layera MainText
            _amountText.GetComponent<Renderer>().sortingLayerName =
            _costText.GetComponent<Renderer>().sortingLayerName = "Default";
            // Both text meshes go on the "Default" layer at order 2, so the numbers render above
            // sprites with lower orders on that layer.
            _amountText.GetComponent<Renderer>().sortingOrder = _costText.GetComponent<Renderer>().sortingOrder = 2;

            // Подписка на события
            _btnBuy.AddEventListener(OnEventHandler);
            _btnMinus.AddEventListener(OnEventHandler);
            _btnPlus.AddEventListener(OnEventHandler);
            // The panel starts blocked and showing zeros until NewProductSelected supplies a
            // product.
            Reset();
        }

        /// <summary>
        /// Clears only the displayed text and blocks all buttons; quantity, prices and type keep
        /// their values until the next NewProductSelected.
        /// </summary>
        private void Reset()
        {
            _amountText.text = "0";
            _costText.text = "0";
            _btnBuy.BlockBtn(true);
            _btnMinus.BlockBtn(true);
            _btnPlus.BlockBtn(true);
        }

        protected override void OnEventHandler(object sender, ERespond e)
        {
            switch (e.Type)
            {
                case "Clicked":
                    {
                        if (sender == _btnPlus)
                        {
                            // Unlike AmountPlus this does not check gold itself; it depends on
                            // Recalculate having blocked Plus when another unit is unaffordable.
                            _amountCount++;
                            Recalculate();
                            UpdateView();
                        }
                        else if (sender == _btnMinus)
                        {
                            _amountCount--;
                            Recalculate();
                            UpdateView();
                        }
                        else if (sender == _btnBuy)
                        {
                            // Вызов процедуры покупки

                            // Всегда сбрасываем состояние
                            Reset();

                            // Обновление ресурсов игрока
                            if (ProfileManager.Instance.CurrentProfile.Gold < _priceTotal)
                            {
                                // A failed gold check returns after Reset has already run, so the
                                // panel shows zeros with every button blocked and nothing is
                                // bought or charged.
                                Debug.Log("НЕ ХВАТАЕТ ГОЛДЫ");
                                return;
                            }

                            // Определяем тип покупки улучшение(true) или перевыполнение заказа(false)
                            var isUpgrade = true;

                            // Если игрок может позволить себе такое улучшение - то 
                            // оно произойдет
                            switch (_currentType)
                            {
                                // Ingredient types add the chosen quantity to the matching stock
                                // and clear isUpgrade; buying 3 Cheese at 10 each adds 3 to Cheese
                                // and later subtracts 30 gold.
                                case ItemsShelfType.Carrots:
                                    ProfileManager.Instance.CurrentProfile.Carrots += _amountCount;
                                    isUpgrade = false;
                                    break;

                                case ItemsShelfType.Cheese:
                                    ProfileManager.Instance.CurrentProfile.Cheese += _amountCount;
                                    isUpgrade = false;
                                    break;

                                case ItemsShelfType.Corn:
                                    ProfileManager.Instance.CurrentProfile.Corn += _amountCount;
                                    isUpgrade = false;
                                    break;

                                case ItemsShelfType.Egg:
                                    ProfileManager.Instance.CurrentProfile.Egg += _amountCount;
                                    isUpgrade = false;
                                    break;

                                case ItemsShelfType.Meat:
                                    ProfileManager.Instance.CurrentProfile.Meat += _amountCount;
                                    isUpgrade = false;
                                    break;

                                case ItemsShelfType.Tomato:
                                    ProfileManager.Instance.CurrentProfile.Tomato += _amountCount;
                                    isUpgrade = false;
                                    break;

                                // Улучшения
                                case ItemsShelfType.B1Bar:
                                    // Room upgrades set a flag in RoomUpgrades: the first index
                                    // follows the B1/B2/B3 prefix as 0, 1 or 2, and the key is the
                                    // upgraded object; quantity is ignored.
                                    ProfileManager.Instance.CurrentProfile.RoomUpgrades[0][UpgradableObjects.Bar]
                                        = true;
                                    break;

                                case ItemsShelfType.B1Chair:
                                    ProfileManager.Instance.CurrentProfile.RoomUpgrades[0][UpgradableObjects.Chair]
                                        = true;
                                    break;

                                case ItemsShelfType.B1Entrance:
                                    ProfileManager.Instance.CurrentProfile.RoomUpgrades[0][UpgradableObjects.Entrance]
                                        = true;
                                    break;

                                case ItemsShelfType.B1Table:
                                    ProfileManager.Instance.CurrentProfile.RoomUpgrades[0][UpgradableObjects.Table]
                                        = true;
                                    break;

                                case ItemsShelfType.B1WallDecor:
                                    ProfileManager.Instance.CurrentProfile.RoomUpgrades[0][UpgradableObjects.WallDecor]
                                        = true;
                                    break;

                                case ItemsShelfType.B1Window:
                                    ProfileManager.Instance.CurrentProfile.RoomUpgrades[0][UpgradableObjects.Window]
                                        = true;
                                    break;

                                case ItemsShelfType.B2Bar:
                                    ProfileManager.Instance.CurrentProfile.RoomUpgrades[1][UpgradableObjects.Bar]
                                        = true;
                                    break;

                                case ItemsShelfType.B2Chair:
                                    ProfileManager.Instance.CurrentProfile.RoomUpgrades[1][UpgradableObjects.Chair]
                                        = true;
                                    break;

                                case ItemsShelfType.B2Entrance:
                                    ProfileManager.Instance.CurrentProfile.RoomUpgrades[1][UpgradableObjects.Entrance]
                                        = true;
                                    break;

                                case ItemsShelfType.B2Table:
                                    ProfileManager.Instance.CurrentProfile.RoomUpgrades[1][UpgradableObjects.Table]
                                        = true;
                                    break;

                                case ItemsShelfType.B2WallDecor:
                                    ProfileManager.Instance.CurrentProfile.RoomUpgrades[1][UpgradableObjects.WallDecor]
                                        = true;
                                    break;

                                case ItemsShelfType.B2Window:
                                    ProfileManager.Instance.CurrentProfile.RoomUpgrades[1][UpgradableObjects.Window]
                                        = true;
                                    break;

                                case ItemsShelfType.B3Bar:
                                    ProfileManager.Instance.CurrentProfile.RoomUpgrades[2][UpgradableObjects.Bar]
                                        = true;
                                    break;

                                case ItemsShelfType.B3Chair:
                                    ProfileManager.Instance.CurrentProfile.RoomUpgrades[2][UpgradableObjects.Chair]
                                        = true;
                                    break;

                                case ItemsShelfType.B3Entrance:
                                    ProfileManager.Instance.CurrentProfile.RoomUpgrades[2][UpgradableObjects.Entrance]
                                        = true;
                                    break;

                                case ItemsShelfType.B3Table:
                                    ProfileManager.Instance.CurrentProfile.RoomUpgrades[2][UpgradableObjects.Table]
                                        = true;
                                    break;

                                case ItemsShelfType.B3WallDecor:
                                    ProfileManager.Instance.CurrentProfile.RoomUpgrades[2][UpgradableObjects.WallDecor]
                                        = true;
                                    break;

                                case ItemsShelfType.B3Window:
                                    ProfileManager.Instance.CurrentProfile.RoomUpgrades[2][UpgradableObjects.Window]
                                        = true;
                                    break;
                            }

                            // Gold is charged after the profile has been updated; any type not
                            // matched above, NIL included, is still charged and keeps isUpgrade
                            // true.
                            ProfileManager.Instance.CurrentProfile.Gold -= _priceTotal;
                            // This achievement counter accumulates total gold spent, for example
                            // +30 in the Cheese case above.
                            ProfileManager.Instance.CurrentProfile.Ach5_MoneySpent += _priceTotal;

                            // Ачиввенка за улучшения
                            if (isUpgrade)
                            {
                                // Counts purchases rather than units, and includes every type that
                                // reached this point with isUpgrade still true.
                                ProfileManager.Instance.CurrentProfile.Ach12_BuyUprades++;
                            }

                            // Saved once, after all profile changes, so stock, gold and counters
                            // are written together.
                            ProfileManager.Instance.SaveProfile();

                            // Every ingredient is listed (NIL is the tomato): only upgrades report true.
                            var isReOrder = _currentType != ItemsShelfType.NIL &&
                                             _currentType != ItemsShelfType.Corn &&
                                             _currentType != ItemsShelfType.Carrots &&
                                             _currentType != ItemsShelfType.Egg &&
                                             _currentType != ItemsShelfType.Meat &&
                                             _currentType != ItemsShelfType.Cheese;

                            // isReOrder is true for every type outside NIL, Corn, Carrots, Egg,
                            // Meat and Cheese, which covers the room upgrades and also Tomato;
                            // "OnBuy" listeners receive it as the event data.
                            DispatchEvent(new ERespond("OnBuy", isReOrder));
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Gold-checked way to raise the quantity: it adds a unit only if the player can pay for
        /// one more. With price 20, quantity 2 and gold 55, the check is 40 + 20 = 60 &gt; 55, so
        /// nothing changes; with 60 gold the quantity becomes 3.
        /// </summary>
        public void AmountPlus()
        {
            var gold = ProfileManager.Instance.CurrentProfile.Gold;
            // The total is refreshed first so the check uses the current quantity rather than a
            // stale cached total.
            _priceTotal = _priceItem * _amountCount;
            if (gold < (_priceTotal + _priceItem))
            {
                return;
            }
            _amountCount++;

            Recalculate();
            UpdateView();
        }

        #region Public Interactions

        /// <summary>
        /// Entry point for the shelf: it stores type and unit price and restarts at quantity 1. It
        /// blocks Buy when even one unit is unaffordable, for example price 50 with 40 gold.
        /// </summary>
        public void NewProductSelected(int price, ItemsShelfType type)
        {
            _currentType = type;
            _priceItem = price;
            _amountCount = 1;

            _btnBuy.BlockBtn(ProfileManager.Instance.CurrentProfile.Gold < _priceItem);

            Recalculate();
            UpdateView();
        }

        #endregion Public Interactions

        /// <summary>
        /// Buy is not touched here; its blocked state comes only from NewProductSelected and Reset.
        /// After the gold check below, Plus is forced blocked for every type outside Carrots,
        /// Cheese, Corn, Egg, Meat and NIL, which includes Tomato and every room upgrade.
        /// </summary>
        private void Recalculate()
        {
            // Обычные продукты
            var gold = ProfileManager.Instance.CurrentProfile.Gold;
            // The total is recomputed from unit price and quantity on every change, so it never
            // drifts from the displayed quantity.
            _priceTotal = _priceItem * _amountCount;

            // Минус блок кнопки
            _btnMinus.BlockBtn(_amountCount == 1);
            // Plus is blocked when one more unit would exceed current gold: price 10, quantity 4
            // and gold 45 give 40 + 10 = 50 > 45.
            _btnPlus.BlockBtn(gold < (_priceTotal + _priceItem));

            // Обработка улучшений
            if (_currentType != ItemsShelfType.Carrots &&
                    _currentType != ItemsShelfType.Cheese &&
                        _currentType != ItemsShelfType.Corn &&
                            _currentType != ItemsShelfType.Egg &&
                                _currentType != ItemsShelfType.Meat &&
                                    _currentType != ItemsShelfType.NIL)
            {
                // Upgrades are bought one at a time, so Plus stays blocked for them.
                _btnPlus.BlockBtn(true);
            }
        }

        /// <summary>
        /// Only writes the text meshes; button states are left to Recalculate.
        /// </summary>
        private void UpdateView()
        {
            _amountText.text = _amountCount.ToString();
            _costText.text = _priceTotal.ToString();
        }
    }
}
