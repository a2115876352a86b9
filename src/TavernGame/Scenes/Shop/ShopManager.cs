/*
 * Runs the shop scene: it loads the shop XML through the task system, lays out six produce slots,
 * and rebuilds one of three upgrade shelves when a tab event arrives. Awake maps item types to
 * prefab indexes and subscribes to the upgrades module, back button and buying module; then the
 * BuildShop coroutine waits for OnTaskDone to clear _ticketID before placing produce. Shelf slots
 * report "OnSelect" and second clicks back here, where _selectedItem tracks the single pressed
 * slot that buying, unpressing and buy effects act on. After "OnBuy" it lays out the produce again
 * and replays _currentUpgradeTab so the upgrade shelf reflects the new ownership and gold.
 */
using Assets.Scripts.Tavern.Scenes.Shop;
using eSavca.Observer;
using eSavca.Observer.Unity;
using System.Collections.Generic;
using System.Text;
using Tavern.Common.Unity.Utils;
using Tavern.Core;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using Tavern.Core.Localizator.Data;
using Tavern.Core.Profiler;
using Tavern.Core.Profiler.Data;
using Tavern.Core.Resources;
using Tavern.Core.Resources.Tasks;
using Tavern.Core.Resources.XmlProtocols;
using TavernGame.Scenes.Shop.Modules;
using TavernGame.Scenes.Shop.Shelf;
using UnityEngine;

namespace TavernGame.Scenes.Shop
{
    class ShopManager : MonoBehaviour
    {
        #region Subclasses
        /// <summary>
        /// Pairs an item type with its icon prefab, so the inspector list can be turned into the
        /// _linkVegaPrefab index map.
        /// </summary>
        [System.Serializable] 
        struct ItemStruct
        {
            public ItemsShelfType Type;
            public GameObject GO;
        }
        #endregion

        #region Fields
        [SerializeField] ThreeStates_Button _backBtn;
        [SerializeField] ShelfItem _leftSItem;
        [SerializeField] ShelfItem _rightSItem;
        [SerializeField] Seller.Seller _sellerBob;
        [SerializeField] GameObject _blockStarPrefab;
        [SerializeField] GameObject _buyEffectPrefab;
        [SerializeField] List<ItemStruct> _itemShelfPrefabs;
        /// <summary>
        /// Slot counter: its parity picks the left or right template and it indexes the hard-coded
        /// position lists; it is reset before each shelf is built.
        /// </summary>
        int _countShelfItem;

        [SerializeField] UpgradesModule _upgradesManager;
        /// <summary>
        /// Created in Awake; upgrade slots are parented here so a tab switch can clear them without
        /// touching the produce slots.
        /// </summary>
        GameObject _upgradesItemContainer;
        [SerializeField] BuyingModule _buyingModule;
        [SerializeField] GameObject _alreadyHave;

        VegetablesProtocol _vegetables;
        /// <summary>
        /// Type to index into _itemShelfPrefabs; any type missing here makes the prefab lookups
        /// throw KeyNotFoundException.
        /// </summary>
        Dictionary<ItemsShelfType, int> _linkVegaPrefab = new Dictionary<ItemsShelfType, int>();
        /// <summary>
        /// Six local positions per side, indexed by _countShelfItem, so each list needs at least as
        /// many entries as slots placed in one pass.
        /// </summary>
        [SerializeField] List<Vector3> _leftHardCodePos = new List<Vector3>(6);
        [SerializeField] List<Vector3> _rightHardCodePos = new List<Vector3>(6);
        ShelfItem _selectedItem;
        /// <summary>
        /// Tab event name of the last upgrade shelf shown; "OnBuy" replays it to rebuild that
        /// shelf, and while it is null the replay matches no case.
        /// </summary>
        string _currentUpgradeTab;

        /// <summary>
        /// Non-empty while the XML task is pending; BuildShop polls it and OnTaskDone empties it
        /// when the matching ticket returns.
        /// </summary>
        string _ticketID = string.Empty;
        #endregion

