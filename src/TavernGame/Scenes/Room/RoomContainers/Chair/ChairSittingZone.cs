/*
 * Manages one chair seat. It seats customers at an anchor found beside the chair, tracks whether
 * that seat is taken, and relays customer, dish and boss events upward through DispatchEvent.
 * Every chair listens to each newly born customer until SetContainerChair, when chairs other than
 * the customer's TempChairEnter unsubscribe. During a drag, an empty chair adds a highlighted
 * ChairObject whose SitDown and StandUp events preview or cancel seating before Add commits it.
 * Static fields are shared by all chairs: a created rogue boss is claimed by the first free chair,
 * and if none is free it waits in _rogueGO until a customer or dish leaves and a freed chair
 * announces it.
 */
using System;
using eSavca.Observer;
using eSavca.Observer.Unity;
using Tavern.Common;
using Tavern.Common.EventSystem.Streams;
using Tavern.Common.Unity.Utils;
using Tavern.Core;
using Tavern.Core.Bots.Garcon;
using Tavern.Core.Bots.Peoples.Bosses.Rogue;
using Tavern.Core.Bots.Peoples.Bosses.Rogue.RogueStates;
using Tavern.Core.Bots.Peoples.Bosses.Thief;
using Tavern.Core.Bots.Peoples.Customers.CustomerStates;
using Tavern.Core.Resources;
using TavernGame.Scenes.Room.Customers;
using TavernGame.Scenes.Room.Customers.GuiElements;
using UnityEngine;

namespace TavernGame.Scenes.Room.RoomContainers.Chair
{
    /// <summary>
    /// Initialize must run before the other members, since most of them dereference
    /// _chairContainer, which is set only when a ChairAssHolder marker exists under the parent.
    /// </summary>
    public class ChairSittingZone : _ARoomContainer, IRoomContainer
    {
        /// <summary>
        /// Anchor handed to seated customers and to the rogue boss, and the spawn point for gold
        /// payment viewers.
        /// </summary>
        [HideInInspector]
        public GameObject DishContainer;

        /// <summary>
        /// Compared with the integer Data of thief and drag-and-drop events, so only the addressed
        /// chair acts on them.
        /// </summary>
        public int ID;

        /// <summary>
        /// Set on the chair that claimed the rogue boss, either in OnRogueBossCreate or when a
        /// freed chair announces a waiting boss. Only that chair places the boss in OnRogueBossBorn
        /// and handles its leaving.
        /// </summary>
        [HideInInspector]
        public bool AgreeToHoldRogueBoss = false;

        /// <summary>
        /// Shared by every chair, so only the first empty chair that sees OnRogueBossCreate is
        /// picked to hold the rogue boss; it is set back to null when that boss leaves.
        /// </summary>
        private static ChairSittingZone _chairForBoss = null;
        /// <summary>
        /// Shared by all chairs: a boss or thief object that still needs a seat. OnThiefBossBorn
        /// overwrites it, while OnRogueBossCreate sets it only when none is pending. It is cleared
        /// when the boss is placed or when a freed chair takes the boss over.
        /// </summary>
        private static GameObject _rogueGO;
        private ChairContainer _chairContainer;
        private CustomerController _currentClient;
        /// <summary>
        /// The customer being dragged while this empty chair shows its highlight; OnEventHandler
        /// ignores SitDown and StandUp while it is null.
        /// </summary>
        private object _tempRemDragableObject;
        private RogueBehaviour _rogueBoss;
        /// <summary>
        /// Set by Block; while it is true, customers born afterwards are not subscribed.
        /// </summary>
        private bool _blocked;
        /// <summary>
        /// True while a dragged customer is previewed in this seat, which stops the chair from
        /// claiming the rogue boss.
        /// </summary>
        private bool _dragBlockFlag;
        /// <summary>
        /// Customer previewed in this seat by SitDown, cleared by StandUp, Add or OnChairTurnsFull.
        /// </summary>
        private CustomerController _tempCustomer;

        public override void Initialize()
        {
            Type = RoomContainerTypes.ChairZone;

            // Takes the first ChairAssHolder marker among the parent and its descendants and turns
            // it into the seat anchor; if none is found, _chairContainer stays null.
            var marker = transform.parent.GetComponentsInChildren<BundleMarker3D>();
            foreach (var item in marker)
            {
                if (item.MarkerType == BundleMarker3D.MarkerTypes.ChairAssHolder)
                {
                    _chairContainer = item.gameObject.AddComponent<ChairContainer>();
                    _chairContainer.Chair = this;
                    break;
                }
            }
        }

