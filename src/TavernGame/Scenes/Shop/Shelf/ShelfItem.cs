/*
 * Builds one clickable shelf slot: it takes an item icon and a price, reparents the icon into its
 * container, and dims or disables the slot depending on availability and gold. Presses on ItemBtn
 * come back through OnEventHandler, which re-dispatches them as "OnSelect" or second-click events
 * carrying the price, item type and seller speech. Initialize must run before any press, because
 * it subscribes to the button and fills the fields those events carry. GetUpgradeInfo is called
 * from Initialize to pick the speech from the upgrade bonus type configured for the item.
 */
using Assets.Scripts.Tavern.Scenes.Shop;
using eSavca.Observer;
using eSavca.Observer.Unity;
using Tavern.Common.Links;
using Tavern.Common.Unity.Utils;
using Tavern.Core;
using Tavern.Core.Localizator;
using Tavern.Core.Localizator.Data;
using Tavern.Core.Profiler;
using Tavern.Core.Resources;
using Tavern.Core.Resources.XmlProtocols;
using UnityEngine;

namespace TavernGame.Scenes.Shop.Shelf
{
    class ShelfItem : EMonoObject
    {
        #region Fields
        /// <summary>
        /// Button whose "OnShelfItemPress" and "OnShelfItemPress2" events drive this slot; its
        /// collider is the one Block turns off.
        /// </summary>
        public ShelfButton ItemBtn;
        /// <summary>
        /// Parent that Initialize moves the icon under, so the icon follows the slot's position.
        /// </summary>
        [SerializeField] Transform _container;
        [SerializeField] TextMesh _coinsViewValue;
        /// <summary>
        /// Collider switched off for locked items, and through EnableCollider by the shop when an
        /// upgrade is star-locked.
        /// </summary>
        [SerializeField] Collider _collider;
        [SerializeField] SpriteRenderer _coinRenderer;
        /// <summary>
        /// Alpha applied to the icon, coin sprite and price text to dim an item, here a quarter of
        /// full opacity.
        /// </summary>
        float _alpha = 0.25f;

        SpriteRenderer _iconRenderer;
        int _price;
        /// <summary>
        /// Item type sent back in "OnSelect"; it also decides the upgrade bonus lookup and
        /// _updateItem.
        /// </summary>
        ItemsShelfType _type;
        /// <summary>
        /// Speech sent with both press events; it keeps its default unless GetUpgradeInfo finds a
        /// bonus of type 1 to 5.
        /// </summary>
        Seller.SpeechType _onPressSpeech;
        /// <summary>
        /// True for every type outside the six produce types, meaning the slot is an upgrade; it
        /// picks which second-click event is raised.
        /// </summary>
        bool _updateItem;
        #endregion

        public void EnableCollider(bool value)
        {
            _collider.enabled = value;
        }

        void Awake()
        {
            // Button sorting order 1 and price text order 3 on the same layer, so the price draws
            // above the button sprite.
            ItemBtn.GetComponent<Renderer>().sortingLayerName = "Default";
            ItemBtn.GetComponent<Renderer>().sortingOrder = 1;

            _coinsViewValue.GetComponent<Renderer>().sortingLayerName = "Default";
            _coinsViewValue.GetComponent<Renderer>().sortingOrder = 3;
        }

