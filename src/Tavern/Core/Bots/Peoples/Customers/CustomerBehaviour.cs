/*
 * Runs one tavern customer as a state machine. Initialize builds every state object from the
 * customer's data and the room's bought upgrades, starts in WaitingNotAtTheTable, subscribes to
 * musician and thief-boss stream events and plays the entry sound. Unity's Update forwards each
 * frame to CurrentState, and SetState swaps states and then announces the change as an event.
 * Outside callers use public methods such as SitTheTable, TookOrder, GetDishWithFood, GetSnacks
 * and Pay, which mostly hand off to the current state. LifeTime is shared: debuffs raise it,
 * poisoned food zeroes it, and Pay reads it for a patience bonus. Initialize must run before
 * Update, because CurrentState stays null until then.
 */
using Pathfinding;
using System;
using System.Collections.Generic;
using System.Linq;
using eSavca.Observer;
using eSavca.Observer.Unity;
using Tavern.Collections;
using Tavern.Common.EventSystem;
using Tavern.Common.EventSystem.Streams;
using Tavern.Common.Links;
using Tavern.Common.Notifications;
using Tavern.Common.Unity.AnimationMixer;
using Tavern.Common.Unity.Utils;
using Tavern.Core.Bots.Garcon;
using Tavern.Core.Bots.Peoples.Customers.CustomerStates;
using Tavern.Core.Bots.Peoples.Customers.CustomerStates.Intefaces;
using Tavern.Core.HighlightingSystem.View3D;
using Tavern.Core.Profiler;
using Tavern.Core.Profiler.Data;
using Tavern.Core.Resources;
using Tavern.Core.Resources.XmlProtocols;
using UnityEngine;
using Ach = Tavern.Common.Links.Const.Achievement;

namespace Tavern.Core.Bots.Peoples.Customers
{
    public class CustomerBehaviour : _AnimationCollector<CustomersAnimationCollector>, IGarconIterable, IGCustomerIterator, IBotBehaviour, ICustomerBehaviour
    {
        public GameObject MouthContainer;
        public GameObject BubbleContainer;
        public GameObject HandMenuContainer;

        /// <summary>
        /// While true, LifeTimeProp ignores every write; it is read nowhere else here.
        /// </summary>
        private bool _isMusicanPalaying;
        /// <summary>
        /// Patience value that starts at 100. SetDebuf("LifeTime") raises it by a percent, capped
        /// at 100, poisoned food sets it to 0, and Pay matches it against the PayingByPatience
        /// ranges.
        /// </summary>
        protected internal float LifeTime = 100;

        public float LifeTimeRemain
        {
            get { return LifeTime; }
        }

        /// <summary>
        /// Write-only access to LifeTime; the write is dropped while _isMusicanPalaying is true.
        /// </summary>
        public float LifeTimeProp
        {
            set
            {
                if (!_isMusicanPalaying)
                {
                    LifeTime = value;
                }
            }
        }

        /// <summary>
        /// True when Initialize got a roomType other than -1. When false, room upgrade bonuses and
        /// the sweets, mess and snack chances are zeroed, SetDebuf does nothing, and Pay counts a
        /// carnival client instead of adding gold to the profile.
        /// </summary>
        protected internal bool RegularRoom { get; private set; }
        private Customer _customerInfo;
        private FXCollection _fxCollection;

        /// <summary>
        /// Filled from the taverna protocol in Initialize. They stay 0 when taverna is null, so
        /// TryToGiveDrinks and ClaimBenchBonus log their type mismatch but still go on.
        /// </summary>
        private int _drinksBonusType;
        private float _drinksDebufPercent;
        private int _benchBonusType;
        private float _benchDebufPrecenet;
        /// <summary>
        /// Set only by SetDebuf("MoneyForFood"); Pay adds this percent of the gold after the
        /// patience bonus.
        /// </summary>
        private float _aditionalMoneyPercent;
        /// <summary>
        /// Set by GetSnacks even when no dish is held; it makes Pay add half the base payment.
        /// </summary>
        private bool _flagGetSnacks;
        /// <summary>
        /// Set when the current scene index parameter equals 49. It sends Pay's gold to
        /// PrinceImpressionIncreaseBy instead of the profile, and it is the only case in which
        /// SetHeartsFX spawns hearts.
        /// </summary>
        private bool _flag_CastleLevel;

