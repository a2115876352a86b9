/*
 * Manages one customer's place in the room: Add parents the customer model and its life viewer
 * under this object and subscribes to the customer, Ready assigns the ID and requests the waiting
 * zone, and Landing records where the customer ended up. Depending on that zone the object carries
 * either a DragAndDrop3D, so the player can move the customer to a bench or chair, or a
 * CustomerButton for serving, and the EnableDragAndDrop setter swaps between them. Events from the
 * customer, drag component and button meet in one handler, which reacts to drags and relays most
 * others to this controller's listeners.
 */
using System;
using System.Collections.Generic;
using eSavca.Observer;
using eSavca.Observer.Unity;
using static TavernGame.Main;
using Tavern.Collections;
using Tavern.Common.EventSystem.Streams;
using Tavern.Core.Bots.Garcon;
using Tavern.Core.Bots.Peoples.Customers;
using Tavern.Core.HighlightingSystem.View3D;
using Tavern.Core.Profiler;
using Tavern.Core.Resources;
using Tavern.Core.Resources.XmlProtocols;
using TavernGame.Scenes.Room.Customers.GuiElements;
using TavernGame.Scenes.Room.RoomContainers;
using TavernGame.Scenes.Room.RoomContainers.Bench;
using TavernGame.Scenes.Room.RoomContainers.Chair;
using TavernGame.SystemManagers.Tutorial;
using UnityEngine;
using Object = UnityEngine.Object;

namespace TavernGame.Scenes.Room.Customers
{
    /// <summary>
    /// Class CustomerController.
    /// </summary>
    public class CustomerController : EMonoObject, ICustomerLinker
    {
        #region private
        /// <summary>
        /// Тип зоны, куда помещен посетитель временно
        /// </summary>
        private RoomContainerTypes _tempContainerType = RoomContainerTypes.None;

        /// <summary>
        /// The customer behaviour
        /// </summary>
        private CustomerBehaviour _customerBehaviour;

        /// <summary>
        /// Gets or sets the room camera.
        /// </summary>
        /// <value>The room camera.</value>
        public Camera RoomCamera { private get; set; }

        /// <summary>
        /// Gets or sets the layer drag.
        /// </summary>
        /// <value>The layer drag.</value>
        public LayerMask LayerDrag { private get; set; }

        /// <summary>
        /// if is on
        /// </summary>
        private bool _dragIsOn = false;

        /// <summary>
        /// Флаг Включения перетаскивания
        /// </summary>
        bool EnableDragAndDrop
        {
            set
            {
                // Enabling adds a DragAndDrop3D only when none exists, so repeated enabling keeps
                // a single subscription, and any CustomerButton is unsubscribed and destroyed so
                // the two components never coexist.
                if (value)
                {
                    //Перетаскивание
                    if (gameObject.GetComponent<DragAndDrop3D>() == null)
                    {
                        DragAndDrop3D drag = gameObject.AddComponent<DragAndDrop3D>();
                        // The drag component takes the camera and layer mask from here, so
                        // RoomCamera and LayerDrag must be assigned before dragging is first
                        // enabled.
                        drag.RoomCamera = RoomCamera;
                        drag.LayerDrag = LayerDrag;
                        drag.AddEventListener(OnEventHandler);
                    }
                    //remove
                    CustomerButton customerButton = gameObject.GetComponent<CustomerButton>();
                    if (customerButton != null)
                    {
                        customerButton.RemoveEventListener(OnEventHandler);
                        Destroy(customerButton);
                    }


                }
                else
                {
                    //Перетаскивание
                    DragAndDrop3D drag = gameObject.GetComponent<DragAndDrop3D>();

                    if (drag != null)
                    {
                        // A drag in progress gets its mouse-up handler run while this controller
                        // is still subscribed, so any events it raises still reach OnEventHandler
                        // before removal.
                        if (_dragIsOn)
                        {
                            drag.OnMouseButtonUp();
                        }

                        drag.RemoveEventListener(OnEventHandler);
                        Destroy(drag);
                    }
                    //button
                    // setup the button scripts
                    if (gameObject.GetComponent<CustomerButton>() == null)
                    {
                        // Garcon and the customer are set before Init_AButton3D because that
                        // method reads the customer's child markers and subscribes to the
                        // customer.
                        CustomerButton customerButton = gameObject.AddComponent<CustomerButton>();
                        customerButton.Garcon = Garcon;
                        customerButton.Customer = _customerBehaviour;
                        customerButton.AddEventListener(OnEventHandler);
                        customerButton.Init_AButton3D();
                    }
                }
            }
        }
        #endregion

