/*
 * Loads achievement definitions from an XML file through TaskManager, then builds one tracker
 * object for each achievement the current profile has not yet completed. It shows a sliding banner
 * when a tracker reports completion. TaskRespondHandle stores the parsed AchProtocol before it
 * subscribes to ProfileManager, so OnNewPlayer and GetWinValue run only once win values are
 * available. Trackers raise "AchObject:showAch", and OnEventHandler removes and destroys the
 * sender and passes the type to ShowAch. ShowAch queues display actions in _achToShow so banners
 * appear one at a time, and each slide-out chains to ViewNextAch.
 */
using System;
using System.Collections.Generic;
using eSavca.Observer;
using Tavern.Collections;
using Tavern.Common.EventSystem;
using Tavern.Common.EventSystem.Streams;
using Tavern.Core;
using Tavern.Core.Localizator;
using Tavern.Core.Profiler;
using Tavern.Core.Profiler.Data;
using Tavern.Core.Resources;
using Tavern.Core.Resources.Tasks;
using Tavern.Core.Resources.XmlProtocols;
using TavernGame.SystemManagers.Ach.AchSpecies;
using UnityEngine;
using Object = System.Object;
using Utils = Tavern.Common.Unity.Utils.Utils;

namespace TavernGame.SystemManagers.Ach
{
  /// <summary>
  /// The component sits on the banner object itself: its transform moves between _posHide and
  /// _posShow, and each shown prefab is parented under _achContainer.
  /// </summary>
  class AchManager : MonoBehaviour
  {
    /// <summary>
    /// Parsed achievement definitions, null until the XML task succeeds; GetWinValue(int) iterates
    /// it, so win lookups require TaskRespondHandle to have stored it first.
    /// </summary>
    private AchProtocol _achProtocol;
    #region editor variables

    [SerializeField] private Transform _achContainer;
    [SerializeField] private TextMesh _description;
    [SerializeField] private TextMesh _achTitle;
    /// <summary>
    /// Prefabs indexed by achievement number minus one (Ach1 uses element 0, Ach15 uses element
    /// 14), so ShowAch needs at least 15 entries in that order.
    /// </summary>
    [SerializeField] private List<GameObject> _achList;

    #endregion
    #region internal variables

    /// <summary>
    /// Live trackers for the current profile; OnNewPlayer rebuilds the list and it shrinks as each
    /// tracker reports completion.
    /// </summary>
    private readonly List<AbstractAch> _listAchObject = new List<AbstractAch>();
    /// <summary>
    /// Pending banner displays: element 0 is the one currently on screen, and it is removed only
    /// when its slide-out finishes.
    /// </summary>
    private readonly List<Action> _achToShow = new List<Action>();
    /// <summary>
    /// Off-screen and on-screen banner positions, recomputed from the aspect ratio on every resize.
    /// </summary>
    private Vector3 _posHide = Vector3.zero;
    private Vector3 _posShow = Vector3.zero;

    #endregion

    /// <summary>
    /// Computes positions and parks the banner off-screen before anything can be shown, then starts
    /// the XML load whose callback continues initialisation.
    /// </summary>
    private void Start()
    {
      SetPosValuesByScreen();
      GameStream.AddEventListener(GameStreamEvent.OnScreenResize, OnStreamEvent);
      transform.position = _posHide;

      var descrRenderer = _description.GetComponent<Renderer>();

      const string layerName = "GuiElements";

      // Both text meshes go into the GuiElements sorting layer at order 2 so they sort with the
      // other GUI elements.
      _achTitle.GetComponent<Renderer>().sortingLayerName = layerName;
      descrRenderer.sortingLayerName = layerName;
      _description.GetComponent<Renderer>().sortingOrder = _achTitle.GetComponent<Renderer>().sortingOrder = 2;

      // Task payload: the XML path, an empty protocol to be filled, and a ticket whose Data
      // TaskRespondHandle later reads as the AchProtocol. Internal builds use the relative path;
      // other builds prefix Settings.AppDataPath.
      object[] data =
      {
        (Settings.isInternal ? string.Empty : Settings.AppDataPath) + "GameResources/XMLs/Ach.xml", new AchProtocol(),
        new TaskTicket("achXml")
      };
      TaskManager.Instance.CreateTask(new TaskDescription(TaskType.Xml, data), TaskRespondHandle);
    }