        public override void OnCustomerBorn(CustomerController customer)
        {
            // A blocked chair never hears about customers born later, so they can't be seated
            // here.
            if (!_blocked) customer.AddEventListener(OnCustomerEvent);
        }

        public override void OnRogueBossBorn(GameObject bossGO) {
            // Only the chair that was flagged takes the boss. It snaps the boss to the anchor,
            // marks the seat occupied and clears the pending _rogueGO.
            if (AgreeToHoldRogueBoss) {
                bossGO.SetActive(true);
                bossGO.transform.position = _chairContainer.transform.position;
                bossGO.transform.eulerAngles = _chairContainer.transform.eulerAngles;
                _rogueBoss = bossGO.GetComponent<RogueBehaviour>();
                _rogueBoss.DishContainer = DishContainer;
                _rogueBoss.AddEventListener(OnBossEvents);
                bossGO.GetComponent<RogueBehaviour>().SetIdle();
                _chairContainer.Empty = false;
                Main.CPieceManager.ShowPiece("boss1");
                _rogueGO = null;
            }
        }

        public override void OnThiefBossBorn(ThiefBehaviour thief) {
            // Every chair subscribes to the thief, so each one answers its echo and chair queries;
            // the thief also becomes the pending seat-seeker in _rogueGO.
            thief.AddEventListener(OnBossEvents);
            _rogueGO = thief.gameObject;
        }

        private void OnBossEvents(object sender, ERespond e)
        {
            switch (e.Type)
            {
                // Only the holding chair frees its seat, resets the shared claim and destroys the
                // boss; every chair still forwards the event.
                case "RogueLeave":
                    if (AgreeToHoldRogueBoss)
                    {
                        _chairContainer.Empty = true;
                        AgreeToHoldRogueBoss = false;
                        _chairForBoss = null;
                        ((RogueBehaviour) e.Data).RemoveEventListener(OnBossEvents);
                        UnityEngine.Object.Destroy(((RogueBehaviour) e.Data).gameObject);
                        Main.CPieceManager.ShowPiece("boss1");
                    }
                    DispatchEvent(e);
                    break;
                case "RogueMessTable":
                    DispatchEvent(e);
                    break;
                // Each empty chair answers with its own ID, so the callback may run once per free
                // chair.
                case "Thief:EchoChair":
                    if (_chairContainer.Empty) ((Action<object>) e.MethOut)(ID);
                    break;
                case "IsTableMessed":
                    DispatchEvent(e);
                    break;
                case "Thief:ChooseChair":
                    // The chair whose ID matches hands its anchor to the thief and marks itself
                    // occupied.
                    if (_chairContainer != null && (int)e.Data == ID)
                    {
                        ((Action<object>) e.MethOut)(_chairContainer.transform);
                        _chairContainer.Empty = false;
                    }
                    break;
                case "Thief:FreeChair":
                    if ((int)e.Data == ID) _chairContainer.Empty = true;
                    break;
                case "PayGold":
                    // Spawns a payment viewer at the dish anchor and passes it the gold amount
                    // from the event.
                    var monete = (GameObject)Instantiate(Resources.Load("CustomerComponents/GoldPayViewer"));
                    monete.transform.parent = transform.parent;
                    monete.transform.position = DishContainer.transform.position;
                    monete.transform.eulerAngles = Vector3.zero;
                    monete.GetComponent<GoldPayViewer>().Initialize((int)e.Data);
                    break;
                default:
                    break;
            }
        }

        public void OnTableMess(bool val) {
            // Notifies the seated customer or, if no customer is seated, the boss; never both.
            if (_currentClient != null) {
                _currentClient.CustomerBehaviour.OnTableMess(val);
            } else if (_rogueBoss != null) {
                _rogueBoss.OnTableMess(val);
            }
            if (!val && _chairContainer.Empty) OnChairTurnsEmpty();
        }

        public void SetTableMess(IGTableMessIterator mess) {
            // Unlike OnTableMess, both occupants receive the iterator when both are set.
            if (_currentClient != null) _currentClient.CustomerBehaviour.tableMess = mess;
            if (_rogueBoss != null) _rogueBoss.tableMess = mess;
        }

        public void OnTableNoise()
        {
            if (_currentClient != null) _currentClient.CustomerBehaviour.OnTableNoise();
        }

