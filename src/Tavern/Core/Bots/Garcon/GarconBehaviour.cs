/*
 * Drives a tavern waiter bot that walks through a queue of interactable targets, carries objects
 * in two hands, and hands its behaviour to one of ten state objects. AddTarget puts a mark prefab
 * on each target and appends it to a list whose first entry is the current walk target.
 * OnTargetReached passes that target to the current state, destroys its mark and starts a short
 * coroutine toward the next one. Mark events come back through OnEventHandler, which trims the
 * queue or tells the state to drop an order. The hand data setters re-parent held objects under
 * the hand containers, and Update moves the character, detects getting stuck and blends the walk
 * animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using eSavca.Observer;
using Tavern.Common.EventSystem.Streams;
using Tavern.Common.Unity.Utils;
using Tavern.Core.Bots.Generic;
using Tavern.Core.Bots.Garcon.GarconStates;
using Tavern.Core.Bots.Peoples.Customers;
using UnityEngine;

namespace Tavern.Core.Bots.Garcon
{
    /// <summary>
    /// Unity adds a Seeker automatically when this component is attached, so the pathfinding base
    /// class can rely on one being present.
    /// </summary>
    [RequireComponent(typeof(Seeker))]
    public class GarconBehaviour : AIPath<GarconAnimationCollector>, IGarconBehaviour, IBotBehaviour
    {
        #region Mark Structs

        //struct для хранения объекта GarconIterable и его марки
        private struct TargetMark
        {
            /// <summary>
            /// Stored as object and cast back to IGarconIterable or Component where it is used, so
            /// it has to be a Component that implements that interface.
            /// </summary>
            public object Obj;
            public GarconMark Mark;

            public TargetMark(object obj, GarconMark mark)
            {
                Obj = obj;
                Mark = mark;
            }
        }

        #endregion

        #region My Vars

        /// <summary>
        /// Prefab instantiated once per queued target; it must carry a GarconMark component, or
        /// AddTarget fails on the null result of GetComponent.
        /// </summary>
        [SerializeField] private GameObject _garconMark;
        /// <summary>
        /// Created in Start. Entry 0 is the target being walked to, and each entry's Mark.ID is
        /// kept equal to its index, so an "OnMarkDestroy" event can name the position where the
        /// queue is cut.
        /// </summary>
        private List<TargetMark> _targetsList;

        protected Vector3 lastTarget;

        #endregion

        #region Garcon Runtime data

        // Для хранения объектов в руках
        [SerializeField] 
        protected internal Transform RPlateContainer;
        [SerializeField] 
        protected internal GameObject RPlateModel;
        [SerializeField] 
        protected internal Transform LPlateContainer;
        [SerializeField] 
        protected internal GameObject LPlateModel;
        /// <summary>
        /// Prefab cloned each time an order paper goes into a hand; the clone is parented to that
        /// hand's container, which Utils.ClearContainer clears when the hand becomes Empty.
        /// </summary>
        [SerializeField] 
        protected internal GameObject OrderPaper;

        //Прототипы объектов в руках
        private GarconOnPlateObject _rHandPlate;
        private GarconOnPlateObject _lHandPlate;

        /// <summary>
        /// Setting the right hand updates what it displays. Each case parents GOInHand, or a new
        /// order paper clone, under RPlateContainer at a fixed local pose, and the order-bearing
        /// cases subscribe OnEventHandler to the order's customer mark. The value must not be null,
        /// and the order cases read CustomerOrder.Value, so CustomerOrder must be set for them.
        /// </summary>
        protected internal GarconOnPlateObject RHandPlateData
        {
            set
            {
                _rHandPlate = value;

                switch (_rHandPlate.ObjectType)
                {
                    // Emptying clears the container. The right plate model is left as it is while
                    // the left hand is empty or still unset, as in Start, and is hidden otherwise.
                    case GarconOnPlateObjectTypes.Empty:
                        Utils.ClearContainer(RPlateContainer);

                        if (_lHandPlate == null || _lHandPlate.ObjectType == GarconOnPlateObjectTypes.Empty)
                            break;
                        
                        RPlateModel.SetActive(false);
                        break;

                    case GarconOnPlateObjectTypes.CustomerOrderPaper:
                        RPlateModel.SetActive(true);
                        // The paper is cloned from OrderPaper rather than taken from GOInHand, so
                        // GOInHand is not read for this type.
                        GameObject go = Instantiate(OrderPaper);
                        go.transform.parent = RPlateContainer;
                        go.transform.localPosition = Vector3.zero;
                        go.transform.localEulerAngles = Vector3.zero;

                        // Subscribing lets a "CustomerMarkOnDestroy" from that customer's mark
                        // reach OnEventHandler while the order is carried; UnsubscribeCustomerMark
                        // removes the subscription.
                        if (_rHandPlate.CustomerOrder.Value.Mark != null)
                        {
                            _rHandPlate.CustomerOrder.Value.Mark.AddEventListener(OnEventHandler);
                        }
                        break;
                    case GarconOnPlateObjectTypes.CustomerOrderFood:
                        RPlateModel.SetActive(true);
                        _rHandPlate.GOInHand.transform.parent = RPlateContainer;
                        // The chained assignment sets both local position and local rotation to
                        // zero, which seats the object at the container origin.
                        _rHandPlate.GOInHand.transform.localPosition =
                        _rHandPlate.GOInHand.transform.localEulerAngles = Vector3.zero;

                        if (_rHandPlate.CustomerOrder.Value.Mark != null)
                        {
                            _rHandPlate.CustomerOrder.Value.Mark.AddEventListener(OnEventHandler);
                        }
                        break;
                    case GarconOnPlateObjectTypes.CustomerOrderFoodPoisoned:
                        RPlateModel.SetActive(true);
                        _rHandPlate.GOInHand.transform.parent = RPlateContainer;
                        _rHandPlate.GOInHand.transform.localPosition =
                        _rHandPlate.GOInHand.transform.localEulerAngles = Vector3.zero;

                        if (_rHandPlate.CustomerOrder.Value.Mark != null)
                        {
                            _rHandPlate.CustomerOrder.Value.Mark.AddEventListener(OnEventHandler);
                        }
                        break;
                    case GarconOnPlateObjectTypes.Garbage:
                        RPlateModel.SetActive(true);
                        _rHandPlate.GOInHand.transform.parent = RPlateContainer;
                        _rHandPlate.GOInHand.transform.localPosition =
                        _rHandPlate.GOInHand.transform.localEulerAngles = Vector3.zero;
                        break;
                    case GarconOnPlateObjectTypes.Broom:
                        // The broom hides the plate and uses its own offset and tilt, so it sits
                        // in the hand instead of lying at the plate origin.
                        RPlateModel.SetActive(false);
                        _rHandPlate.GOInHand.transform.parent = RPlateContainer;
                        _rHandPlate.GOInHand.transform.localPosition = new Vector3(0f, 0f, .3f);
                        _rHandPlate.GOInHand.transform.localEulerAngles = new Vector3(78, 180, 180f);
                        break;
                    case GarconOnPlateObjectTypes.Sweets:
                        RPlateModel.SetActive(true);
                        _rHandPlate.GOInHand.transform.parent = RPlateContainer;
                        _rHandPlate.GOInHand.transform.localPosition =
                        _rHandPlate.GOInHand.transform.localEulerAngles = Vector3.zero;
                        break;
                    case GarconOnPlateObjectTypes.Snaks:
                        RPlateModel.SetActive(true);
                        _rHandPlate.GOInHand.transform.parent = RPlateContainer;
                        _rHandPlate.GOInHand.transform.localPosition =
                        _rHandPlate.GOInHand.transform.localEulerAngles = Vector3.zero;
                        break;
                    case GarconOnPlateObjectTypes.Drinks:
                        RPlateModel.SetActive(true);
                        _rHandPlate.GOInHand.transform.parent = RPlateContainer;
                        _rHandPlate.GOInHand.transform.localPosition =
                        _rHandPlate.GOInHand.transform.localEulerAngles = Vector3.zero;
                        break;
                }
            }
            get { return _rHandPlate; }
        }

        /// <summary>
        /// Left-hand counterpart of RHandPlateData with the same per-type placement, except that it
        /// has a Bucket case instead of Broom and an Empty case that always hides the left plate.
        /// </summary>
        protected internal GarconOnPlateObject LHandPlateData
        {
            set
            {
                _lHandPlate = value;

                switch (_lHandPlate.ObjectType)
                {
                    // Emptying the left hand always re-shows the right plate model, which undoes
                    // the hide applied when the right hand was emptied while the left was still
                    // busy.
                    case GarconOnPlateObjectTypes.Empty:
                        Utils.ClearContainer(LPlateContainer);

                        LPlateModel.SetActive(false);
                        RPlateModel.SetActive(true);
                        break;

                    case GarconOnPlateObjectTypes.CustomerOrderPaper:
                        LPlateModel.SetActive(true);
                        GameObject go = Instantiate(OrderPaper);
                        go.transform.parent = LPlateContainer;
                        go.transform.localPosition = Vector3.zero;
                        go.transform.localEulerAngles = Vector3.zero;

                        if (_lHandPlate.CustomerOrder.Value.Mark != null)
                        {
                            _lHandPlate.CustomerOrder.Value.Mark.AddEventListener(OnEventHandler);
                        }
                        break;
                    case GarconOnPlateObjectTypes.CustomerOrderFood:
                        LPlateModel.SetActive(true);
                        _lHandPlate.GOInHand.transform.parent = LPlateContainer;
                        _lHandPlate.GOInHand.transform.localPosition =
                        _lHandPlate.GOInHand.transform.localEulerAngles = Vector3.zero;

                        if (_lHandPlate.CustomerOrder.Value.Mark != null)
                        {
                            _lHandPlate.CustomerOrder.Value.Mark.AddEventListener(OnEventHandler);
                        }
                        break;
                    case GarconOnPlateObjectTypes.CustomerOrderFoodPoisoned:
                        LPlateModel.SetActive(true);
                        _lHandPlate.GOInHand.transform.parent = LPlateContainer;
                        _lHandPlate.GOInHand.transform.localPosition =
                        _lHandPlate.GOInHand.transform.localEulerAngles = Vector3.zero;

                        if (_lHandPlate.CustomerOrder.Value.Mark != null)
                        {
                            _lHandPlate.CustomerOrder.Value.Mark.AddEventListener(OnEventHandler);
                        }
                        break;
                    case GarconOnPlateObjectTypes.Garbage:
                        LPlateModel.SetActive(true);
                        _lHandPlate.GOInHand.transform.parent = LPlateContainer;
                        _lHandPlate.GOInHand.transform.localPosition =
                        _lHandPlate.GOInHand.transform.localEulerAngles = Vector3.zero;
                        break;
                    // The bucket is placed at the container origin with a fixed tilt and changes
                    // no plate visibility.
                    case GarconOnPlateObjectTypes.Bucket:
                        _lHandPlate.GOInHand.transform.parent = LPlateContainer;
                        _lHandPlate.GOInHand.transform.localPosition = Vector3.zero;
                        _lHandPlate.GOInHand.transform.localEulerAngles = new Vector3(0f, 5f, 245f);
                        break;
                    case GarconOnPlateObjectTypes.Sweets:
                        LPlateModel.SetActive(true);
                        _lHandPlate.GOInHand.transform.parent = LPlateContainer;
                        _lHandPlate.GOInHand.transform.localPosition =
                        _lHandPlate.GOInHand.transform.localEulerAngles = Vector3.zero;
                        break;
                    case GarconOnPlateObjectTypes.Snaks:
                        LPlateModel.SetActive(true);
                        _lHandPlate.GOInHand.transform.parent = LPlateContainer;
                        _lHandPlate.GOInHand.transform.localPosition =
                        _lHandPlate.GOInHand.transform.localEulerAngles = Vector3.zero;
                        break;
                    case GarconOnPlateObjectTypes.Drinks:
                        LPlateModel.SetActive(true);
                        _lHandPlate.GOInHand.transform.parent = LPlateContainer;
                        _lHandPlate.GOInHand.transform.localPosition =
                        _lHandPlate.GOInHand.transform.localEulerAngles = Vector3.zero;
                        break;
                }
            }
            get { return _lHandPlate; }
        }

        /// <summary>
        /// Describes one hand's contents; which of CustomerOrder and GOInHand must be filled
        /// depends on ObjectType, as the hand setters read them.
        /// </summary>
        protected internal class GarconOnPlateObject
        {
            /// <summary>
            /// Тип объекта который в руках официанта
            /// </summary>
            public GarconOnPlateObjectTypes ObjectType;

            /// <summary>
            /// Если в руках есть бумага заказа, бумага будет хранить свой заказ
            /// </summary>
            public CustomerOrder? CustomerOrder;

            /// <summary>
            /// Если у официанта в руках GO
            /// </summary>
            public GameObject GOInHand;
        }

        /// <summary>
        /// Списик возможных объектов находящихся в руках
        /// </summary>
        protected internal enum GarconOnPlateObjectTypes
        {
            /// <summary>
            /// Zero is the default, so a GarconOnPlateObject created without an ObjectType counts
            /// as Empty.
            /// </summary>
            Empty = 0,
            CustomerOrderPaper,
            CustomerOrderFood,
            Sweets,
            Drinks,
            Snaks,
            Garbage,
            Broom,
            Bucket,
            CustomerOrderFoodPoisoned
        }

        #endregion

        #region Properties

        /// <summary>
        /// Compared squared in Update: with 0.4, any desired or actual velocity whose squared
        /// length is at most 0.16 counts as standing still.
        /// </summary>
        [HideInInspector]
        public float SleepVelocity = 0.4f;
        /// <summary>
        /// Converts forward local speed into animation playback speed; for example, 2 units per
        /// second forward plays at 0.4.
        /// </summary>
        [HideInInspector] 
        public float AnimationSpeed = 0.2f;
        [HideInInspector]
        public bool OrdinalRoom = true;

        //Свойство хранящее текущее состояние официанта

        public _AGarconState CurrentState { get; private set; }
        /// <summary>
        /// SetState never changes this, so it only holds what states or other callers assign to it.
        /// </summary>
        public _AGarconState PreviousState { get; set; }
        IActions IBotBehaviour.CurrentState { get { return CurrentState; } }
        /// <summary>
        /// The setter casts to _AGarconState, so assigning any other IActions implementation throws
        /// InvalidCastException.
        /// </summary>
        IActions IBotBehaviour.PreviousState { get { return PreviousState; } set { PreviousState = (_AGarconState)value; } }

        //Свойства для быстрого обращения к состояниям официанта,  можно было использовать Singleton,
        // но есть мысли, что будет несколько официантов с разными настройками, так и оставим

        public GarconStates.IdleEmpty StateIdleEmpty { get; private set; }

        /// <summary>
        /// Start builds one instance of each state per waiter, and ThrowBarFood compares
        /// CurrentState against these instances by reference, so states should be switched to
        /// through these properties.
        /// </summary>
        public GarconStates.IdleRight StateIdleRight { get; private set; }

        public GarconStates.IdleLeft StateIdleLeft { get; private set; }

        public GarconStates.IdleRightLeft StateIdleRightLeft { get; private set; }

        public GarconStates.IdleBroom StateIdleBroom { get; private set; }

        public GarconStates.WalkEmpty StateWalkEmpty{ get; private set; }

        public GarconStates.WalkRight StateWalkRight { get; private set; }

        public GarconStates.WalkLeft StateWalkLeft { get; private set; }

        public GarconStates.WalkRightLeft StateWalkRightLeft { get; private set; }

        public GarconStates.WalkBroom StateWalkBroom { get; private set; }

        /// <summary>
        /// True while the retarget coroutine is pending; in that window a mark destroy that empties
        /// the queue does not force Idle.
        /// </summary>
        private bool _inFreeze;
        /// <summary>
        /// Counts frames with no horizontal movement; it is reset on reaching a target and after
        /// each rescan at 20.
        /// </summary>
        private int _freezeCounter;
        

        #endregion

        #region Overrides, init



        /// <summary>
        /// The order of steps matters. Movement stays off until a state starts walking. Initialize
        /// runs before the hand setters touch transforms, and both hands are emptied before any
        /// state exists. A state is set before base.Start, since Update calls CurrentState.Update
        /// with no null check.
        /// </summary>
        public void Start()
        {
            canMove = false;
            _targetsList = new List<TargetMark>();

            //Чтобы выполнить все скрипты присоединенные к официанту. Иначе Сomponent.transform=null
            Initialize();

            // The right hand is emptied first while the left is still null, so the right plate
            // model is left as it is; emptying the left hand then shows it.
            RHandPlateData = new GarconOnPlateObject { ObjectType = GarconOnPlateObjectTypes.Empty };
            LHandPlateData = new GarconOnPlateObject { ObjectType = GarconOnPlateObjectTypes.Empty };

            StateIdleEmpty = new IdleEmpty(this);
            StateIdleRight = new IdleRight(this);
            StateIdleLeft = new IdleLeft(this);
            StateIdleRightLeft = new IdleRightLeft(this);
            StateIdleBroom = new IdleBroom(this);
            StateWalkEmpty = new WalkEmpty(this);
            StateWalkRight = new WalkRight(this);
            StateWalkLeft = new WalkLeft(this);
            StateWalkRightLeft = new WalkRightLeft(this);
            StateWalkBroom = new WalkBroom(this);

            // SetState calls OnEnable(true) on this starting state.
            SetState(StateIdleEmpty);

            base.Start();
        }

        /// <summary>
        /// Switches state without notifying the outgoing state and without touching PreviousState;
        /// the new state's OnEnable(true) runs at once.
        /// </summary>
        protected internal void SetState(_AGarconState state)
        {
            CurrentState = state;
            CurrentState.OnEnable(true);
        }

        /// <summary>
        /// Ignored while canMove is false. Otherwise the current state handles queue entry 0. That
        /// entry's mark is unsubscribed before it is destroyed, so no later event from it reaches
        /// OnEventHandler, and then the entry is removed and the walk target cleared.
        /// </summary>
        public override void OnTargetReached()
        {
            if (!canMove) return;
            _freezeCounter = 0;

            //Устанавливаю event для последнего стола, важно не путать с OnDestroy самого официанта.
            ((_AGarconState)CurrentState).OnTargetRich(_targetsList[0].Obj as IGarconIterable);

            _targetsList[0].Mark.RemoveEventListener(OnEventHandler);
            Destroy(_targetsList[0].Mark.gameObject);

            _targetsList.RemoveAt(0);
            target = null;

            //Если в очереди есть еще столы продолжаем работу 
            if (_targetsList.Count > 0)
            {
                // Renumbering keeps each ID equal to its index: with marks 0, 1 and 2, once the
                // first is reached the remaining two become 0 and 1.
                for (int i = 0; i < _targetsList.Count; i++)
                    _targetsList[i].Mark.ID = i;

                // The next target's Transform is captured now, and the coroutine later calls Walk
                // on whichever state is current when it resumes.
                _inFreeze = true;
                StartCoroutine(
                    SetNewTargetDelayed(
                        0.3f,
                        () => {
                            ((_AGarconState)CurrentState).Walk();
                        }, 
                        (_targetsList[0].Obj as Component).transform)
                );
            }
        }

        /// <summary>
        /// Clears _inFreeze. If the captured Transform still passes Unity's null check, it becomes
        /// the target and walkToTarget runs; a target destroyed in between leaves the waiter
        /// without a target.
        /// </summary>
        IEnumerator SetNewTargetDelayed(float delay, Action walkToTarget, Transform newTarget)
        {
            // Yields once through WaitForSeconds(0f), so retargeting happens on a later frame and
            // not inside OnTargetReached.
            yield return new WaitForSeconds(0f);

            _inFreeze = false;
            if (newTarget != null)
            {
                target = newTarget;
                walkToTarget();
            }
        }

        /// <summary>
        /// Вместо нахождения точки основания официанта для рассчетов, возвращает позицию официанта
        /// </summary>
        public override Vector3 GetFeetPosition()
        {
            // Uses the transform pivot as the feet point for the path calculations.
            return tr.position;
        }

        #endregion

        #region Далогика. Устанавливает Стол с посетителем.

        /// <summary>
        /// The target must be a Component, or the cast yields null and reading .transform throws.
        /// Its mark gets an ID equal to its queue index. Only when the queue was empty does the
        /// waiter set the target and tell the state to walk; later targets wait until the targets
        /// before them are reached.
        /// </summary>
        public void AddTarget(IGarconIterable targetIterable)
        {
            var targetTransform = (targetIterable as Component).transform;

            //Ставлю марку на стол с посетителем
            GarconMark mark = Instantiate(_garconMark).GetComponent<GarconMark>();
            mark.Initialize(targetIterable);
            // The subscription lets the mark's destroy event reach OnEventHandler; OnTargetReached
            // and RemoveGarconsMark remove it again.
            mark.AddEventListener(OnEventHandler);
            mark.ID = _targetsList.Count;

            //Добавляем в список целей
            _targetsList.Add(new TargetMark(targetIterable, mark));

            //Если да то нужно подойти к цели
            if (_targetsList.Count == 1)
            {
                target = targetTransform;
                ((_AGarconState)CurrentState).Walk();
            }
        }

        /// <summary>
        /// Number of queued targets, each of which has one mark.
        /// </summary>
        public int GetNrMarks()
        {
            return _targetsList.Count;
        }

        /// <summary>
        /// Reverses the subscription made by the hand setters; a null mark is ignored.
        /// </summary>
        protected internal void UnsubscribeCustomerMark(CustomerMark mark)
        {
            if (mark != null) mark.RemoveEventListener(OnEventHandler);
        }

        #endregion

        #region Удаление всех марок

        /// <summary>
        /// Destroys every mark and clears the queue and the target, but leaves the state as it is.
        /// </summary>
        protected internal void RemoveAllGarconsMark()
        {
            RemoveGarconsMark(0,false);
        }

        #endregion

        #region Выбросить еду на барной стойке

        /// <summary>
        /// Maps the bar item to a hand type: a basket of candies maps to Sweets and snacks map to
        /// Snaks. The snacks check runs last, so it wins when both interfaces apply, and any other
        /// item leaves Empty. The right hand is checked first, then the left.
        /// </summary>
        public void ThrowBarFood(IGarconIterable type)
        {
            var garbageType = GarconOnPlateObjectTypes.Empty;
            if (type is IGBasketWithCadiesIterator) garbageType = GarconOnPlateObjectTypes.Sweets;
            if (type is IGSnacksIterator) garbageType = GarconOnPlateObjectTypes.Snaks;
        
            // Empties the matching hand and idles with what remains: from WalkRightLeft or
            // IdleRightLeft it goes to IdleLeft, from WalkRight or IdleRight to IdleEmpty, and any
            // other state stays. All queued marks are then removed.
            if (RHandPlateData.ObjectType == garbageType)
            {
                RHandPlateData = new GarconOnPlateObject { ObjectType = GarconOnPlateObjectTypes.Empty };
                if (CurrentState == StateWalkRightLeft)
                    SetState(StateIdleLeft);
                else
                    if (CurrentState == StateWalkRight)
                        SetState(StateIdleEmpty);
                else
                if (CurrentState == StateIdleRightLeft)
                    SetState(StateIdleLeft);
                else
                    if (CurrentState == StateIdleRight)
                        SetState(StateIdleEmpty);
                RemoveAllGarconsMark();

                return;
            }

            // Mirrors the right-hand branch with right and left swapped.
            if (LHandPlateData.ObjectType == garbageType)
            {
                LHandPlateData = new GarconOnPlateObject { ObjectType = GarconOnPlateObjectTypes.Empty };
                if (CurrentState == StateWalkRightLeft)
                    SetState(StateIdleRight);
                else
                    if (CurrentState == StateWalkLeft)
                        SetState(StateIdleEmpty);
                else
                if (CurrentState == StateIdleRightLeft)
                    SetState(StateIdleRight);
                else
                    if (CurrentState == StateIdleLeft)
                        SetState(StateIdleEmpty);
                RemoveAllGarconsMark();
                return;
            }

            // The exception is only logged, not thrown, so the caller carries on.
            Debug.LogException(new Exception("Официант не имеет " + garbageType + " в руках"));
        }

        #endregion

        #region Redeclared methods

        /// <summary>
        /// Events from waiter marks and from customer marks share this handler. "OnMarkDestroy"
        /// carries the queue index of the destroyed mark and cuts the queue from there, and
        /// "CustomerMarkOnDestroy" lets the state get rid of the order tied to that customer mark.
        /// Other event types are ignored.
        /// </summary>
        protected override void OnEventHandler(object sender, ERespond e)
        {
            var eventType = e.Type;

            switch (eventType)
            {
                case "OnMarkDestroy":
                    // e.Data must be a boxed int holding the mark's ID, which matches its index
                    // because of the renumbering in OnTargetReached.
                    int i = (int)e.Data;
                    RemoveGarconsMark(i,true);
                    break;
                case "CustomerMarkOnDestroy":
                    //Если до удаления не забрали заказ, убиваем заказ
                    ((_AGarconState)CurrentState).RidCustomerOrder(sender);
                    break;
            }
        }

        /// <summary>
        /// Метод для удаление Марок итератов
        /// </summary>
        /// <param name="fromPoint">С какой марки удалить</param>
        private void RemoveGarconsMark(int fromPoint, bool onMarkDestroiyCall)
        {
            // Walks backwards so that RemoveAt never shifts entries still to be visited. For
            // example, four marks with fromPoint 1 remove indices 3, 2 and 1; a fromPoint at or
            // beyond Count removes nothing.
            for (int i = _targetsList.Count - 1; i >= fromPoint; i--)
            {
                _targetsList[i].Mark.RemoveEventListener(OnEventHandler);

                // When the call comes from the mark's own destroy event, the mark at fromPoint is
                // not destroyed again, since it is already going away; marks after it are always
                // destroyed.
                if (i != fromPoint)
                {
                    Destroy(_targetsList[i].Mark.gameObject);
                }
                else
                {
                    if (!onMarkDestroiyCall)
                        Destroy(_targetsList[i].Mark.gameObject);
                }

                _targetsList.RemoveAt(i);
            }

            // An empty queue clears the walk target. After a mark destroy, the state goes idle
            // unless a retarget coroutine is pending.
            if (_targetsList.Count == 0){
                target = null;

                if (onMarkDestroiyCall)
                {
                    if (!_inFreeze)
                        ((_AGarconState)CurrentState).Idle();
                }
                        
            }

        }

        #endregion

        #region Движения Official: перемещение и анимация

        /// <summary>
        /// Runs the current state every frame. Only while canMove is true does it steer with the
        /// base pathfinding velocity, move the CharacterController, watch for being stuck and drive
        /// the walk animation blend.
        /// </summary>
        protected void Update()
        {
            //Обновление состояния
            CurrentState.Update();

            //Если нет цели передвижения - выходим
            if (!canMove)
                return;

            //Геймплейный вектор желаемой позиции
            var euclideanPosition = CalculateVelocity(GetFeetPosition());

            // Dropping the vertical part keeps steering horizontal.
            euclideanPosition.y = 0;

            //Определение вращения
            RotateTowards(targetDirection);

            //Останавливаясь
            if (euclideanPosition.sqrMagnitude <= SleepVelocity * SleepVelocity)
            {
	            // Below SleepVelocity the waiter stops instead of creeping slowly.
	            euclideanPosition = Vector3.zero;
            }

            //Применяем вектор к персонажу
            Vector3 velocity;

            if (controller != null)
            {
                // SimpleMove takes a speed per second and applies gravity itself, so no deltaTime
                // factor is needed here.
                controller.SimpleMove(euclideanPosition);
                // The controller's actual velocity, not the requested one, feeds the stuck check
                // and the animation.
                velocity = controller.velocity;
            }
            else
            {
                Debug.LogWarning("No NavmeshController or CharacterController attached to GameObject");
                velocity = Vector3.zero; 
            }


            //ЗАСТРЯЛ?. Проверка всё ли в порядке, проверка не покривилась ли пасфайдинг сетка
            Vector3 localDir = tr.InverseTransformDirection(velocity);
            // Measured in the waiter's own space, so z is the forward speed that later sets the
            // animation speed.
            localDir.y = 0;
                        
            

            // A zero local velocity while the game is not paused counts as a stuck frame, and the
            // animation is not updated on such frames. Moving frames do not reset the counter, so
            // 20 stuck frames since the last reset request a path grid scan and a new path search.
            if (localDir == Vector3.zero && Time.timeScale > 0)
            {
                _freezeCounter++;

                if (_freezeCounter >= 20)
                {
                    GameStream.DispatchEvent(GameStreamEvent.APathScan, null);
                    TrySearchPath();
                    _freezeCounter = 0;
                }

                return;
            }

            // Устанавливаем анимацию
            if (velocity.sqrMagnitude <= SleepVelocity * SleepVelocity)
            {
                // Animate idle
                AnimationObject.Blend(CurrentPlayingAnimation, 0, 0.2f);
            }
            else
            {
                AnimationObject.Blend(CurrentPlayingAnimation,  1, 0.2f);
                // Playback speed follows forward speed: 1.5 units per second forward with
                // AnimationSpeed 0.2 plays at 0.3, and moving backwards gives a negative speed.
                AnimationObject[CurrentPlayingAnimation].speed = localDir.z * AnimationSpeed;
            }
        }

        private void OnDestroy()
        {
            // Passes the waiter's destruction on to the current state so that it can release what
            // it holds.
            CurrentState.OnDestoy();
        }

        //DEBUG BUTTOn
        private void hi()
        {
            ((_AGarconState)CurrentState).Walk();
        }

        #endregion
    }
}