    /// <summary>
    /// Undoes the two subscriptions made in Start and TaskRespondHandle.
    /// </summary>
    private void OnDestroy()
    {
      GameStream.RemoveEventListener(GameStreamEvent.OnScreenResize, OnStreamEvent);
      ProfileManager.Instance.RemoveEventListener(OnEventHandler);
    }

    private void OnStreamEvent(BaseEvent e)
    {
      var evType = (GameStreamEvent) e.Type;

      switch (evType)
      {
          case GameStreamEvent.OnScreenResize:
            SetPosValuesByScreen();
            break;
      }
    }

    /// <summary>
    /// Positions follow the aspect ratio with x = width / height * 8. At 1920x1080, x is about
    /// 14.22, so the banner shows at 14.22 and hides 10 units further right at 24.22. The banner is
    /// also snapped to the hidden position.
    /// </summary>
    private void SetPosValuesByScreen()
    {
      float x = Screen.width * 1f / Screen.height * 8f;
      _posHide = new Vector3(x + 10, 4.3f, 0);
      _posShow = new Vector3(x, 4.3f, 0);
      transform.localPosition = _posHide;
    }

    /// <summary>
    /// On failure it logs and returns, which leaves _achProtocol null and adds no profile
    /// subscription, so no achievements are tracked.
    /// </summary>
    private void TaskRespondHandle(object sender, ERespond data)
    {
      var task = (ATask)data.Data;

      if (task.Status != TaskStatus.Success)
      {
        Debug.LogException(new Exception("task failed"));
        return;
      }

      var tTask = (TaskTicket) task.DataHolding;
      TaskType type = task.Type;

      // Only Xml tasks are handled; other task types fall through and are ignored.
      switch ((int)type)
      {
          case (int)TaskType.Xml:
            _achProtocol = (AchProtocol)tTask.Data;

            // A profile loaded before this point would otherwise get no trackers until the next
            // ProfileLoaded event, so the trackers are built now.
            if(ProfileManager.Instance.CurrentProfile != null)
              OnNewPlayer();

            ProfileManager.Instance.AddEventListener(OnEventHandler);

            break;
      }
    }

    /// <summary>
    /// Shared handler for ProfileManager events and for every tracker's events.
    /// </summary>
    private void OnEventHandler(object sender, ERespond e)
    {
      switch (e.Type)
      {
          case "ProfileLoaded":
            OnNewPlayer();
            break;

          // The sender is the tracker that fired. Removing and destroying it means each
          // achievement is announced at most once until OnNewPlayer rebuilds the trackers.
          case "AchObject:showAch":
            // e.Data carries the achievement type as boxed by the tracker; it is unboxed as int
            // and cast back to AchTypes.
            ShowAch((AchTypes) (int)e.Data);

            var achObj = (AbstractAch) sender;
            _listAchObject.Remove(achObj);
            achObj.Destroy();
            break;
      }
    }