        /// <summary>
        /// Raised by ClaimBenchBonus or a positive SetDebuf("MusicianPlay"), and lowered by
        /// DisClaimBenchBonus or a non-positive musician value; both sources share this one flag,
        /// so either one lowering it ends the freeze for both.
        /// </summary>
        protected internal bool _flag_FreezeTime;

        /// <summary>
        /// Maps Type 1, 2 and 3 to Kid, Elite and Knight, and any other value to Peasant; the sound
        /// and notification switches match on these strings.
        /// </summary>
        public string CustomerType
        {
            get
            {
                if (_customerInfo.Type == 1)
                    return "Kid";
                if (_customerInfo.Type == 2)
                    return "Elite";
                if (_customerInfo.Type == 3)
                    return "Knight";
                return "Peasant";
            }
        }

        #region -->атрибуты участвующие в коммуникации с другими объектами
        public int ID { get; set; }
        public IGTableMessIterator tableMess { get; set; }
        public int FoodTypeExpected { get; set; }

        [HideInInspector]
        public GameObject DishContainer;
        // итератор блюда на столе
        private IGDishIterator _iDish;
        /// <summary>
        /// Set by GetDishWithFood and cleared by ReleaseDish; the dish helpers check it for null.
        /// </summary>
        public IGDishIterator IDish
        {
            get { return _iDish; }
        }
        #endregion

        #region -->атрибуты состояний посетителя
        // необходим для определения очереди добавления состояний на 1й уровень итерации)
        public CustomerStates.WaitingNotAtTheTable StateWaitingNotAtTheTable { get; private set; }
        public CustomerStates.WaitingForFood StateWaitingForFood { get; private set; }
        public CustomerStates.Anger StateAnger { get; private set; }
        public CustomerStates.Eating StateEating { get; private set; }
        public CustomerStates.WishingCandies StateWishingCandies { get; private set; }
        public CustomerStates.WishingToCleanTheTable StateWishingToCleanTheTable { get; private set; }
        public CustomerStates.WishingSnacks StateWishingSnacks { get; private set; }
        public CustomerStates.LeavingUnpleased StateLeavingUnpleased { get; private set; }
        public CustomerStates.LeavingHappy StateLeavingHappy { get; private set; }

        public CustomerStates.ReadingMenu StateReadingMenu { get; private set; }
        public CustomerStates.ReadyToOrder StateReadyToOrder { get; private set; }
        public CustomerStates.ReadyToPay StateReadyToPay { get; private set; }

        /// <summary>
        /// Null until Initialize sets it; only SetState changes it after that.
        /// </summary>
        public CustomerStates.AState CurrentState { get; private set; }
        public CustomerStates.AState PreviousState { get; set; }
        IActions IBotBehaviour.CurrentState { get { return CurrentState; } }
        /// <summary>
        /// The setter casts, so assigning an IActions that is not an AState throws
        /// InvalidCastException.
        /// </summary>
        IActions IBotBehaviour.PreviousState { get { return PreviousState; } set { PreviousState = (CustomerStates.AState)value; } }
        #endregion

        #region -->итераторы
        // итераторы которые нужно пройти (так же нужно для определения очереди добавления состояний на 1й уровень итерации)
        private readonly List<Type> _listOfSecondIterations = new List<Type>
        {
            typeof (IGDishIterator),
            typeof (IGBasketWithCadiesIterator),
            typeof (IGSnacksIterator),
            typeof (IGMeatMachineIterator),
            typeof (IGHoneyMachineIterator),
            typeof (IGPopcornMachineIterator),
        };
        /// <summary>
        /// Returns the field's own list, so callers that change it change it for this customer.
        /// </summary>
        public List<Type> SecondaryIterations { get { return _listOfSecondIterations; } }
        #endregion

