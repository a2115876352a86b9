/*
 * Runs the rogue boss as a state machine over seven states, built in Initialize and driven through
 * Update. SetState is the switch point: it disables the old state, enables the new one, and
 * dispatches "onNewWish" for IWish states or "onNewState" for the rest. GetDishWithFood,
 * OnTableMess and ReleaseDish pass garcon actions on to the current state. ReleaseDish also pays
 * and either starts a new reading-menu cycle or dispatches "RogueLeave" once the order quota is
 * met. The class also spawns timed hit effects under its own container and rescales the bubble to
 * show readiness.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using eSavca.Observer;
using eSavca.Observer.Unity;
using Tavern.Collections;
using Tavern.Common.EventSystem;
using Tavern.Common.Unity.AnimationMixer;
using Tavern.Common.Unity.Utils;
using Tavern.Core.Bots.Peoples.Bosses.Rogue.RogueStates;
using Tavern.Core.Bots.Peoples.Customers.CustomerStates.Intefaces;
using Tavern.Core.Bots.Garcon;
using Tavern.Core.Profiler;
using Tavern.Core.Profiler.Data;
using Tavern.Core.Resources;
using Tavern.Core.Resources.XmlProtocols;
using UnityEngine;
using Tavern.Common.EventSystem.Streams;
using Tavern.Common.Links;

namespace Tavern.Core.Bots.Peoples.Bosses.Rogue
{
  public class RogueBehaviour : _AnimationCollector<RogueAnimationCollector>, IGarconIterable, IGRogueBossIterator, IBotBehaviour, IRogueBehaviour
  {
    #region properties

    public RogueStates.RogueReadingMenu StateReadingMenu { get; private set; }
    public RogueStates.RogueReadyToOrder StateReadyToOrder { get; private set; }
    public RogueStates.RogueWaitingForFood StateWaitingForFood { get; private set; }
    public RogueStates.RogueEating StateEating { get; private set; }
    public RogueStates.RogueWishingToCleanTheTable StateWishingToCleanTheTable { get; private set; }
    public RogueStates.RogueWishingMenu StateWishingMenu { get; private set; }
    public RogueStates.RogueAnger StateAnger { get; private set; }

    public GameObject HandMenuContainer, BubbleContainer;

    public IActions CurrentState { get; private set; }

    public IActions PreviousState { get; set; }

    protected override void OnEventHandler(object sender, ERespond e)
    {
    }

    public List<Type> SecondaryIterations
    {
      get { return _listOfSecondIterations; }
    }
    readonly List<Type> _listOfSecondIterations = new List<Type>{typeof(IGDishIterator)};
    
    [HideInInspector]
    public GameObject DishContainer;
    
    private IGDishIterator _iDish;
    public IGDishIterator IDish
    {
      get { return _iDish; }
    }

    public IGTableMessIterator tableMess
    {
      get;
      set;
    }

    #endregion

    int _orderCounter;
    int _totalOrders;
    private BossExtended _customerInfo;
    private FXCollection _fxCollection;
    GameObject _fxContainer;
    RoomFxTypes _typeFX;
    GameObject _soundAnger;

    /// <summary>
    /// Creates the FX container that SetFX and RemoveFX use, so it must run before them. Only the
    /// ready-to-order and waiting-for-food states get PeaceTime with bonus types 1 and 2; the other
    /// states use the base values. A totalOrders of zero or less means ReleaseDish never sends the
    /// boss away.
    /// </summary>
    public void Initialize(BossExtended customerInfo, int roomType, FXCollection fxCollection, int totalOrders)
    {
      _customerInfo = customerInfo;
      _fxCollection = fxCollection;

      _fxContainer = new GameObject("FXContainer");
      _fxContainer.transform.parent = this.transform;
      _fxContainer.transform.localPosition = new Vector3(0.7f,1.85f, 1.2f);
      _fxContainer.transform.eulerAngles = Vector3.zero;

      StateReadingMenu = new RogueStates.RogueReadingMenu(this, customerInfo.OrderTime);
      StateReadyToOrder = new RogueStates.RogueReadyToOrder(this, PeaceTime(customerInfo.PeaceTime, roomType, 1));
      StateWaitingForFood = new RogueStates.RogueWaitingForFood(this, PeaceTime(customerInfo.PeaceTime, roomType, 2));
      StateEating = new RogueStates.RogueEating(this, customerInfo.EatingTime);
      StateWishingToCleanTheTable = new RogueStates.RogueWishingToCleanTheTable(this, customerInfo.PeaceTime);
      StateWishingMenu = new RogueStates.RogueWishingMenu(this, customerInfo.PeaceTime);
      StateAnger = new RogueStates.RogueAnger(this);

      // As in the debauchee, CurrentState is set before SetState, so the reading-menu state gets
      // OnDisable and then OnEnable, and PreviousState starts as that state.
      CurrentState = StateReadingMenu;
      _totalOrders = totalOrders;
      Initialize();
      SetState(CurrentState as _ARogueStates);
    }

    public void SetIdle()
    {
      SetState(StateReadingMenu);
    }
    
    protected internal void SetState(_ARogueStates state)
    {
      PreviousState = CurrentState;
      CurrentState.OnDisable();
      CurrentState = state;
      CurrentState.OnEnable();

      if (CurrentState is IWish)
      {
        DispatchEvent(new ERespond("onNewWish"));
      }
      else
      {
        DispatchEvent(new ERespond("onNewState"));
      }
    }

    /// <summary>
    /// Schedules four hits at 0.99, 2.2, 4.3 and 5.5 seconds. Each hit spawns only while _fxFlag is
    /// set. The Invoke calls are not cancelled, so if SetFX runs again within 5.5 seconds, hits
    /// still pending from the earlier call fire too.
    /// </summary>
    protected internal void SetFX(RoomFxTypes type)
    {
      _fxFlag = true;
      _typeFX = type;
      Invoke("SingleFxHit", 0.99f);
      Invoke("SingleFxHit", 2.2f);
      Invoke("SingleFxHit", 4.3f);
      Invoke("SingleFxHit", 5.50f);
    }

    void SingleFxHit()
    {
      if (_fxFlag)
      {
        GameObject fx = Instantiate(_fxCollection.Dic[_typeFX]) as GameObject;
        fx.transform.parent = _fxContainer.transform;
        fx.transform.localPosition = fx.transform.localEulerAngles = Vector3.zero;
        Links.Instance.Main.PlaySound(RoomSoundsCollection.Boss1Hit);
      }
    }

    protected internal void RemoveFX()
    {
      // Clearing the flag makes hits already scheduled by SetFX spawn nothing.
      _fxFlag = false;
      _fxContainer.transform.ClearContainer();
    }

    void Update()
    {
      CurrentState.Update();
    }

    /// <summary>
    /// Adds bonus seconds from Bonuses[roomType][bonusType]. Each entry holds an upgrade id in
    /// item[0] and seconds in item[1], and counts only if the profile owns that room upgrade.
    /// Example: a default of 10 with entries [3, 2] and [5, 4], where only upgrade 3 is owned,
    /// gives 12.
    /// </summary>
    float PeaceTime(float defaultTime, int roomType, int bonusType)
    {
      var result = defaultTime;
      var list = GlobalParameters.Instance.Bonuses[roomType][bonusType];

      result += list.Where(item => ProfileManager.Instance.CurrentProfile.RoomUpgrades[roomType][(UpgradableObjects)(int)item[0]]).Sum(item => (float)item[1]);
      return result;
    }

    /// <summary>
    /// DishContainer must be assigned first. The cast requires the dish's EMonoObject component to
    /// implement IGDishIterator. StartEat goes to the current state, so in anger it reaches the
    /// previous state.
    /// </summary>
    public void GetDishWithFood(GameObject dish)
    {
      _iDish = (IGDishIterator)dish.GetComponent<EMonoObject>();

      dish.transform.parent = DishContainer.transform;
      dish.transform.localPosition = dish.transform.localEulerAngles = Vector3.zero;
      _iDish.UnsubscribeFromCustomerMark();

      var dishMarkers = dish.GetComponentsInChildren<BundleMarker3D>();

      // The break means only the first dish cover is destroyed and the highlight is refreshed
      // once. With no cover, the highlight is not refreshed.
      foreach (
        var marker in dishMarkers.Where(item => item.MarkerType == BundleMarker3D.MarkerTypes.DishCover))
      {
        Destroy(marker.gameObject);
        _iDish.UpdateHighlightMaterial();
        break;
      }

      StopFlash();
      (CurrentState as _ARogueStates).StartEat();
    }

    public void CurrentFoodDone()
    {
      if (_iDish != null)
      {
        _iDish.ShowLeftOvers(true);
      }
    }

    /// <summary>
    /// true asks the current state to request cleaning. false adds 15 seconds to the eating state's
    /// mess countdown, whatever the current state is, and then reports the clear table.
    /// </summary>
    public void OnTableMess(bool val)
    {
      if (val)
      {
        (CurrentState as _ARogueStates).RequestCleanTable();
      }
      else
      {
        StateEating.AddMessTime(15);
        (CurrentState as _ARogueStates).OnTableClear();
      }
    }

    /// <summary>
    /// Example: with totalOrders 3, the third release dispatches "RogueLeave" and resets the
    /// counter; the first two reset the bubble and start reading the menu again. Every release pays
    /// first.
    /// </summary>
    public void ReleaseDish()
    {
      _iDish = null;
      Pay();
      _orderCounter++;
      if (_totalOrders > 0 && _orderCounter >= _totalOrders)
      {
        _orderCounter = 0;
        DispatchEvent(new ERespond("RogueLeave", this));
      }
      else
      {
        ShakeBubble(false);
        SetState(StateReadingMenu);
      }
      
    }

    public void StartFlash()
    {
      ShakeBubble(true);
    }

    public void StopFlash()
    {
      ShakeBubble(false);
    }

    public void RefreshMaterials()
    {

    }

    public Transform LifeViewerTransform { get; set; }
    bool _fxFlag;
    void OnDestroy()
    {
      TavernGame.Main.CPieceManager.ResetBossFlags();
      // Lets the current state clean up; the anger state destroys its sound here.
      CurrentState.OnDestoy();
    }

    /// <summary>
    /// The amount goes straight into the current profile's gold and is also sent in "PayGold" for
    /// listeners.
    /// </summary>
    public void Pay()
    {
      int gold = _customerInfo.RogueBossPaying;
      ProfileManager.Instance.CurrentProfile.Gold += gold;
      DispatchEvent(new ERespond("PayGold", gold));
    }

    #region ShakeBubble

    bool _flag;
    float _ampl = 0.075f, _shakeTime = 0.075f;
    Vector3 scale = new Vector3(0.85f,0.85f,0.85f);
    /// <summary>
    /// Scales the first child of BubbleContainer to 0.85 when on and 0.75 when off. Asking for the
    /// current value returns early, and _flag starts false, so a StopFlash before any StartFlash
    /// changes nothing.
    /// </summary>
    void ShakeBubble(bool value)
    {
      if (value == _flag)
      {
        return;
      }
      _flag = value;
      BubbleContainer.transform.GetChild(0).transform.localScale = value ? scale : 
        new Vector3(0.75f,0.75f,0.75f);
    }

    /// <summary>
    /// ShakeRight and ShakeLeft each move the bubble from ±_ampl on local x over _shakeTime and
    /// call the other when done, so they alternate. ShakeRight checks _flag, so clearing it ends
    /// the loop at the next right step.
    /// </summary>
    void ShakeRight()
    {
      if (_flag)
      {
        iTween.MoveFrom(BubbleContainer.transform.GetChild(0).gameObject, iTween.Hash(
        "position", new Vector3(_ampl, 0, 0),
        "time", _shakeTime,
        "islocal", true,
        "easetype", iTween.EaseType.linear,
        "oncomplete", (Action<object>)(xxx =>
        {
          ShakeLeft();
        })
      ));
      }
    }

    void ShakeLeft()
    {
      iTween.MoveFrom(BubbleContainer.transform.GetChild(0).gameObject, iTween.Hash(
        "position", new Vector3(-_ampl, 0, 0),
        "time", _shakeTime,
        "islocal", true,
        "easetype", iTween.EaseType.linear,
        "oncomplete", (Action<object>)(xxx =>
        {
          ShakeRight();
        })
      ));
    }
    #endregion
  }
}