    /// <summary>
    /// Discards the previous profile's trackers, then tries to create one per achievement. Counters
    /// (Ach1, 2, 4, 5, 6, 8, 10, 11, 12) use IntAch with the XML win value. Flags (Ach3, 7, 9, 13,
    /// 14, 15) are wrapped in a one-element list for BoolAch. A null result means the achievement
    /// is already completed, so nothing is stored or subscribed.
    /// </summary>
    private void OnNewPlayer()
    {
      foreach (AbstractAch ach in _listAchObject)
        ach.Destroy();
      _listAchObject.Clear();

      AbstractAch ach1 = AddAchObject(ProfileManager.Instance.CurrentProfile.Ach1_Bosses, GetWinValue(AchTypes.Ach1), AchTypes.Ach1);
      if (ach1 != null)
      {
        ach1.AddEventListener(OnEventHandler);
        _listAchObject.Add(ach1);
      }

      AbstractAch ach2 = AddAchObject(ProfileManager.Instance.CurrentProfile.Ach2_WardrobeTicket, GetWinValue(AchTypes.Ach2), AchTypes.Ach2);
      if (ach2 != null)
      {
        ach2.AddEventListener(OnEventHandler);
        _listAchObject.Add(ach2);
      }

      // With a one-element list, a false flag gives BoolAch a counter of 1 and a true flag yields
      // null.
      AbstractAch ach3 = AddAchObject(new List<bool>{ProfileManager.Instance.CurrentProfile.Ach3_Done}, AchTypes.Ach3);
      if (ach3 != null)
      {
        ach3.AddEventListener(OnEventHandler);
        _listAchObject.Add(ach3);
      }

      AbstractAch ach4 = AddAchObject(ProfileManager.Instance.CurrentProfile.Ach4_CollectedItems, GetWinValue(AchTypes.Ach4), AchTypes.Ach4);
      if (ach4 != null)
      {
        ach4.AddEventListener(OnEventHandler);
        _listAchObject.Add(ach4);
      }

      AbstractAch ach5 = AddAchObject(ProfileManager.Instance.CurrentProfile.Ach5_MoneySpent, GetWinValue(AchTypes.Ach5), AchTypes.Ach5);
      if (ach5 != null)
      {
        ach5.AddEventListener(OnEventHandler);
        _listAchObject.Add(ach5);
      }

      AbstractAch ach6 = AddAchObject(ProfileManager.Instance.CurrentProfile.Ach6_Stars, GetWinValue(AchTypes.Ach6), AchTypes.Ach6);
      if (ach6 != null)
      {
        ach6.AddEventListener(OnEventHandler);
        _listAchObject.Add(ach6);
      }

      AbstractAch ach7 = AddAchObject(new List<bool> { ProfileManager.Instance.CurrentProfile.Ach7_Tutorial }, AchTypes.Ach7);
      if (ach7 != null)
      {
        ach7.AddEventListener(OnEventHandler);
        _listAchObject.Add(ach7);
      }

      AbstractAch ach8 = AddAchObject(ProfileManager.Instance.CurrentProfile.Ach8_ServClients, GetWinValue(AchTypes.Ach8), AchTypes.Ach8);
      if (ach8 != null)
      {
        ach8.AddEventListener(OnEventHandler);
        _listAchObject.Add(ach8);
      }

      AbstractAch ach9 = AddAchObject(new List<bool> { ProfileManager.Instance.CurrentProfile.Ach9_KlondikeGold }, AchTypes.Ach9);
      if (ach9 != null)
      {
        ach9.AddEventListener(OnEventHandler);
        _listAchObject.Add(ach9);
      }

      AbstractAch ach10 = AddAchObject(ProfileManager.Instance.CurrentProfile.Ach10_Dragons, GetWinValue(AchTypes.Ach10), AchTypes.Ach10);
      if (ach10 != null)
      {
        ach10.AddEventListener(OnEventHandler);
        _listAchObject.Add(ach10);
      }

      AbstractAch ach11 = AddAchObject(ProfileManager.Instance.CurrentProfile.Ach11_LevelsNoClientLose, GetWinValue(AchTypes.Ach11), AchTypes.Ach11);
      if (ach11 != null)
      {
        ach11.AddEventListener(OnEventHandler);
        _listAchObject.Add(ach11);
      }

      AbstractAch ach12 = AddAchObject(ProfileManager.Instance.CurrentProfile.Ach12_BuyUprades, GetWinValue(AchTypes.Ach12), AchTypes.Ach12);
      if (ach12 != null)
      {
        ach12.AddEventListener(OnEventHandler);
        _listAchObject.Add(ach12);
      }

      AbstractAch ach13 = AddAchObject(new List<bool> { ProfileManager.Instance.CurrentProfile.Ach13_Tavern }, AchTypes.Ach13);
      if (ach13 != null)
      {
        ach13.AddEventListener(OnEventHandler);
        _listAchObject.Add(ach13);
      }

      AbstractAch ach14 = AddAchObject(new List<bool> { ProfileManager.Instance.CurrentProfile.Ach14_PlayMusic }, AchTypes.Ach14);
      if (ach14 != null)
      {
        ach14.AddEventListener(OnEventHandler);
        _listAchObject.Add(ach14);
      }

      AbstractAch ach15 = AddAchObject(new List<bool> { ProfileManager.Instance.CurrentProfile.Ach15_Carnival }, AchTypes.Ach15);
      if (ach15 != null)
      {
        ach15.AddEventListener(OnEventHandler);
        _listAchObject.Add(ach15);
      }
    }