        public Transform LifeViewerTransform { get; set; }

        /// <summary>
        /// roomType -1 marks a non-regular room. Every state is built before the base Initialize
        /// and the stream subscriptions run, so later handlers can rely on the states being in
        /// place.
        /// </summary>
        public void Initialize(Customer customerInfo, TavernaProtocol taverna, int roomType, FXCollection fxCollection)
        {
            _customerInfo = customerInfo;
            _fxCollection = fxCollection;
            RegularRoom = roomType != -1 ? true : false;
            _flag_CastleLevel = (int) GlobalParameters.Instance.Parameters[GlobalParameter.CurrentLocSceneIndex] == 49;

            if (taverna != null)
            {
                _drinksBonusType = taverna.BarDrinks.Bonus.Type;
                _drinksDebufPercent = taverna.BarDrinks.Bonus.Percent;

                _benchBonusType = taverna.Bench.Bonus.Type;
                _benchDebufPrecenet = taverna.Bench.Bonus.Percent;
            }

            #region -->состояния
            // Random.Range with int arguments excludes the upper bound, so the roll is 1 to 99.
            // With BreakTheChairChance 30, rolls 1 to 30 break the chair (30 of 99); a chance of 0
            // never breaks it, and 99 or more always does.
            int randomBreakTheChair = UnityEngine.Random.Range(1, 100);
            bool breakChair = randomBreakTheChair <= customerInfo.BreakTheChairChance;

            // Each waiting time is the base PeaceTime plus the bonus group given as the last
            // argument (5, 2 or 1), summed over upgrades bought in this room.
            StateWaitingNotAtTheTable = new WaitingNotAtTheTable(
                this,
                PeaceTime(customerInfo.PeaceTime, roomType, 5));

            StateWaitingForFood = new WaitingForFood(
                this,
                PeaceTime(customerInfo.PeaceTime, roomType, 2),
                roomType == -1 ? 0 : customerInfo.SweetsRequireChance);

            StateEating = new Eating(
                this,
                customerInfo.EatingTime,
                roomType == -1 ? 0 : customerInfo.MessChance,
                roomType == -1 ? 0 : customerInfo.OrderSnaksChance);

            // LifeTime is still 100 here unless LifeTimeProp changed it earlier, so the rate
            // equals LoosingPatienceSpeedAngered; for example 100 / 100 * 3 = 3.
            StateAnger = new Anger(this, LifeTime / 100 * _customerInfo.LoosingPatienceSpeedAngered);
            StateWishingCandies = new WishingCandies(this, customerInfo.ScreamFrequency, LifeTime / 100 * _customerInfo.LoosingPatienceSpeedAngered);
            StateWishingToCleanTheTable = new WishingToCleanTheTable(this, customerInfo.PeaceTime);
            StateWishingSnacks = new WishingSnacks(this, customerInfo.PeaceTime);
            StateLeavingUnpleased = new LeavingUnpleased(this, breakChair);
            StateLeavingHappy = new LeavingHappy(this);

            StateReadingMenu = new ReadingMenu(this, customerInfo.OrderTime);
            StateReadyToOrder = new ReadyToOrder(this, PeaceTime(customerInfo.PeaceTime, roomType, 1));
            StateReadyToPay = new ReadyToPay(this, customerInfo.PeaceTime);
            #endregion

            CurrentState = StateWaitingNotAtTheTable;

            // The start state is announced like a wish in SetState, but no onNewState is sent when
            // it is not a wish.
            if (CurrentState is IWish)
                DispatchEvent(new ERespond("onNewWish"));

            Initialize();

            #region -->подписка на сообщения из вне
            // OnDestroy removes these same three listeners.
            GameStream.AddEventListener(GameStreamEvent.MusicianPlaying, OnStreamEvent);
            GameStream.AddEventListener(GameStreamEvent.MusicianStopPlaying, OnStreamEvent);
            GameStream.AddEventListener(GameStreamEvent.ThiefBossBorn, OnStreamEvent);
            #endregion

            // The entry sound always plays. The info notification shows only while the profile
            // flag for this type is unset, and its callback sets and saves the flag, so it keeps
            // showing for new customers of that type until the callback runs.
            switch (CustomerType)
            {
                case "Peasant":
                    Links.Instance.Main.PlaySound(RoomSoundsCollection.PeasantEnterRoom);
                    if (!ProfileManager.Instance.CurrentProfile.InfoPeasant)
                    {
                        Links.Instance.Main.ShowNotification(NotificationType.InfoPeasant, new Pack(), () =>
                        {
                            ProfileManager.Instance.CurrentProfile.InfoPeasant = true;
                            ProfileManager.Instance.SaveProfile();
                        });
                    }
                    break;
                case "Kid":
                    Links.Instance.Main.PlaySound(RoomSoundsCollection.KidEnterRoom);
                    if (!ProfileManager.Instance.CurrentProfile.InfoKid)
                    {
                        Links.Instance.Main.ShowNotification(NotificationType.InfoKid, new Pack(), () =>
                        {
                            ProfileManager.Instance.CurrentProfile.InfoKid = true;
                            ProfileManager.Instance.SaveProfile();
                        });
                    }
                    break;
                case "Elite":
                    Links.Instance.Main.PlaySound(RoomSoundsCollection.EliteEnterRoom);
                    if (!ProfileManager.Instance.CurrentProfile.InfoElite)
                    {
                        Links.Instance.Main.ShowNotification(NotificationType.InfoElite, new Pack(), () =>
                        {
                            ProfileManager.Instance.CurrentProfile.InfoElite = true;
                            ProfileManager.Instance.SaveProfile();
                        });
                    }
                    break;
                case "Knight":
                    Links.Instance.Main.PlaySound(RoomSoundsCollection.KnightEnterRoom);
                    if (!ProfileManager.Instance.CurrentProfile.InfoKnight)
                    {
                        Links.Instance.Main.ShowNotification(NotificationType.InfoKnight, new Pack(), () =>
                        {
                            ProfileManager.Instance.CurrentProfile.InfoKnight = true;
                            ProfileManager.Instance.SaveProfile();
                        });
                    }
                    break;
                default:
                    break;
            }

            // When the tutorial's real index is 3, the next tutorial step is aimed at the
            // DragAndDrop3D found in this object's parents, through Utils.FramedMethod.
            if (Links.Instance.TutorialManager.GetRealIndex == 3)
            {
                StartCoroutine(Utils.FramedMethod(() =>
                {
                    DragAndDrop3D drag = GetComponentInParent<DragAndDrop3D>();
                    Links.Instance.TutorialManager.ShowNext(drag.gameObject, drag);
                }));
            }
        }