        public void PauseDragProcess()
        {
            // Only stops the drag component following the mouse; the component stays attached, and
            // in button mode there is no component and nothing happens.
            DragAndDrop3D drag = gameObject.GetComponent<DragAndDrop3D>();
            
            if (drag != null)
            {
                drag.FollowMouse = false;                
            }
        }

        public void ResumeDragProcess()
        {
            DragAndDrop3D drag = gameObject.GetComponent<DragAndDrop3D>();

            if (drag != null)
            {
                drag.FollowMouse = true;
            }
        }

        /// <summary>
        /// Текущая зона ожидания посетителя
        /// </summary>
        public RoomContainerTypes CurrentWaintgZone { get; private set; }

        /// <summary>
        /// Текущее место посадки кастомера, пока не сел еще - ждет места
        /// </summary>
        public ChairSittingZone TempChairEnter { get; set; }

        /// <summary>
        /// Gets the type of the customer.
        /// </summary>
        public int CustomerType { get; private set; }

        /// <summary>
        /// Gets or sets the garcon.
        /// </summary>
        /// <value>The garcon.</value>
        public GarconBehaviour Garcon { private get; set; }

        /// <summary>
        /// Gets or sets the type of the waiting area.
        /// </summary>
        /// <value>The type of the waiting area.</value>
        public RoomContainerTypes TempWaitingZone
        {
            get { return _tempContainerType; }
            set
            {
                _tempContainerType = value;
                // Clearing the temporary zone to None falls back to the standing waiting-zone
                // animation.
                PlayWaitingZoneAnimation(_tempContainerType != RoomContainerTypes.None ? _tempContainerType : RoomContainerTypes.WaitingZone);

                if (_tempContainerType == RoomContainerTypes.BenchZone)
                    SoundManager.PlaySound(RoomSoundsCollection.CustomerSitBench);

                if (_tempContainerType == RoomContainerTypes.ChairZone)
                    SoundManager.PlaySound(RoomSoundsCollection.CustomerSitTable);
            }
        }

        /// <summary>
        /// Gets a value indicating whether [drag is on].
        /// </summary>
        /// <value><c>true</c> if [drag is on]; otherwise, <c>false</c>.</value>
        public bool DragIsOn
        {
            get { return _dragIsOn; }
        }

        /// <summary>
        /// Gets the customer behaviour.
        /// </summary>
        /// <value>The customer behaviour.</value>
        public CustomerBehaviour CustomerBehaviour
        {
            get { return _customerBehaviour; }
        }

        /// <summary>
        /// Gets a value indicating whether [customer sitting at the table].
        /// </summary>
        private readonly Dictionary<int, bool> _gettedTableDebuf = new Dictionary<int, bool>(4) { { 0, false }, { 1, false }, { 2, false }, { 3, false } };