    /// <summary>
    /// Returns the tracker only when BoolAch reports it active, that is when at least one flag is
    /// still false; otherwise the instance is dropped without having subscribed.
    /// </summary>
    private AbstractAch AddAchObject(List<bool> boolVars, AchTypes achType)
    {
      bool active;
      var @ach = new BoolAch(boolVars, achType, out active);
      return active ? @ach : null;
    }

    /// <summary>
    /// IntAch is active only while intVar &lt; winValue: 3 of 5 gives a tracker and 5 of 5 gives
    /// null. A missing XML entry gives winValue 0, so any non-negative count yields null.
    /// </summary>
    private AbstractAch AddAchObject(int intVar, int winValue, AchTypes achType)
    {
      bool active;
      var @ach = new IntAch(intVar, winValue, achType, out active);
      return active ? @ach : null;
    }

    /// <summary>
    /// Wraps one banner display in an action and appends it to the queue. The action runs at once
    /// only if the queue was empty; otherwise ViewNextAch starts it after the current banner
    /// leaves.
    /// </summary>
    private void ShowAch(AchTypes type)
    {
      Action addAction = () =>
      {
        _description.text = LocalizatorManager.Instance.GetString(41);
        _description.GetComponent<Assets.Scripts.Common.Unity.Utils.TextBounds>().ResetAndRecalculate();
        GameObject achFabric = null;

        // Each AchN sets title string 41 + N and instantiates _achList[N - 1]; a type outside
        // Ach1..Ach15 leaves achFabric null.
        switch (type)
        {
            case AchTypes.Ach1:
              _achTitle.text = LocalizatorManager.Instance.GetString(42);
              achFabric = Instantiate(_achList[0]);
              break;
            case AchTypes.Ach2:
              _achTitle.text = LocalizatorManager.Instance.GetString(43);
              achFabric = Instantiate(_achList[1]);
              break;
            case AchTypes.Ach3:
              _achTitle.text = LocalizatorManager.Instance.GetString(44);
              achFabric = Instantiate(_achList[2]);
              break;
            case AchTypes.Ach4:
              _achTitle.text = LocalizatorManager.Instance.GetString(45);
              achFabric = Instantiate(_achList[3]);
              break;
            case AchTypes.Ach5:
              _achTitle.text = LocalizatorManager.Instance.GetString(46);
              achFabric = Instantiate(_achList[4]);
              break;
            case AchTypes.Ach6:
              _achTitle.text = LocalizatorManager.Instance.GetString(47);
              achFabric = Instantiate(_achList[5]);
              break;
            case AchTypes.Ach7:
              _achTitle.text = LocalizatorManager.Instance.GetString(48);
              achFabric = Instantiate(_achList[6]);
              break;
            case AchTypes.Ach8:
              _achTitle.text = LocalizatorManager.Instance.GetString(49);
              achFabric = Instantiate(_achList[7]);
              break;
            case AchTypes.Ach9:
              _achTitle.text = LocalizatorManager.Instance.GetString(50);
              achFabric = Instantiate(_achList[8]);
              break;
            case AchTypes.Ach10:
              _achTitle.text = LocalizatorManager.Instance.GetString(51);
              achFabric = Instantiate(_achList[9]);
              break;
            case AchTypes.Ach11:
              _achTitle.text = LocalizatorManager.Instance.GetString(52);
              achFabric = Instantiate(_achList[10]);
              break;
            case AchTypes.Ach12:
              _achTitle.text = LocalizatorManager.Instance.GetString(53);
              achFabric = Instantiate(_achList[11]);
              break;
            case AchTypes.Ach13:
              _achTitle.text = LocalizatorManager.Instance.GetString(54);
              achFabric = Instantiate(_achList[12]);
              break;
            case AchTypes.Ach14:
              _achTitle.text = LocalizatorManager.Instance.GetString(55);
              achFabric = Instantiate(_achList[13]);
              break;
            case AchTypes.Ach15:
              _achTitle.text = LocalizatorManager.Instance.GetString(56);
              achFabric = Instantiate(_achList[14]);
              break;
        }
        _achTitle.GetComponent<Assets.Scripts.Common.Unity.Utils.TextBounds>().ResetAndRecalculate();

        // ReSharper disable once PossibleNullReferenceException
        achFabric.transform.parent = _achContainer;
        // Resets the copy to the container's origin, unrotated and at unit scale, so every prefab
        // sits in the same slot.
        achFabric.transform.localPosition = achFabric.transform.localEulerAngles = Vector3.zero;
        achFabric.transform.localScale = Vector3.one;

        Main.SoundManager.PlaySound(SystemSoundsCollection.GetAchItem);
        // Slides in over 0.5 s; once Utils.SecondsMethod(5, ...) invokes its callback, the banner
        // slides out over 0.25 s.
        iTween.MoveTo(gameObject, iTween.Hash("position", _posShow, "time", 0.5f, "easetype", iTween.EaseType.easeOutSine));
        StartCoroutine(Utils.SecondsMethod(5, () =>
        {
          // The oncomplete callback advances the queue: it clears the shown prefab and calls
          // ViewNextAch, so the next banner never starts before this one has left.
          iTween.MoveTo(gameObject, iTween.Hash("position", _posHide, "time", 0.25f, "easetype", iTween.EaseType.easeInSine,
                                                "oncomplete",
                                                new Action<System.Object>((object xx) =>
                                                {
                                                  Utils.ClearContainer(_achContainer);
                                                  ViewNextAch();
                                                })));
        }));
      };

      _achToShow.Add(addAction);

      // A count of 1 means nothing was showing; with more entries, this action waits its turn.
      if (_achToShow.Count == 1)
      {
        _achToShow[0]();
      }
    }