        #region Methods
        /// <summary>
        /// Must be called once per instantiated slot, before any presses; calling it again would
        /// add a second listener to ItemBtn.
        /// </summary>
        internal void Initialize(GameObject itemToView, int price, ItemsShelfType vegType, bool isEnabled, bool isUpgrade, bool alreadyHave = false)
        {
            _price = price;
            _coinsViewValue.text = price.ToString();
            _type = vegType;
            itemToView.transform.parent = _container;
            // The chained assignment sets both local position and local rotation to zero, so the
            // icon sits at the container origin.
            itemToView.transform.localPosition = itemToView.transform.localEulerAngles = Vector3.zero;

            ItemBtn.AddEventListener(OnEventHandler);

            // Produce such as Tomato gives false (second click adds to amount); any other type,
            // e.g. B1Chair, gives true (second click repeats the upgrade speech).
            _updateItem = vegType != ItemsShelfType.Tomato &&
                          vegType != ItemsShelfType.Corn &&
                          vegType != ItemsShelfType.Carrots &&
                          vegType != ItemsShelfType.Egg &&
                          vegType != ItemsShelfType.Meat &&
                          vegType != ItemsShelfType.Cheese;

            // Called for the _onPressSpeech it sets; for produce types no bonus matches and the
            // speech stays at its default.
            GetUpgradeInfo(vegType);

            // While the tutorial manager's real index is 14, a Tomato slot is forced to enabled
            // whatever the level check gave.
            if(Links.Instance.TutorialManager.GetRealIndex == 14 &&
               vegType == ItemsShelfType.Tomato)
            {
                isEnabled = true;
            }

            // A produce item not yet unlocked is both dimmed and made unclickable; upgrades never
            // take this branch.
            if (!isEnabled && !isUpgrade)
            {
                _collider.enabled = false;

                SetAlpha(itemToView.GetComponent<SpriteRenderer>(), _alpha);
                SetAlpha(_coinRenderer, _alpha);
                SetAlpha(_coinsViewValue, _alpha);
            }

            // An upgrade the player cannot afford stays clickable but is dimmed; the comparison is
            // inclusive, so price 100 with 100 gold is dimmed, and items already owned are
            // skipped.
            if(isUpgrade && _price >= ProfileManager.Instance.CurrentProfile.Gold && !alreadyHave)
            {
                SetAlpha(itemToView.GetComponent<SpriteRenderer>(), _alpha);
                SetAlpha(_coinRenderer, _alpha);
                SetAlpha(_coinsViewValue, _alpha);
            }
        }

        internal void Unpress()
        {
            ItemBtn.TryToUnpress();
        }

        /// <summary>
        /// Turns off the collider on the button object and replaces the price with "...", used once
        /// an item is owned.
        /// </summary>
        internal void Block()
        {
            ItemBtn.GetComponent<Collider>().enabled = false;
            _coinsViewValue.text = "...";  
        }
        #endregion

        #region Overrides
        protected override void OnEventHandler(object sender, ERespond e)
        {
            switch (e.Type)
            {
                case "OnShelfItemPress":
                    // Parameter order price, type, speech must match the indices ShopManager reads
                    // from this Pack.
                    DispatchEvent(new ERespond("OnSelect", new Pack()
                    {
                        Parameters = new object[3]
                        {
                            _price,
                            _type,
                            _onPressSpeech
                        }
                    }));
                    break;
                case "OnShelfItemPress2":
                    // Produce raises "OnSecondClick" with no data; upgrades raise
                    // "OnSecondClickUpgrade" carrying only the speech.
                    if(!_updateItem)
                        DispatchEvent(new ERespond("OnSecondClick", null));
                    else
                        DispatchEvent(new ERespond("OnSecondClickUpgrade", new Pack() { Parameters = new object[1] { _onPressSpeech } }));
                    break;
            }
        }
        #endregion