        #region IEventDispatcher
        /// <summary>Listener for any event</summary>
        /// <param name="sender">уведомитель, не обязательный</param>
        /// <param name="result">The <see cref="ERespond" /> instance containing the event data.</param>
        protected override void OnEventHandler(object sender, ERespond result)
        {
            switch (result.Type)
            {
                // Drop targets depend on where the customer waits: from the waiting zone both
                // bench and chair objects are activated, from a bench only chairs, and from any
                // other zone the list is sent empty.
                case "DragStart":
                    _dragIsOn = true;

                    List<Type> enables = new List<Type>();
                    switch (CurrentWaintgZone)
                    {
                        case RoomContainerTypes.WaitingZone:
                            enables.Add(typeof(BenchObject));
                            enables.Add(typeof(ChairObject));
                            break;

                        case RoomContainerTypes.BenchZone:
                            enables.Add(typeof(ChairObject));
                            break;
                    }

                    GameStream.DispatchEvent(GameStreamEvent.DragAndDropActivate, enables);

                    // A bench customer switches to the standing animation while held.
                    if (CurrentWaintgZone == RoomContainerTypes.BenchZone)
                        PlayWaitingZoneAnimation(RoomContainerTypes.WaitingZone);
                    break;

                case "DragStop":
                    _dragIsOn = false;

                    GameStream.DispatchEvent(GameStreamEvent.DragAndDropDeactivate, null);

                    // TempWaitingZone is not None only if a zone was entered during the drag, and
                    // the customer then lands there; otherwise a bench customer returns to the
                    // bench animation.
                    if (TempWaitingZone != RoomContainerTypes.None)
                    {
                        LandToRoomZone(TempWaitingZone);
                        // At tutorial real index 4 the step is lowered and shown again on the drag
                        // component, which GetComponentInParent finds on this object because Add
                        // made the customer its child.
                        if (TutorialManager.Instance.GetRealIndex == 4)
                        {
                            if (TempWaitingZone == RoomContainerTypes.WaitingZone)
                            {
                                var drag = _customerBehaviour.GetComponentInParent<DragAndDrop3D>();
                                TutorialManager.Instance.ForceDownIndex();
                                TutorialManager.Instance.ShowNext(drag.gameObject, drag);
                            }
                        }
                    }
                    else
                    {
                        if (CurrentWaintgZone == RoomContainerTypes.BenchZone)
                            PlayWaitingZoneAnimation(CurrentWaintgZone);
                        if (TutorialManager.Instance.GetRealIndex == 4)
                        {
                            var drag = _customerBehaviour.GetComponentInParent<DragAndDrop3D>();
                            TutorialManager.Instance.ForceDownIndex();
                            TutorialManager.Instance.ShowNext(drag.gameObject, drag);
                        }
                    }
                    break;

                case "DragAndDrop:MouseEnter":
                    DispatchEvent(new ERespond("CustomerController:MouseEnter", null));
                    break;

                case "DragAndDrop:MouseExit":
                    DispatchEvent(new ERespond("CustomerController:MouseExit", null));
                    break;

                // These events are relayed to this controller's listeners as the same ERespond
                // object.
                case "GetWaitingZoneTypeTempOrCurrent":
                    DispatchEvent(result);
                    break;

                case "DishAdded":
                    // A served dish also ends the bubble enlargement.
                    StopFlash();
                    DispatchEvent(result);
                    break;

                case "MessTable":
                    DispatchEvent(result);
                    break;

                case "IsTableMessed":
                    DispatchEvent(result);
                    break;

                case "MakeNoise":
                    DispatchEvent(result);
                    break;

                case "ShowDebuf":
                    // In the waiting or bench zone the controller shows the debuf itself with a
                    // DebufViewer under the customer at the bubble position; in any other zone the
                    // event is relayed instead.
                    if (CurrentWaintgZone == RoomContainerTypes.BenchZone || CurrentWaintgZone == RoomContainerTypes.WaitingZone)
                    {
                        // create the loading bar
                        var go = (GameObject)Instantiate(Resources.Load("CustomerComponents/DebufViewer"));
                        go.transform.parent = _customerBehaviour.transform;
                        go.transform.position = go.transform.position = CustomerBehaviour.BubbleContainer.transform.position;
                        go.transform.eulerAngles = Vector3.zero;
                        go.GetComponent<DebufViewer>().Initialize((Pack)result.Data, true);
                    }
                    else
                        DispatchEvent(result);
                    break;

                case "DestroyCurrentChair":
                    DispatchEvent(result);
                    break;

                case "AnimationTalk:HitTable":
                    DispatchEvent(result);
                    break;

                case "ChairDestroyerLeavingUnpleased":
                    // Reparenting to the hierarchy root takes the customer out from under its
                    // current container.
                    transform.parent = transform.root;
                    break;

                case "PayGold":
                    DispatchEvent(result);
                    break;

                case "RefreshMaterial":
                    gameObject.GetComponent<CustomerButton>().ReinitMaterials();
                    break;

                case "Die": //клиентсделанно дело, он уходит, стулья нужно подчистить
                    ((CustomerBehaviour)sender).RemoveEventListener(OnEventHandler);
                    Die();
                    break;

                case "StopShake":
                    StopFlash();
                    break;
            }
        }
#endregion