        #region MonoBaheviours
        void Awake()
        {
            // Dictionary.Add throws if two inspector entries share a Type, so each type may appear
            // once.
            for (int i = 0; i < _itemShelfPrefabs.Count; i++)
                _linkVegaPrefab.Add(_itemShelfPrefabs[i].Type, i);

            _upgradesItemContainer = new GameObject("Upgrades Item Container");
            _upgradesItemContainer.transform.parent = transform;
            _upgradesItemContainer.transform.localPosition = 
            _upgradesItemContainer.transform.localEulerAngles = Vector3.zero;

            _upgradesManager.AddEventListener(OnEventHandler);
            _backBtn.AddEventListener(OnEventHandler);
            _buyingModule.AddEventListener(OnEventHandler);

            // The shop is built asynchronously because the XML must finish loading before any slot
            // can be placed.
            StartCoroutine(BuildShop());
        }
        #endregion

        #region Methods
        private System.Collections.IEnumerator BuildShop()
        {
            StringBuilder path = new StringBuilder();
            // Outside internal builds the path is prefixed with the app data path; internal builds
            // use the relative path alone.
            if (!Settings.isInternal)
                path.Append(Settings.AppDataPath);
            path.Append("GameResources/XMLs/Shop.xml");

            // The assignment inside the call sets _ticketID to "ShopXML" before the task starts,
            // so the wait loop below cannot exit early.
            object[] parameters = new object[3] { path, new VegetablesProtocol(), new TaskTicket(_ticketID = "ShopXML") };
            TaskManager.Instance.CreateTask(new TaskDescription(TaskType.Xml, parameters), OnTaskDone);
            // Yields once per frame until OnTaskDone empties the ticket ID; that happens on a
            // matching ticket whether the load succeeded or not.
            while (_ticketID != string.Empty)
                yield return new WaitForEndOfFrame();

            PlaceVegetablesToTheShelfs();

            // After the produce is placed, starts a coroutine from Utils.SecondsMethod with 1f and
            // a callback that unwraps the scene.
            StartCoroutine(Utils.SecondsMethod(1f, () => { Main.ScenesManager.Unwrap(); }));
        }

        /// <summary>
        /// Fixed order carrots, corn, tomato, egg, cheese, meat gives slots 0 to 5, alternating
        /// left and right templates.
        /// </summary>
        private void PlaceVegetablesToTheShelfs()
        {
            _countShelfItem = 0;  
            // LevelAvailable is lowered by one before the check: a value of 3 passes 2, so the
            // item unlocks once LastGameLevel is at least 2.
            AddItemToShelf(_vegetables.Carrots.LevelAvailable - 1, _vegetables.Carrots.Price, _itemShelfPrefabs[_linkVegaPrefab[ItemsShelfType.Carrots]].GO, ItemsShelfType.Carrots);
            AddItemToShelf(_vegetables.Corn.LevelAvailable - 1, _vegetables.Corn.Price, _itemShelfPrefabs[_linkVegaPrefab[ItemsShelfType.Corn]].GO, ItemsShelfType.Corn);
            AddItemToShelf(_vegetables.Tomato.LevelAvailable - 1, _vegetables.Tomato.Price, _itemShelfPrefabs[_linkVegaPrefab[ItemsShelfType.Tomato]].GO, ItemsShelfType.Tomato);
            AddItemToShelf(_vegetables.Egg.LevelAvailable - 1, _vegetables.Egg.Price, _itemShelfPrefabs[_linkVegaPrefab[ItemsShelfType.Egg]].GO, ItemsShelfType.Egg);
            AddItemToShelf(_vegetables.Cheese.LevelAvailable - 1, _vegetables.Cheese.Price, _itemShelfPrefabs[_linkVegaPrefab[ItemsShelfType.Cheese]].GO, ItemsShelfType.Cheese);
            AddItemToShelf(_vegetables.Meat.LevelAvailable - 1, _vegetables.Meat.Price, _itemShelfPrefabs[_linkVegaPrefab[ItemsShelfType.Meat]].GO, ItemsShelfType.Meat);
        }