        #region Privates
        /// <summary>
        /// Maps B1, B2 and B3 types to the Eatery, Barshop and Tavern room content, then reads that
        /// furniture piece's upgrade bonus.
        /// </summary>
        private string GetUpgradeInfo(ItemsShelfType itemType)
        {
            string result = "no info...";

            ComponentBonus bonus = null;

            switch (itemType)
            {
                case ItemsShelfType.B1Bar: bonus = GlobalParameters.Instance.RoomTypeContent[(int)BarrelTypes.Eatery].BarCounter.Upgrade.Bonus; break;
                case ItemsShelfType.B1Chair: bonus = GlobalParameters.Instance.RoomTypeContent[(int)BarrelTypes.Eatery].Chair.Upgrade.Bonus; break;
                case ItemsShelfType.B1Entrance: bonus =  GlobalParameters.Instance.RoomTypeContent[(int)BarrelTypes.Eatery].Entrance.Upgrade.Bonus; break;
                case ItemsShelfType.B1Table: bonus = GlobalParameters.Instance.RoomTypeContent[(int)BarrelTypes.Eatery].Table.Upgrade.Bonus; break;
                case ItemsShelfType.B1WallDecor: bonus = GlobalParameters.Instance.RoomTypeContent[(int)BarrelTypes.Eatery].WallDecoration.Upgrade.Bonus; break;
                case ItemsShelfType.B1Window: bonus = GlobalParameters.Instance.RoomTypeContent[(int)BarrelTypes.Eatery].Windows.Upgrade.Bonus; break;


                case ItemsShelfType.B2Bar: bonus = GlobalParameters.Instance.RoomTypeContent[(int)BarrelTypes.Barshop].BarCounter.Upgrade.Bonus; break;
                case ItemsShelfType.B2Chair: bonus = GlobalParameters.Instance.RoomTypeContent[(int)BarrelTypes.Barshop].Chair.Upgrade.Bonus; break;
                case ItemsShelfType.B2Entrance: bonus = GlobalParameters.Instance.RoomTypeContent[(int)BarrelTypes.Barshop].Entrance.Upgrade.Bonus; break;
                case ItemsShelfType.B2Table: bonus = GlobalParameters.Instance.RoomTypeContent[(int)BarrelTypes.Barshop].Table.Upgrade.Bonus; break;
                case ItemsShelfType.B2WallDecor: bonus = GlobalParameters.Instance.RoomTypeContent[(int)BarrelTypes.Barshop].WallDecoration.Upgrade.Bonus; break;
                case ItemsShelfType.B2Window: bonus = GlobalParameters.Instance.RoomTypeContent[(int)BarrelTypes.Barshop].Windows.Upgrade.Bonus; break;


                case ItemsShelfType.B3Bar: bonus = GlobalParameters.Instance.RoomTypeContent[(int)BarrelTypes.Tavern].BarCounter.Upgrade.Bonus; break;
                case ItemsShelfType.B3Chair: bonus = GlobalParameters.Instance.RoomTypeContent[(int)BarrelTypes.Tavern].Chair.Upgrade.Bonus; break;
                case ItemsShelfType.B3Entrance: bonus = GlobalParameters.Instance.RoomTypeContent[(int)BarrelTypes.Tavern].Entrance.Upgrade.Bonus; break;
                case ItemsShelfType.B3Table: bonus = GlobalParameters.Instance.RoomTypeContent[(int)BarrelTypes.Tavern].Table.Upgrade.Bonus; break;
                case ItemsShelfType.B3WallDecor: bonus = GlobalParameters.Instance.RoomTypeContent[(int)BarrelTypes.Tavern].WallDecoration.Upgrade.Bonus; break;
                case ItemsShelfType.B3Window: bonus = GlobalParameters.Instance.RoomTypeContent[(int)BarrelTypes.Tavern].Windows.Upgrade.Bonus; break;
            }

            // Produce types fall through the first switch with a null bonus, so the "no info..."
            // text is returned and the speech is untouched.
            if(bonus != null)
            {
                switch (bonus.Type)
                {
                    // Bonus type 1 to 5 chooses both the speech and the localized text; the
                    // percent is cast to int, so 12.9 becomes 12; any other type leaves both
                    // unchanged.
                    case 1: _onPressSpeech = Seller.SpeechType.UpgradeType1; result = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(LocalizatorKey.UPGRADE_TEXT_INFO_1), (int)bonus.Percent); break;
                    case 2: _onPressSpeech = Seller.SpeechType.UpgradeType2; result = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(LocalizatorKey.UPGRADE_TEXT_INFO_2), (int)bonus.Percent); break;
                    case 3: _onPressSpeech = Seller.SpeechType.UpgradeType3; result = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(LocalizatorKey.UPGRADE_TEXT_INFO_3), (int)bonus.Percent); break;
                    case 4: _onPressSpeech = Seller.SpeechType.UpgradeType4; result = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(LocalizatorKey.UPGRADE_TEXT_INFO_4), (int)bonus.Percent); break;
                    case 5: _onPressSpeech = Seller.SpeechType.UpgradeType5; result = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(LocalizatorKey.UPGRADE_TEXT_INFO_5), (int)bonus.Percent); break;
                }
            }

            return result;
        }

        private void SetAlpha(SpriteRenderer sr, float alpha)
        {
            // Color is a struct, so it is copied, changed and assigned back; setting sr.color.a
            // directly would not compile.
            Color c = sr.color;
            c.a = alpha;
            sr.color = c;
        }

        private void SetAlpha(TextMesh tm, float alpha)
        {
            // Same copy, change and assign-back step as for sprites, because TextMesh.color also
            // returns a Color struct.
            Color c = tm.color;
            c.a = alpha;
            tm.color = c;
        }
        #endregion
    }
}