        #region Main
        /// <summary>Add a new source to add to the collection of resources</summary>
        /// <param name="customer">Поставщик объекта </param>
        /// <param name="lifeViewer">верстка с интерфейсами, зашитфми на чел</param>
        /// <param name="customerInfo">Информация о клиенте из protocol-а</param>
        /// <param name="taverna">The taverna.</param>
        /// <param name="roomType">Тип текущей комнаты</param>
        /// <param name="fxCollection">The fx collection.</param>
        public void Add(GameObject customer, GameObject lifeViewer, Customer customerInfo, TavernaProtocol taverna, int roomType, FXCollection fxCollection)
        {
            // Parenting with zero local position puts the customer model exactly at this
            // controller, which also lets GetComponentInParent from the customer reach this
            // object.
            customer.transform.parent = transform;
            customer.transform.localPosition = Vector3.zero;
            _customerBehaviour = customer.GetComponent<CustomerBehaviour>();

            lifeViewer.transform.parent = _customerBehaviour.BubbleContainer.transform;
            lifeViewer.transform.localPosition = Vector3.zero;
            lifeViewer.GetComponent<LifeViewer>().Initialize(_customerBehaviour, this);

            // Subscribing before Initialize means events raised during initialization are already
            // received.
            _customerBehaviour.AddEventListener(OnEventHandler);
            _customerBehaviour.Initialize(customerInfo, taverna, roomType, fxCollection);
            _customerBehaviour.LifeViewerTransform = lifeViewer.transform;
            // CustomerType selects which table-mate debufs this customer receives.
            CustomerType = customerInfo.Type;
        }

        /// <summary>Клиент проверил свое наполнение и сообщил о готовности</summary>
        /// <param name="id">Присвоение ид</param>
        public void Ready(int id)
        {
            // The ID is set before the new-customer announcement and before landing is requested.
            _customerBehaviour.ID = id;
            GameStream.DispatchEvent(GameStreamEvent.Announcement_newCustomerEnter, this);

            // Landing is only requested here through a SetContainer event; CurrentWaintgZone
            // changes when Landing is called.
            LandToRoomZone(RoomContainerTypes.WaitingZone);
        }

        /// <summary>
        /// Called when [customer sits the table watch customers down the table].
        /// </summary>
        public void OnOtherCustomerTypeSitsMyTable(int customerType)
        {
            // _gettedTableDebuf records which of the four other-customer types, keys 0 to 3, were
            // already handled, so each type affects this customer at most once; the flag is set
            // before the pairs are checked, so same-type and no-effect pairs are marked too, and a
            // type outside 0 to 3 throws KeyNotFoundException. For example, a type 0 customer
            // joining a type 3 customer's table gives a MoneyForFood debuf with the
            // PeasantToKnight value, and a second type 0 arrival does nothing.
            if (!_gettedTableDebuf[customerType])
            {
                _gettedTableDebuf[customerType] = true;
                // Each arriving type debufs exactly two of the four types, one with PeaceTime and
                // one with MoneyForFood, and leaves its own type and one other unaffected.
                switch (customerType)
                {
                    case 0:
                        if (CustomerType == 0) return;
                        if (CustomerType == 1)
                            _customerBehaviour.SetDebuf(DebufTypes.PeaceTime.ToString(), GlobalParameters.Instance.CustomersData.Buffs.PeasantToChild);
                        if (CustomerType == 2) return;
                        if (CustomerType == 3)
                            _customerBehaviour.SetDebuf(DebufTypes.MoneyForFood.ToString(), GlobalParameters.Instance.CustomersData.Buffs.PeasantToKnight);
                        break;
                    case 1:
                        if (CustomerType == 0)
                            _customerBehaviour.SetDebuf(DebufTypes.MoneyForFood.ToString(), GlobalParameters.Instance.CustomersData.Buffs.ChildToPeasant);
                        if (CustomerType == 1)
                            return;
                        if (CustomerType == 2)
                            _customerBehaviour.SetDebuf(DebufTypes.PeaceTime.ToString(), GlobalParameters.Instance.CustomersData.Buffs.ChildToElite);
                        if (CustomerType == 3)
                            return;
                        break;
                    case 2:
                        if (CustomerType == 0) return;
                        if (CustomerType == 1)
                            _customerBehaviour.SetDebuf(DebufTypes.MoneyForFood.ToString(), GlobalParameters.Instance.CustomersData.Buffs.EliteToChild);
                        if (CustomerType == 2) return;
                        if (CustomerType == 3)
                            _customerBehaviour.SetDebuf(DebufTypes.PeaceTime.ToString(), GlobalParameters.Instance.CustomersData.Buffs.EliteToKnight);
                        break;
                    case 3:
                        if (CustomerType == 0)
                            _customerBehaviour.SetDebuf(DebufTypes.PeaceTime.ToString(), GlobalParameters.Instance.CustomersData.Buffs.KnightToPeasant);
                        if (CustomerType == 1) return;
                        if (CustomerType == 2)
                            _customerBehaviour.SetDebuf(DebufTypes.MoneyForFood.ToString(), GlobalParameters.Instance.CustomersData.Buffs.KnightToElite);
                        if (CustomerType == 3) return;
                        break;
                }
            }
        }