        /// <summary>
        /// The order matters: PreviousState is recorded first, and the old state's OnDisable runs
        /// before the new state's OnEnable. Setting the state it is already in makes PreviousState
        /// equal CurrentState; for example, a second SetState(StateAnger) loses the served state
        /// that TryToGiveDrinks checks.
        /// </summary>
        protected internal void SetState(CustomerStates.AState state)
        {
            PreviousState = CurrentState;
            CurrentState.OnDisable();
            CurrentState = state;
            CurrentState.OnEnable();

            if (CurrentState is IWish)
                DispatchEvent(new ERespond("onNewWish"));
            else
                DispatchEvent(new ERespond("onNewState"));
        }

        protected internal void LeaveHappy()
        {
            
        }

        public void SitTheTable()
        {
            ((AState) CurrentState).SitAtTheTable();
        }

        /// <summary>
        /// Returns whatever the current state's MakeOrder gives back.
        /// </summary>
        public int TookOrder()
        {
            return ((AState) CurrentState).MakeOrder();
        }

        /// <summary>
        /// Worked example in a regular room: Paying 100 with snacks gives 100 + 50 = 150. LifeTime
        /// 80 in a range 75 to 100 with BonusPercent 20 adds 30, giving 180. An additional 10
        /// percent adds 18, giving 198. Each step floors its addition.
        /// </summary>
        public void Pay()
        {
            int gold = _customerInfo.Paying;

            if (RegularRoom)
            {
                gold += _flagGetSnacks ? Mathf.FloorToInt(gold * 0.5f) : 0;

                // бонус за скорость обслуживания
                var bonusPatience = _customerInfo.PayingByPatience.Where(t => LifeTime > t.FromPercent &&
                                                                              LifeTime <= t.ToPercent)
                                                                  .Select(t => gold * t.BonusPercent / 100f)
                                                                  .ToList();
                foreach (var bonus in bonusPatience)
                {
                    gold += Mathf.FloorToInt(bonus);
                    break;
                }


                // Applied after the patience bonus, so the percent compounds on it.
                float additionalMoney = gold * _aditionalMoneyPercent / 100;
                gold += Mathf.FloorToInt(additionalMoney);

                if (!_flag_CastleLevel)
                {
                    ProfileManager.Instance.CurrentProfile.Gold += gold;
                }
                else
                {
                    GameStream.DispatchEvent(GameStreamEvent.PrinceImpressionIncreaseBy, gold);
                }
            }
            else
            {
                // Counts on the global parameters, so the total spans customers; the achievement
                // flag is set once it reaches the achievement's win value.
                GlobalParameters.Instance.CarnivalClientsServed++;
                if (GlobalParameters.Instance.CarnivalClientsServed >= Links.Instance.Main.GetWinValueOfAch(Ach.Carnival))
                {
                    ProfileManager.Instance.CurrentProfile.Ach15_Carnival = true;
                }
            }

            // передаем мани в основной объект
            if (!_flag_CastleLevel && Application.loadedLevelName != "Carnival")
            {
                // Outside the castle flag and the scene named Carnival, the gold is also sent as
                // PayGold. In a non-regular room that gold is just the base Paying.
                DispatchEvent(new ERespond("PayGold", gold));
            }

            ((AState) CurrentState).Pay();
        }