        /// <summary>
        /// Produce (leftWing true) is gated on LastGameLevel and parented to this object; upgrades
        /// are gated on Star count and parented to the upgrades container.
        /// </summary>
        private void AddItemToShelf(int levelAvailable, int price, GameObject itemIcon, ItemsShelfType itemType, bool leftWing = true, bool alreadyHave = false)
        {
            bool isDon;
            if (leftWing)
                isDon = ProfileManager.Instance.CurrentProfile.LastGameLevel >= levelAvailable;
            else
                isDon = ProfileManager.Instance.CurrentProfile.Star >= levelAvailable;

            // Even slots copy the left template and odd slots the right, so slot 0 is left, slot 1
            // right, slot 2 left.
            var clone = (Instantiate(_countShelfItem % 2 == 0 ? _leftSItem.gameObject : _rightSItem.gameObject) as GameObject).GetComponent<ShelfItem>();
            clone.name = "Item_" + itemType.ToString();
            clone.transform.parent = leftWing ? transform : _upgradesItemContainer.transform;
            clone.transform.localPosition = leftWing ? _leftHardCodePos[_countShelfItem] : _rightHardCodePos[_countShelfItem];
            // isUpgrade is simply !leftWing, so dimming in ShelfItem follows the same
            // produce/upgrade split.
            clone.Initialize(Instantiate(itemIcon) as GameObject, price, itemType, isDon, !leftWing, alreadyHave);
            // The shop listens to each clone, so "OnSelect" and the second-click events from that
            // slot reach OnEventHandler.
            clone.AddEventListener(OnEventHandler);

            // Owned items get the "already have" marker placed at the slot origin and are blocked
            // so they cannot be bought again.
            if (alreadyHave)
            {
                var alreadyObj = Instantiate(_alreadyHave) as GameObject;
                alreadyObj.transform.parent = clone.transform;
                alreadyObj.transform.localPosition = Vector3.zero;

                clone.Block();
            }

            // A star-locked upgrade gets a BlockStar showing the required stars, and its collider
            // is turned off so it cannot be pressed.
            if (!leftWing && !isDon)
            {
                var blockStar = Instantiate(_blockStarPrefab) as GameObject;
                blockStar.GetComponent<BlockStar>().Initialize(levelAvailable);

                blockStar.transform.parent = clone.transform;
                blockStar.transform.localPosition = Vector3.zero;

                clone.EnableCollider(false);
            }

            // Incremented for every slot placed, whether locked, owned or available.
            _countShelfItem++;
        }
        #endregion