        public void OnChairTurnsFull()
        {
            // Drops the drag highlight and cancels any previewed seating: the pending customer
            // loses its temporary target and its drag resumes.
            _tempRemDragableObject = null;
            var chr = gameObject.GetComponent<ChairObject>();
            if (chr != null)
            {
                chr.RemoveEventListener(OnEventHandler);
                Destroy(chr);
            }

            if (_tempCustomer != null)
            {
                _tempCustomer.TempWaitingZone = RoomContainerTypes.None;
                _tempCustomer.TempChairEnter = null;
                _tempCustomer.DispatchEvent(new ERespond("onChangeRotation"));
                _tempCustomer.ResumeDragProcess();
                _tempCustomer = null;
            }
        }

        public void OnChairTurnsEmpty() {}

        private void OnCustomerEvent(object sender, ERespond data)
        {
            var client = (CustomerController)sender;

            // Unity's overloaded == is true once this component is destroyed, so a dead chair
            // unsubscribes itself on the customer's next event instead of touching its fields.
            if (this == null)
            {
                client.RemoveEventListener(OnCustomerEvent);
                return;
            }
            
            switch (data.Type)
            {
                case "OnDestroy":
                    client.RemoveEventListener(OnCustomerEvent);
                    // After SetContainerChair only the chosen chair still listens. A customer
                    // leaving without a dish frees the seat; then a pending thief is set idle,
                    // while a pending rogue boss is claimed by this chair and announced.
                    if (client.CurrentWaintgZone == Type && client.CustomerBehaviour.IDish == null)
                    {
                        _chairContainer.Empty = true;
                        _currentClient = null;
                        if (_rogueGO != null)
                        {
                            var thief = _rogueGO.GetComponent<ThiefBehaviour>();
                            if (thief != null)
                            {
                                thief.SetIdle();
                            }
                            else
                            {
                                AgreeToHoldRogueBoss = true;
                                GameStream.DispatchEvent(GameStreamEvent.Announcement_Boss1Enter, _rogueGO);
                            }
                            _rogueGO = null;
                        }
                    }
                    break;
                case "SetContainerChair":
                    // Chairs other than the customer's TempChairEnter stop listening here, leaving
                    // a single chair subscribed to the seated customer.
                    if (client.TempChairEnter == this)
                    {
                        Add(client);
                    }
                    else
                    {
                        client.RemoveEventListener(OnCustomerEvent);
                    }
                    break;
                case "DishAdded":
                    // Subscribes to the new dish so that DishOutTable can later release the dish
                    // or free the seat.
                    client.CustomerBehaviour.IDish.AddEmulEventListener(DishEventHandle);
                    break;
                case "MessTable":
                    DispatchEvent(data);
                    break;
                case "IsTableMessed":
                    DispatchEvent(data);
                    break;
                case "MakeNoise":
                    DispatchEvent(data);
                    break;
                case "DestroyCurrentChair":
                    // Runs on the chair the customer targets, or on any still-subscribed chair if
                    // it targets none. The event is forwarded, the bench from Data is moved here
                    // and destroyed after 5 seconds, and this chair is destroyed.
                    if (client.TempChairEnter == null || client.TempChairEnter == this)
                    {
                        DispatchEvent(data);
                        var bench = (GameObject) data.Data;
                        bench.transform.position = transform.position;
                        Destroy(bench, 5f);
                        Destroy(gameObject);
                    }
                    break;
                case "GetAllCustomerTypesAtTheTable":
                    DispatchEvent(data);
                    break;
                case "AnimationTalk:HitTable":
                    // On an empty chair the event is forwarded only while a previewed customer
                    // exists, since a null _tempCustomer throws and breaks out. On an occupied
                    // chair, only the seated client's event is forwarded.
                    if (_chairContainer.Empty)
                    {
                        try {_tempCustomer.GetType();}
                        catch (NullReferenceException) {break;}
                    }
                    else
                    {
                        if (_currentClient != client) return;
                    }
                    DispatchEvent(data);
                    break;
                case "ShowDebuf":
                    // The debuff viewer spawns at the sender's bubble. Its second Initialize
                    // argument is false while the seated client is reading the menu or eating.
                    var debuff = (GameObject) Instantiate(Resources.Load("CustomerComponents/DebufViewer"));
                    debuff.transform.parent = transform.parent;
                    debuff.transform.position = client.CustomerBehaviour.BubbleContainer.transform.position;
                    debuff.transform.eulerAngles = Vector3.zero;
                    var cb = _currentClient.CustomerBehaviour;
                    bool forceDestroy = cb.CurrentState == cb.StateReadingMenu || cb.CurrentState == cb.StateEating;
                    debuff.GetComponent<DebufViewer>().Initialize((Pack) data.Data, !forceDestroy);
                    break;
                case "PayGold":
                    var monete = (GameObject)Instantiate(Resources.Load("CustomerComponents/GoldPayViewer"));
                    monete.transform.parent = transform.parent;
                    monete.transform.position = DishContainer.transform.position;
                    monete.transform.eulerAngles = Vector3.zero;
                    monete.GetComponent<GoldPayViewer>().Initialize((int)data.Data);
                    break;
                case "DragAndDrop:GetChair":
                    ((Action<object>)data.MethOut)(new Pack { Parameters = new object[] { ID, transform.position } });
                    break;
                case "DragAndDrop:IsChairEmpty":
                    // An empty, unhighlighted chair first runs the drag-start path so it becomes a
                    // drop target; then only the chair whose ID matches reports whether it is
                    // empty.
                    if (_chairContainer.Empty && _tempRemDragableObject == null) OnCustomerEvent(sender, new ERespond("OnDragCustomerStart"));
                    if ((int)data.Data == ID) ((Action<object>)data.MethOut)(_chairContainer.Empty);
                    break;
                case "DragAndDrop:SitChair":
                    if ((int)data.Data == ID) OnEventHandler(null, new ERespond("SitDown"));
                    break;
                case "DragAndDrop:StandChair":
                    if ((int)data.Data == ID) OnEventHandler(null, new ERespond("StandUp"));
                    break;
                case "OnDragCustomerStart":
                    // Highlights only free chairs that are not already highlighted, and remembers
                    // the dragged customer so SitDown and StandUp from the ChairObject can act on
                    // it.
                    if (_chairContainer.Empty && gameObject.GetComponent<ChairObject>() == null)
                    {
                        _tempRemDragableObject = sender;
                        ChairObject obj = gameObject.AddComponent<ChairObject>();
                        obj.HighlightColor = Tavern.Core.Settings.WaitingZoneObjectsColor;
                        obj.AddEventListener(OnEventHandler);
                    }
                    break;
                case "OnDragCustomerStop":
                    // Occupied chairs keep their state; empty ones forget the drag and remove
                    // their highlight.
                    if (_chairContainer.Empty)
                    {
                        _tempRemDragableObject = null;
                        ChairObject obj = gameObject.GetComponent<ChairObject>();
                        if (obj != null)
                        {
                            obj.RemoveEventListener(OnEventHandler);
                            Destroy(obj);
                        }
                    }
                    break;
            }
        }