    /// <summary>
    /// Drops the finished head entry and starts the next one if any remain, so the queue drains one
    /// banner at a time.
    /// </summary>
    private void ViewNextAch()
    {
      _achToShow.RemoveAt(0);

      if (_achToShow.Count > 0)
      {
        _achToShow[0]();
      }
    }

    /// <summary>
    /// Maps Ach1..Ach15 to XML type numbers 1..15; any other value returns 0.
    /// </summary>
    public int GetWinValue(AchTypes achType)
    {
      switch (achType)
      {
        case AchTypes.Ach1:
          return GetWinValue(1);
        case AchTypes.Ach2:
          return GetWinValue(2);
        case AchTypes.Ach3:
          return GetWinValue(3);
        case AchTypes.Ach4:
          return GetWinValue(4);
        case AchTypes.Ach5:
          return GetWinValue(5);
        case AchTypes.Ach6:
          return GetWinValue(6);
        case AchTypes.Ach7:
          return GetWinValue(7);
        case AchTypes.Ach8:
          return GetWinValue(8);
        case AchTypes.Ach9:
          return GetWinValue(9);
        case AchTypes.Ach10:
          return GetWinValue(10);
        case AchTypes.Ach11:
          return GetWinValue(11);
        case AchTypes.Ach12:
          return GetWinValue(12);
        case AchTypes.Ach13:
          return GetWinValue(13);
        case AchTypes.Ach14:
          return GetWinValue(14);
        case AchTypes.Ach15:
          return GetWinValue(15);
        default:
          return 0;
      }
    }

    /// <summary>
    /// Linear search for the first XML element with this type; returns its WinValue, or 0 when none
    /// matches.
    /// </summary>
    private int GetWinValue(int achIntType)
    {
      foreach (AchXmlElement el in _achProtocol.Achs)
      {
        if(el.Type == achIntType)
          return el.WinValue;
      }
      return 0;
    }
  }
}