        #region IObserver
        private void OnEventHandler(object sender, ERespond e)
        {
            var user = ProfileManager.Instance.CurrentProfile;
            switch (e.Type)
            {
                case "OnSelect":

                    // Only one slot stays pressed: the previous one is released before the sender
                    // takes its place.
                    if (_selectedItem != null)
                        _selectedItem.Unpress();

                    _selectedItem = (ShelfItem)sender;

                    var pack = (Pack)e.Data;
                    // Indexes 0, 1 and 2 follow the price, type, speech order that ShelfItem packs
                    // into "OnSelect".
                    _buyingModule.NewProductSelected((int)(pack.Parameters as object[])[0], (ItemsShelfType)(pack.Parameters as object[])[1]);
                    _sellerBob.Speak(true, (Seller.SpeechType)(pack.Parameters as object[])[2]);
                    break;

                case "OnSecondClickUpgrade":
                    var pack2 = (Pack)e.Data;
                    _sellerBob.Speak(true, (Seller.SpeechType)(pack2.Parameters as object[])[0]);
                    break;

                case "OnSecondClick":
                    // A second click on produce adds one to the amount in the buying module rather
                    // than reselecting.
                    _buyingModule.AmountPlus();
                    break;

                case "ShowEateryUpgrades":

                    // Removes the previous tab's slots before building this one, and the counter
                    // restarts so positions begin at slot 0.
                    Utils.ClearContainer(_upgradesItemContainer.transform);

                    _countShelfItem = 0;
                    _currentUpgradeTab = "ShowEateryUpgrades";

                    var e2 = GlobalParameters.Instance.RoomTypeContent[(int)BarrelTypes.Eatery];
                    // Each upgrade passes AvailableOnLevel without the minus-one offset used for
                    // produce, and the profile's RoomUpgrades entry as alreadyHave.
                    AddItemToShelf(e2.Chair.Upgrade.AvailableOnLevel, e2.Chair.Upgrade.Price, _itemShelfPrefabs[_linkVegaPrefab[ItemsShelfType.B1Chair]].GO, ItemsShelfType.B1Chair, false, user.RoomUpgrades[(int)BarrelTypes.Eatery][UpgradableObjects.Chair]);
                    AddItemToShelf(e2.Table.Upgrade.AvailableOnLevel, e2.Table.Upgrade.Price, _itemShelfPrefabs[_linkVegaPrefab[ItemsShelfType.B1Table]].GO, ItemsShelfType.B1Table, false, user.RoomUpgrades[(int)BarrelTypes.Eatery][UpgradableObjects.Table]);
                    AddItemToShelf(e2.BarCounter.Upgrade.AvailableOnLevel, e2.BarCounter.Upgrade.Price, _itemShelfPrefabs[_linkVegaPrefab[ItemsShelfType.B1Bar]].GO, ItemsShelfType.B1Bar, false, user.RoomUpgrades[(int)BarrelTypes.Eatery][UpgradableObjects.Bar]);
                    AddItemToShelf(e2.Entrance.Upgrade.AvailableOnLevel, e2.Entrance.Upgrade.Price, _itemShelfPrefabs[_linkVegaPrefab[ItemsShelfType.B1Entrance]].GO, ItemsShelfType.B1Entrance, false, user.RoomUpgrades[(int)BarrelTypes.Eatery][UpgradableObjects.Entrance]);
                    AddItemToShelf(e2.WallDecoration.Upgrade.AvailableOnLevel, e2.WallDecoration.Upgrade.Price, _itemShelfPrefabs[_linkVegaPrefab[ItemsShelfType.B1WallDecor]].GO, ItemsShelfType.B1WallDecor, false, user.RoomUpgrades[(int)BarrelTypes.Eatery][UpgradableObjects.WallDecor]);
                    AddItemToShelf(e2.Windows.Upgrade.AvailableOnLevel, e2.Windows.Upgrade.Price, _itemShelfPrefabs[_linkVegaPrefab[ItemsShelfType.B1Window]].GO, ItemsShelfType.B1Window, false, user.RoomUpgrades[(int)BarrelTypes.Eatery][UpgradableObjects.Window]);

                    if (_countShelfItem == 0)
                        _sellerBob.Speak(true, Seller.SpeechType.NoitemsEatery);
                    else
                        _sellerBob.ShutUp();
                    break;

                case "ShowBarrelUpgrades":

                    // Same rebuild as the eatery tab, using Barshop content and the B2 prefabs.
                    Utils.ClearContainer(_upgradesItemContainer.transform);

                    _countShelfItem = 0;
                    _currentUpgradeTab = "ShowBarrelUpgrades";

                    var e3 = GlobalParameters.Instance.RoomTypeContent[(int)BarrelTypes.Barshop];
                    AddItemToShelf(e3.Chair.Upgrade.AvailableOnLevel, e3.Chair.Upgrade.Price, _itemShelfPrefabs[_linkVegaPrefab[ItemsShelfType.B2Chair]].GO, ItemsShelfType.B2Chair, false, user.RoomUpgrades[(int)BarrelTypes.Barshop][UpgradableObjects.Chair]);
                    AddItemToShelf(e3.Table.Upgrade.AvailableOnLevel, e3.Table.Upgrade.Price, _itemShelfPrefabs[_linkVegaPrefab[ItemsShelfType.B2Table]].GO, ItemsShelfType.B2Table, false, user.RoomUpgrades[(int)BarrelTypes.Barshop][UpgradableObjects.Table]);
                    AddItemToShelf(e3.BarCounter.Upgrade.AvailableOnLevel, e3.BarCounter.Upgrade.Price, _itemShelfPrefabs[_linkVegaPrefab[ItemsShelfType.B2Bar]].GO, ItemsShelfType.B2Bar, false, user.RoomUpgrades[(int)BarrelTypes.Barshop][UpgradableObjects.Bar]);
                    AddItemToShelf(e3.Entrance.Upgrade.AvailableOnLevel, e3.Entrance.Upgrade.Price, _itemShelfPrefabs[_linkVegaPrefab[ItemsShelfType.B2Entrance]].GO, ItemsShelfType.B2Entrance, false, user.RoomUpgrades[(int)BarrelTypes.Barshop][UpgradableObjects.Entrance]);
                    AddItemToShelf(e3.WallDecoration.Upgrade.AvailableOnLevel, e3.WallDecoration.Upgrade.Price, _itemShelfPrefabs[_linkVegaPrefab[ItemsShelfType.B2WallDecor]].GO, ItemsShelfType.B2WallDecor, false, user.RoomUpgrades[(int)BarrelTypes.Barshop][UpgradableObjects.WallDecor]);
                    AddItemToShelf(e3.Windows.Upgrade.AvailableOnLevel, e3.Windows.Upgrade.Price, _itemShelfPrefabs[_linkVegaPrefab[ItemsShelfType.B2Window]].GO, ItemsShelfType.B2Window, false, user.RoomUpgrades[(int)BarrelTypes.Barshop][UpgradableObjects.Window]);

                    if (_countShelfItem == 0)
                        _sellerBob.Speak(true, Seller.SpeechType.NoitemsBarrel);
                    else
                        _sellerBob.ShutUp();

                    break;

                case "ShowTavernUpgrades":

                    // Same rebuild again, using Tavern content and the B3 prefabs.
                    Utils.ClearContainer(_upgradesItemContainer.transform);

                    _countShelfItem = 0;
                    _currentUpgradeTab = "ShowTavernUpgrades";

                    var e4 = GlobalParameters.Instance.RoomTypeContent[(int)BarrelTypes.Tavern];
                    AddItemToShelf(e4.Chair.Upgrade.AvailableOnLevel, e4.Chair.Upgrade.Price, _itemShelfPrefabs[_linkVegaPrefab[ItemsShelfType.B3Chair]].GO, ItemsShelfType.B3Chair, false, user.RoomUpgrades[(int)BarrelTypes.Tavern][UpgradableObjects.Chair]);
                    AddItemToShelf(e4.Table.Upgrade.AvailableOnLevel, e4.Table.Upgrade.Price, _itemShelfPrefabs[_linkVegaPrefab[ItemsShelfType.B3Table]].GO, ItemsShelfType.B3Table, false, user.RoomUpgrades[(int)BarrelTypes.Tavern][UpgradableObjects.Table]);
                    AddItemToShelf(e4.BarCounter.Upgrade.AvailableOnLevel, e4.BarCounter.Upgrade.Price, _itemShelfPrefabs[_linkVegaPrefab[ItemsShelfType.B3Bar]].GO, ItemsShelfType.B3Bar, false, user.RoomUpgrades[(int)BarrelTypes.Tavern][UpgradableObjects.Bar]);
                    AddItemToShelf(e4.Entrance.Upgrade.AvailableOnLevel, e4.Entrance.Upgrade.Price, _itemShelfPrefabs[_linkVegaPrefab[ItemsShelfType.B3Entrance]].GO, ItemsShelfType.B3Entrance, false, user.RoomUpgrades[(int)BarrelTypes.Tavern][UpgradableObjects.Entrance]);
                    AddItemToShelf(e4.WallDecoration.Upgrade.AvailableOnLevel, e4.WallDecoration.Upgrade.Price, _itemShelfPrefabs[_linkVegaPrefab[ItemsShelfType.B3WallDecor]].GO, ItemsShelfType.B3WallDecor, false, user.RoomUpgrades[(int)BarrelTypes.Tavern][UpgradableObjects.WallDecor]);
                    AddItemToShelf(e4.Windows.Upgrade.AvailableOnLevel, e4.Windows.Upgrade.Price, _itemShelfPrefabs[_linkVegaPrefab[ItemsShelfType.B3Window]].GO, ItemsShelfType.B3Window, false, user.RoomUpgrades[(int)BarrelTypes.Tavern][UpgradableObjects.Window]);

                    if (_countShelfItem == 0)
                        _sellerBob.Speak(true, Seller.SpeechType.NoitemsTavern);
                    else
                        _sellerBob.ShutUp();

                    break;
                case "Clicked":

                    // Only the back button leads out: the profile is saved first, so progress is
                    // stored before the Map scene loads.
                    if ((ThreeStates_Button)sender == _backBtn)
                    {
                        ProfileManager.Instance.SaveProfile();
                        Main.ScenesManager.LoadScene("Map", false);
                    }

                    break;

                case "OnBuy":

                    // A buy with nothing selected does nothing, including no effect and no seller
                    // speech.
                    if (_selectedItem != null)
                    {
                        _selectedItem.Unpress();

                        // The buy effect spawns at the selected slot's world position, with no
                        // rotation.
                        Instantiate(_buyEffectPrefab, _selectedItem.transform.position, Quaternion.identity);

                        // e.Data is read as a bool; when true the bought item is marked owned and
                        // blocked, the same way as in AddItemToShelf.
                        if ((bool)e.Data)
                        {
                            var alreadyObj = Instantiate(_alreadyHave) as GameObject;
                            alreadyObj.transform.parent = _selectedItem.transform;
                            alreadyObj.transform.localPosition = Vector3.zero;

                            _selectedItem.Block();
                        }

                        // Lays out the produce again and replays the current tab through this
                        // handler so the upgrade shelf picks up new ownership and gold.
                        PlaceVegetablesToTheShelfs();
                        OnEventHandler(this, new ERespond(_currentUpgradeTab, null));
                        // The same bool decides the first argument of the congratulation speech.
                        _sellerBob.Speak((bool)e.Data, Seller.SpeechType.CongratulationMessage);
                    }

                    break;
            }
        }
        #endregion

        #region Tasks
        private void OnTaskDone(object sender, ERespond data)
        {
            // The task carries its ticket in DataHolding; the ticket holds both the ID and the
            // parsed protocol.
            var tsk = (ATask)data.Data;
            var ticket = (TaskTicket)tsk.DataHolding;

            // A mismatched ticket is logged and _ticketID stays set, so BuildShop keeps waiting.
            if (_ticketID != ticket.ID)
                UnityEngine.Debug.LogException(new System.Exception("Shop: OnTaskDone => " + _ticketID + " != " + ticket.ID));
            else
                _ticketID = string.Empty;

            // Only a successful task with the "ShopXML" ticket stores the vegetables protocol; a
            // failure is logged and _vegetables is left unchanged.
            if (tsk.Status == TaskStatus.Success)
                switch (ticket.ID)
                {
                    case "ShopXML": _vegetables = (VegetablesProtocol)ticket.Data; break;
                }
            else
                UnityEngine.Debug.LogException(new System.Exception("Failt to load " + ticket.ID));
        }
        #endregion
    }
}