        private void DishEventHandle(object sender, ERespond e)
        {
            var _this = (EMonoObject) sender;
            switch (e.Type)
            {
                // The dish has left. A seated client releases it; with no client the seat frees,
                // and a pending rogue boss is claimed and announced here, while a pending thief is
                // only dropped from _rogueGO.
                case "DishOutTable":
                    _this.RemoveEventListener(DishEventHandle);
                    if (_currentClient != null) _currentClient.CustomerBehaviour.ReleaseDish();
                    else {
                        _chairContainer.Empty = true;
                        if (_rogueGO != null) {
                            var thief = _rogueGO.GetComponent<ThiefBehaviour>();
                            if (thief == null) {
                                AgreeToHoldRogueBoss = true;
                                GameStream.DispatchEvent(GameStreamEvent.Announcement_Boss1Enter, _rogueGO);
                            }
                            _rogueGO = null;
                        }
                    }
                    break;
            }
        }

        public void Add(CustomerController client)
        {
            // Commits seating: clears the preview state, announces the customer type, then parents
            // the customer to the anchor at zero local offset and gives it the dish anchor.
            _tempCustomer = null;
            _dragBlockFlag = false;
            DispatchEvent(new ERespond("OnCustomerSit", client.CustomerType));
            _chairContainer.Empty = false;
            client.transform.parent = _chairContainer.transform;
            client.transform.localPosition = Vector3.zero;
            client.transform.localEulerAngles = Vector3.zero;
            client.Landing(Type);
            client.SetDishContainer(DishContainer);

            _currentClient = client;
        }

        public bool MatchingType(int customerType)
        {
            // Looks only at the anchor's children, so it sees a customer only after Add has
            // parented one there; an empty seat returns false.
            var existCharacter = _chairContainer.GetComponentInChildren<CustomerController>();

            if (existCharacter != null)
            {
                return existCharacter.CustomerType == customerType;
            }
            return false;
        }