        /// <summary>
        /// Called when [customer sitting at the table].
        /// </summary>
        /// <param name="customerTypes">The customer types.</param>
        private void CustomerSittingAtTheTable(Dictionary<int, bool> customerTypes)
        {
        }

        /// <summary>
        /// Sends the table customers request.
        /// </summary>
        private void SendTableCustomersRequest()
        {
            // The request carries a callback; the replying listener passes a dictionary with keys
            // 0 to 3 that is copied into custTypes. Dictionary.Add throws if the callback runs
            // twice, and a reply missing a key throws KeyNotFoundException.
            var custTypes = new Dictionary<int, bool>(4);
            DispatchEvent(new ERespond(dicPresents =>
                                       {
                                           custTypes.Add(0, ((Dictionary<int, bool>)dicPresents)[0]);
                                           custTypes.Add(1, ((Dictionary<int, bool>)dicPresents)[1]);
                                           custTypes.Add(2, ((Dictionary<int, bool>)dicPresents)[2]);
                                           custTypes.Add(3, ((Dictionary<int, bool>)dicPresents)[3]);
                                       }, "GetAllCustomerTypesAtTheTable")); //всем остальным уведомить
            CustomerSittingAtTheTable(custTypes);
        }

        #endregion

        /// <summary>
        /// Die (цирк!)
        /// </summary>
        private void Die()
        {
            // The temporary zone is cleared on the field, not through TempWaitingZone, so no
            // animation or sound plays; disabling drag ends any drag in progress before the object
            // is destroyed.
            _tempContainerType = RoomContainerTypes.None;
            EnableDragAndDrop = false;
            Destroy(gameObject);
        }

        /// <summary>
        /// Land for object
        /// </summary>
        /// <param name="zoneType">Тип зоны посадки</param>
        public void Landing(RoomContainerTypes zoneType)
        {
            // This is where a zone becomes current: the temporary zone from the drag is cleared
            // and CurrentWaintgZone set.
            _tempContainerType = RoomContainerTypes.None;
            CurrentWaintgZone = zoneType;

            switch (zoneType)
            {
                case RoomContainerTypes.WaitingZone:
                    PlayWaitingZoneAnimation(CurrentWaintgZone);
                    // Waiting-zone customers can be dragged again.
                    EnableDragAndDrop = true;
                    break;

                case RoomContainerTypes.BenchZone:
                    // On a bench the bonus is claimed and dragging stays as it was, so the
                    // customer can still be moved on to a chair.
                    _customerBehaviour.ClaimBenchBonus();
                    break;

                case RoomContainerTypes.ChairZone:
                    // At a chair dragging is replaced by the button, the bench bonus is dropped,
                    // and table mates are requested 0.1 seconds later through Invoke, which finds
                    // the method by its name string, so renaming SendTableCustomersRequest stops
                    // this call without a compile error.
                    EnableDragAndDrop = false;
                    _customerBehaviour.SitTheTable();
                    _customerBehaviour.DisClaimBenchBonus();
                    Invoke("SendTableCustomersRequest", 0.1f);
                    break;
            }
        }

        /// <summary>
        /// Sets the dish container.
        /// </summary>
        /// <param name="dishContainer">The dish container.</param>
        public void SetDishContainer(GameObject dishContainer)
        {
            _customerBehaviour.DishContainer = dishContainer;
        }