        /// <summary>
        /// Hides every child BundleMarker3D of type CustomerCollider. Unity's
        /// GetComponentsInChildren without includeInactive skips objects that are already inactive.
        /// </summary>
        public void DeactivateCollider()
        {
            BundleMarker3D[] markers = GetComponentsInChildren<BundleMarker3D>();
            foreach (BundleMarker3D marker in markers.Where(marker => marker.MarkerType == BundleMarker3D.MarkerTypes.CustomerCollider))
            {
                marker.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The dish object must carry an EMonoObject that also implements IGDishIterator, or the
        /// cast throws.
        /// </summary>
        public void GetDishWithFood(GameObject dish)
        {
            switch (CustomerType)
            {
                case "Peasant":
                    Links.Instance.Main.PlaySound(RoomSoundsCollection.PeasantGetFood);
                    break;
                case "Kid":
                    Links.Instance.Main.PlaySound(RoomSoundsCollection.KidGetFood);
                    break;
                case "Elite":
                    Links.Instance.Main.PlaySound(RoomSoundsCollection.EliteGetFood);
                    break;
                case "Knight":
                    Links.Instance.Main.PlaySound(RoomSoundsCollection.KnightGetFood);
                    break;
            }

            _iDish = (IGDishIterator) dish.GetComponent<EMonoObject>();
            dish.transform.parent = DishContainer.transform;
            // The chain runs right to left: world rotation is zeroed first, then local position is
            // set to that same zero vector.
            dish.transform.localPosition = dish.transform.eulerAngles = Vector3.zero;

            // Only in regular rooms is the first DishCover marker removed and the highlight
            // refreshed.
            if (RegularRoom)
            {
                _iDish.UnsubscribeFromCustomerMark();
                BundleMarker3D[] markers = dish.GetComponentsInChildren<BundleMarker3D>();
                foreach (BundleMarker3D marker in markers.Where(item => item.MarkerType == BundleMarker3D.MarkerTypes.DishCover))
                {
                    Destroy(marker.gameObject);
                    _iDish.UpdateHighlightMaterial();
                    break;
                }

                CustomerMark mark = GetComponent<CustomerMark>();
                // After this, the CustomerMark's destroy event no longer reaches OnEventHandler,
                // so it cannot send a served customer back to ReadyToOrder.
                mark.RemoveEventListener(OnEventHandler);
            }

            DispatchEvent(new ERespond("DishAdded"));

            ((AState) CurrentState).StartEat();

            // Poisoned food in a regular room sets LifeTime to 0 and moves to Anger one second
            // later, after StartEat has already run.
            if (RegularRoom && _iDish.PoisonedFood())
            {
                StartCoroutine(Utils.SecondsMethod(1, () =>
                {
                    LifeTime = 0;
                    SetState(StateAnger);
                }));
            }
        }

        public void ActivateDish()
        {
            if (_iDish != null)
            {
                _iDish.ActivateHighLight(true);
            }
        }

        public void DishToGarbage()
        {
            if (_iDish != null)
            {
                _iDish.TurnFoodIntoGarbage();
            }
        }

        public void CurrentFoodDone()
        {
            if (_iDish != null)
            {
                _iDish.ShowLeftOvers(true);
            }
        }

        /// <summary>
        /// Expects a dish to be held. Afterwards IDish is null, and ActivateDish, DishToGarbage and
        /// CurrentFoodDone do nothing until the next GetDishWithFood.
        /// </summary>
        public void ReleaseDish()
        {
            _iDish.DispatchEventLeaveTable();
            _iDish = null;
        }

        /// <summary>
        /// true asks the current state for a table cleaning. false first adds 15 to Eating's mess
        /// time and then reports the table clear.
        /// </summary>
        public void OnTableMess(bool val)
        {
            if (val)
            {
                ((AState) CurrentState).RequestCleanTable();
            }
            else
            {
                StateEating.AddMessTime(15);
                ((AState) CurrentState).OnTableClear();
            }
        }

        public void OnTableNoise()
        {
            ((AState) CurrentState).OnTableNoise();
        }
        
        public void GetSweets()
        {
            ((AState) CurrentState).OnGetCandy();
        }

        /// <summary>
        /// Without a dish only the flag and the state call take effect; with one, the food is
        /// swapped for the snacks and the leftovers are hidden.
        /// </summary>
        public void GetSnacks(GameObject snacksGO)
        {
            if (_iDish != null)
            {
                _iDish.ReplaceFoodWith(snacksGO);
                _iDish.ShowLeftOvers(false);
                snacksGO.transform.localEulerAngles = new Vector3(-90, 0, 0);
            }

            _flagGetSnacks = true;
            ((AState) CurrentState).OnGetSnacks();
        }

        /// <summary>
        /// Counts only while the customer is being served: in WaitingForFood, WishingSnacks or
        /// WishingToCleanTheTable, or in Anger reached from one of them. Example: LifeTime 60 with
        /// 20 percent gives 72, and 90 with 20 percent gives 108, capped to 100. Outside regular
        /// rooms it still returns true, although SetDebuf changes nothing there.
        /// </summary>
        public bool TryToGiveDrinks()
        {
            if (_drinksBonusType != 6)
            {
                Debug.LogException(new Exception("Напитки не настроены на бонус типа " + _drinksBonusType));
            }
            string type = "LifeTime";

            // разозлен
            if (CurrentState == StateAnger)
            {
                // обслуживается
                if (PreviousState == StateWaitingForFood
                    || PreviousState == StateWishingSnacks
                    || PreviousState == StateWishingToCleanTheTable)
                {
                    SetDebuf(type, _drinksDebufPercent);
                    return true;
                }
            }
            // обслуживается
            else if (CurrentState == StateWaitingForFood
                    || CurrentState == StateWishingSnacks
                    || CurrentState == StateWishingToCleanTheTable)
            {
                SetDebuf(type, _drinksDebufPercent);
                return true;
            }

            return false;
        }

        /// <summary>
        /// A bonus type other than 6 is logged, but the freeze is set anyway.
        /// </summary>
        public void ClaimBenchBonus()
        {
            if (_benchBonusType != 6)
            {
                Debug.LogException(new Exception("Баф от скамейки ожидания не настроен на бонус типа " + _benchBonusType));
            }
            _flag_FreezeTime = true;
        }

        public void DisClaimBenchBonus()
        {
            _flag_FreezeTime = false;
        }

        /// <summary>
        /// Pairs with the listener removal in GetDishWithFood; while subscribed, destroying the
        /// mark resets the state through OnEventHandler.
        /// </summary>
        public void ListMark()
        {
            CustomerMark customerMark = GetComponent<CustomerMark>();
            customerMark.AddEventListener(OnEventHandler);
        }

        /// <summary>
        /// The leave state is set first; the dish calls that follow do nothing when no dish is
        /// held.
        /// </summary>
        public void RobbedByAThief()
        {
            SetState(StateLeavingHappy);

            ActivateDish();
            DishToGarbage();
        }

        /// <summary>
        /// The effect is parented to MouthContainer; assigning localPosition first makes both local
        /// rotation and local position zero.
        /// </summary>
        protected internal void SetMouthFX(RoomFxTypes type)
        {
            if (MouthContainer != null)
            {
                GameObject fireGO = Instantiate(_fxCollection.Dic[type]);
                fireGO.transform.parent = MouthContainer.transform;
                fireGO.transform.localEulerAngles =
                        fireGO.transform.localPosition = Vector3.zero;
            }

        }

        protected internal void RemoveMouthFX()
        {
            Utils.ClearContainer(MouthContainer.transform);
        }

        /// <summary>
        /// Three hearts are spawned: one now, one at 0.2 s and one at 0.5 s. Invoke finds FireHeart
        /// by its name string, so renaming the method silently stops the delayed two.
        /// </summary>
        protected internal void SetHeartsFX()
        {
            if (_flag_CastleLevel && BubbleContainer != null)
            {
                FireHeart();

                Invoke("FireHeart", 0.2f);
                Invoke("FireHeart", 0.5f);
            }
        }

        /// <summary>
        /// The heart is placed at the bubble's world position without a parent, so it does not
        /// follow the customer.
        /// </summary>
        private void FireHeart()
        {
            GameObject heartsGO = Instantiate(_fxCollection.Dic[RoomFxTypes.Hearts]);
            heartsGO.transform.position = BubbleContainer.transform.position;  
        }

        /// <summary>
        /// Matches on the type string. In non-regular rooms it returns before changing anything and
        /// sends no ShowDebuf; an unknown key changes nothing but still sends ShowDebuf.
        /// </summary>
        public void SetDebuf(string debufType, float addValue)
        {
            if (!RegularRoom)
            {
                return;
            }

            switch (debufType)
            {
                case "PeaceTime":
                    StateWaitingForFood.UpdatePieceTime(addValue);
                    StateWishingToCleanTheTable.UpdatePieceTime(addValue);
                    StateWishingSnacks.UpdatePieceTime(addValue);
                    StateReadyToOrder.UpdatePieceTime(addValue);
                    StateReadyToPay.UpdatePieceTime(addValue);
                    break;
                case "MoneyForFood":
                    _aditionalMoneyPercent = addValue;
                    break;
                case "OrderSnacks":
                    StateEating.UpdateOrderSnacks(addValue);
                    break;
                case "OrderCandy":
                    StateWaitingForFood.UpdateOrderCandy(addValue);
                    break;
                case "MessTable":
                    StateEating.UpdateMessTable(addValue);
                    break;
                case "LifeTime":
                    float val = LifeTime * addValue / 100;
                    
                    LifeTime += val;
                    LifeTime = LifeTime >= 100 ? 100 : LifeTime;
                    break;
                case "MusicianPlay":
                    // OnStreamEvent sends 1 when music starts and -1 when it stops, which sets and
                    // clears the freeze flag.
                    _flag_FreezeTime = addValue > 0;
                    break;
                default: break;
            }

            DispatchEvent(new ERespond("ShowDebuf", new Pack
            {
                Parameters = new object[]
                {
                    debufType, addValue
                }
            }));
        }

        /// <summary>
        /// Throws until Initialize has set CurrentState.
        /// </summary>
        private void Update()
        {
            CurrentState.Update();
        }

        /// <summary>
        /// Example: a default of 30 with group entries (A, 5f) and (B, 3f), where only A is bought
        /// in this room, gives 35. item[1] must be a boxed float, since unboxing any other numeric
        /// type to float throws InvalidCastException.
        /// </summary>
        private float PeaceTime(float defaultTime, int roomType, int bonusType)
        {
            float time = defaultTime;

            if(roomType != -1)
            {
                List<object[]> bonuses = GlobalParameters.Instance.Bonuses[roomType][bonusType];
                time += bonuses.Where(item => ProfileManager.Instance.CurrentProfile.RoomUpgrades[roomType]
                                                            [(UpgradableObjects) item[0]])
                               .Sum(item => (float) item[1]);
            }
            return time;
        }

        /// <summary>
        /// A HitChair event sends a new debris instance only in regular rooms.
        /// CustomerMarkOnDestroy arrives only while ListMark's subscription is active; it sends the
        /// customer back to ReadyToOrder unless the customer is leaving unpleased.
        /// </summary>
        protected override void OnEventHandler(object sender, ERespond e)
        {
            switch (e.Type)
            {
                case "AnimationTalk:HitTable":
                    DispatchEvent(e);
                    break;
                case "AnimationTalk:HitChair":
                    if(RegularRoom)
                    {
                        DispatchEvent(new ERespond("DestroyCurrentChair",
                               Instantiate(_fxCollection.Dic[RoomFxTypes.Derbis])));
                    }
                    
                    break;
                case "CustomerMarkOnDestroy":
                    if (CurrentState != StateLeavingUnpleased)
                    {
                        SetState(StateReadyToOrder);
                        DispatchEvent(new ERespond("StopShake"));
                    }
                    break;
            }
        }

        /// <summary>
        /// Removes the listeners that Initialize added, so a destroyed customer no longer receives
        /// stream events.
        /// </summary>
        void OnDestroy()
        {
            #region -->отписка от сообщний из вне
            GameStream.RemoveEventListener(GameStreamEvent.MusicianPlaying, OnStreamEvent);
            GameStream.RemoveEventListener(GameStreamEvent.MusicianStopPlaying, OnStreamEvent);
            GameStream.RemoveEventListener(GameStreamEvent.ThiefBossBorn, OnStreamEvent);
            #endregion

            CurrentState.OnDestoy();
        }

        /// <summary>
        /// Assumes every event is a StreamEvent. Each subscribed customer increments
        /// CustomersCountOnMusicStart, so three customers add 3 when music starts. ThiefBossBorn
        /// re-announces this customer as a new arrival.
        /// </summary>
        private void OnStreamEvent(BaseEvent e)
        {
            object data = ((StreamEvent)e).Data;

            switch ((GameStreamEvent)e.Type)
            {
                case GameStreamEvent.MusicianPlaying:
                    GlobalParameters.Instance.CustomersCountOnMusicStart++;
                    SetDebuf("MusicianPlay", 1);
                    break;
                case GameStreamEvent.MusicianStopPlaying:
                    SetDebuf("MusicianPlay", -1);
                    break;
                case GameStreamEvent.ThiefBossBorn:
                    GameStream.DispatchEvent(GameStreamEvent.Announcement_newCustomerEnter, this);
                    break;
                default: break;
            }
        }
    }
}