        public void NewCustomerSitTheTable(int customerType)
        {
            var existCharacter = _chairContainer.GetComponentInChildren<CustomerController>();

            if (existCharacter != null)
            {
                existCharacter.OnOtherCustomerTypeSitsMyTable(customerType);
            }
        }

        /// <summary>
        /// Handles SitDown and StandUp coming from the ChairObject highlight or from the
        /// drag-and-drop relay; both are ignored unless a drag is in progress.
        /// </summary>
        protected override void OnEventHandler(object sender, ERespond e)
        {
            if (_tempRemDragableObject != null)
            {
                _tempCustomer = (CustomerController) _tempRemDragableObject;
                switch (e.Type)
                {
                    case "SitDown":
                        _tempCustomer.TempWaitingZone = Type;
                        // Setting TempChairEnter to this chair is what makes it keep the customer
                        // at SetContainerChair.
                        _tempCustomer.TempChairEnter = this;
                        _tempCustomer.PauseDragProcess();
                        _tempCustomer.transform.position = _chairContainer.transform.position;
                        _tempCustomer.transform.eulerAngles = _chairContainer.transform.eulerAngles;
                        _tempCustomer.DispatchEvent(new ERespond("onChangeRotation"));
                        // Keeps the chair from claiming the rogue boss while the preview lasts.
                        _dragBlockFlag = true;
                        break;
                    case "StandUp":
                        _tempCustomer.TempWaitingZone = RoomContainerTypes.None;
                        _tempCustomer.TempChairEnter = null;
                        _tempCustomer.DispatchEvent(new ERespond("onChangeRotation"));
                        _tempCustomer.ResumeDragProcess();
                        _tempCustomer = null;
                        _dragBlockFlag = false;
                        break;
                }
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        internal void Block()
        {
            // Marks the seat occupied so that the drag, boss and thief logic treat it as taken.
            _chairContainer.Empty = false;
            _blocked = true;
        }

        internal void FlashGuy(int id)
        {
            // With a boss seated, only id 0 flashes it and customers are ignored; otherwise the
            // seated client flashes when its behaviour ID matches.
            if (_rogueBoss != null)
            {
                if (id == 0) _rogueBoss.StartFlash();
                return;
            }

            if (_currentClient != null && id == _currentClient.CustomerBehaviour.ID)
            {
                _currentClient.StartFlash();
            }
        }

        internal void BubbleFlash(Type state, bool value)
        {
            // The boss ignores state: it flashes on or off only while wishing to clean the table,
            // or while angry right after that wish.
            if (_rogueBoss != null)
            {
                var conditionAngerAfterClean = _rogueBoss.CurrentState.GetType() == typeof(RogueAnger) &&
                                               _rogueBoss.PreviousState.GetType() ==
                                               typeof(RogueWishingToCleanTheTable);
                if (conditionAngerAfterClean ||
                    _rogueBoss.CurrentState.GetType() == typeof(RogueWishingToCleanTheTable))
                {
                    if (value) _rogueBoss.StartFlash();
                    else _rogueBoss.StopFlash();
                }
            }

            if (_currentClient == null) return;
            // Turning off always stops the client's flash. Turning on needs the client's state
            // type to equal state, or Anger entered straight from it; Anger after any other state
            // does not flash.
            if (value == false)
            {
                _currentClient.StopFlash();
                return;
            }
            var conditionAngerThenState = _currentClient.CustomerBehaviour.CurrentState.GetType() == typeof(Anger)
                                          && _currentClient.CustomerBehaviour.PreviousState.GetType() == state;
            if (conditionAngerThenState || _currentClient.CustomerBehaviour.CurrentState.GetType() == state)
            {
                _currentClient.StartFlash();
            }
        }

        public override void OnRogueBossCreate(GameObject bossGO) {
            // Keeps the first boss object if none is pending, so a boss without a free chair can
            // wait for one to empty.
            if (_rogueGO == null) _rogueGO = bossGO;
            // Unity's == on the static field is used because _chairForBoss may be a destroyed object;
            // the first empty chair that is not mid-drop is picked.
            if (_chairContainer.Empty && _chairForBoss == null && !_dragBlockFlag)
            {
                _chairForBoss = this;
                AgreeToHoldRogueBoss = true;
            }
        }
    }
}