        /// <summary>
        /// _flag is the current bubble enlargement state shared by ShakeBubble and ShakeRight;
        /// _ampl is the local x offset and _shakeTime the duration of each iTween step, and scale
        /// is added to or removed from the bubble's first child.
        /// </summary>
        private bool _flag;
        private float _ampl = 0.075f;
        private float _shakeTime = 0.075f;
        private readonly Vector3 scale = new Vector3(0.1f, 0.1f, 0.1f);

        /// <summary>
        /// Starts the flash.
        /// </summary>
        public void StartFlash()
        {
            ShakeBubble(true);
        }

        /// <summary>
        /// Stops the flash.
        /// </summary>
        public void StopFlash()
        {
            ShakeBubble(false);
        }

        /// <summary>
        /// Роспевает анимацию в зависимости от состояния зоны ожидания
        /// </summary>
        /// <param name="zoneType">Тип зоны ожидания</param>
        private void PlayWaitingZoneAnimation(RoomContainerTypes zoneType)
        {
            switch (zoneType)
            {
                case RoomContainerTypes.WaitingZone:
                    // An angry customer re-enters its anger state instead of playing the zone
                    // idle, and the same holds in every zone below.
                    if (_customerBehaviour.CurrentState == _customerBehaviour.StateAnger)
                        _customerBehaviour.CurrentState.OnEnable();
                    else
                        _customerBehaviour.PlayAnimation(CustomerAnimationTypes.StandingIdle.ToString());
                    break;

                case RoomContainerTypes.BenchZone:
                    if (_customerBehaviour.CurrentState == _customerBehaviour.StateAnger)
                        _customerBehaviour.CurrentState.OnEnable();
                    else
                        _customerBehaviour.PlayAnimation(CustomerAnimationTypes.BenchIdle.ToString());
                    break;

                case RoomContainerTypes.ChairZone:
                    if (_customerBehaviour.CurrentState == _customerBehaviour.StateAnger)
                        _customerBehaviour.CurrentState.OnEnable();
                    else
                        _customerBehaviour.PlayAnimation(CustomerAnimationTypes.SittingAtTheTableTemp.ToString(),true);
                    break;
            }
        }

        /// <summary>
        /// Land to Room zone
        /// </summary>
        /// <param name="zoneType">Zone type for landing</param>
        private void LandToRoomZone(RoomContainerTypes zoneType)
        {
            // Chairs use a separate event without data; other zones send the zone type.
            DispatchEvent(zoneType == RoomContainerTypes.ChairZone ? new ERespond("SetContainerChair", null) : new ERespond("SetContainer", zoneType));
        }

        /// <summary>
        /// When the object is destroyed
        /// </summary>
        private void OnDestroy()
        {
            // Listeners are told on destruction, including when Die destroyed the object.
            DispatchEvent(new ERespond("OnDestroy", null));
        }

        private void ShakeBubble(bool value)
        {
            // The guard makes the scale change apply once per switch: StartFlash twice adds 0.1
            // per axis only once, and the next StopFlash removes it, returning the scale to its
            // start.
            if (value == _flag)
                return;

            _flag = value;
            _customerBehaviour.BubbleContainer.transform.GetChild(0).transform.localScale += value ? scale : -scale;
        }

        private void ShakeRight()
        {
            // The shake loop runs while _flag is true: each MoveFrom step calls the opposite side
            // on completion, and ShakeRight ends the loop once _flag is false.
            if (_flag)
            {
                iTween.MoveFrom(_customerBehaviour.BubbleContainer.transform.GetChild(0).gameObject, iTween.Hash("position", new Vector3(_ampl, 0, 0), "time", _shakeTime, "islocal", true, "easetype", iTween.EaseType.linear, "oncomplete", (Action<object>)(xxx => ShakeLeft())));
            }
        }

        private void ShakeLeft()
        {
            // ShakeLeft does not check _flag, so after StopFlash one more left step runs before
            // ShakeRight ends the loop.
            iTween.MoveFrom(_customerBehaviour.BubbleContainer.transform.GetChild(0).gameObject, iTween.Hash("position", new Vector3(-_ampl, 0, 0), "time", _shakeTime, "islocal", true, "easetype", iTween.EaseType.linear, "oncomplete", (Action<object>)(xxx => ShakeRight())));
        }
    }
}
