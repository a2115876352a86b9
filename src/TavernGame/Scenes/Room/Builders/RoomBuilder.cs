/*
 * Builds the tavern room scene from a level XML file and a series of asset bundles, one at a time.
 * Awake starts BuildRoom, which requests the level XML and then each bundle in turn. For each
 * bundle it stores the expected ticket ID in _ticketID and yields every frame until
 * OnBundleLoaded, reached through TaskRespondHandle, clears that ID. OnBundleLoaded places the
 * loaded prefab or keeps it for later use, based on its ticket ID. AddTablesAndChairs then places
 * tables and chairs, loads the boss and its FX, dispatches the level and customer-builder events,
 * and shows first-time tips. The load order matters: Bg comes before the 2D pieces, Bar before the
 * bar items, and TableMess and MessKiller before any table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using eSavca.Observer;
using Tavern.Core;
using Tavern.Core.Bots.Peoples.Bosses.Debauchee;
using Tavern.Core.Bots.Peoples.Bosses.Rogue;
using Tavern.Core.Bots.Peoples.Bosses.Thief;
using Tavern.Core.Bots.Peoples.Cook;
using Tavern.Core.Bots.Peoples.Musician;
using Tavern.Core.Profiler;
using Tavern.Core.Profiler.Data;
using Tavern.Core.Resources;
using Tavern.Core.Resources.Tasks;
using Tavern.Core.Resources.XmlProtocols;
using TavernGame.Scenes.Room.AdditionalElements;
using Tavern.Common.EventSystem.Streams;
using Tavern.Common.Notifications;
using Tavern.Common.Unity.Utils;
using Tavern.Collections;
using Tavern.Core.Bots.Garcon;
using TavernGame.Scenes.Room.RoomContainers.Bench;
using TavernGame.Scenes.Room.Customers.GuiElements;
using UnityEngine;
using Object = UnityEngine.Object;

namespace TavernGame.Scenes.Room.Builders
{
  /// <summary>
  /// Unity component, through _ABuilder, that wires its serialized cook, garcon and musician
  /// references into the bar, tables and bosses it creates while building the room.
  /// </summary>
  internal class RoomBuilder : _ABuilder
  {
    #region Variables

    /// <summary>
    /// Parent for the instantiated background; the BundleMarker2D children of that background later
    /// anchor the window, entrance and wall decor.
    /// </summary>
    [SerializeField]
    private Transform _bgContainer;

    /// <summary>
    /// Повар в таверне
    /// </summary>
    [SerializeField]
    private CookBehaviour _cookCharacter;

    /// <summary>
    /// Гарсон в таверне
    /// </summary>
    [SerializeField]
    private GarconBehaviour _garconCharacter;

    /// <summary>
    /// Музыкант в таверне
    /// </summary>
    [SerializeField]
    private MusicBehaviour _musician;

    /// <summary>
    /// Instantiated only when the level number is 49, in place of the musician.
    /// </summary>
    [SerializeField]
    private GameObject _princePrefab;

    /// <summary>
    /// Макет комнаты
    /// </summary>
    private RoomProtocol _room;

    /// <summary>
    /// Все использованные маркеры
    /// </summary>
    private BundleMarker2D[] _markers2D;

    /// <summary>
    /// Текущий тип комнаты
    /// </summary>
    private TavernaProtocol _currentRoom;

    /// <summary>
    /// Бар в Таверне
    /// </summary>
    private Bar _bar;

    /// <summary>
    /// Keys 0, 1 and 2 are pre-seeded with null so the indexer works before loading; a null value
    /// means that table type's prefab has not arrived yet. A table type outside 0..2 makes the
    /// indexer throw KeyNotFoundException.
    /// </summary>
    private Dictionary<int, GameObject> _tableBundles = new Dictionary<int, GameObject>
    {
      {0, null},
      {1, null},
      {2, null}
    };

    /// <summary>
    /// Chair prefab, loaded once for the first table and reused for every chair in the room.
    /// </summary>
    private GameObject _chairBundle;
    /// <summary>
    /// Table mess prefab, loaded in BuildRoom before any table is created and handed to every Table
    /// component.
    /// </summary>
    private GameObject _tableMessBundle;

    /// <summary>
    /// Объект наводящий порядок в таверне
    /// </summary>
    private MessKiller _messKillerObject;

    /// <summary>
    /// набор FX (спецэффектов)
    /// </summary>
    private FXCollection _fxCollection;

    #endregion

    #region methods

    /// <summary>
    /// The carnival flag is cleared before building so this scene runs as an ordinary tavern level;
    /// the whole build then runs as a coroutine across frames.
    /// </summary>
    private void Awake()
    {
      ProfileManager.Instance.CurrentProfile.isCarnivalLevel = false;
      StartCoroutine(BuildRoom());
    }

    /// <summary>
    /// Ticket ID of the bundle currently being awaited; string.Empty means nothing is pending.
    /// BuildRoom and AddTablesAndChairs set it, and OnBundleLoaded clears it only when the loaded
    /// ID matches.
    /// </summary>
    private string _ticketID = string.Empty;

    /// <summary>
    /// Loads the room piece by piece, strictly one bundle at a time, because every step waits for
    /// _ticketID to become empty before requesting the next bundle.
    /// </summary>
    private IEnumerator BuildRoom()
    {
      // Internal builds use Parameters[0] as given; otherwise the path is prefixed with the app
      // data path.
      string levelXmlPath = (Settings.isInternal ? string.Empty : Settings.AppDataPath) +
                            GlobalParameters.Instance.Parameters[0];
      object[] parameters = {
                          levelXmlPath, new RoomProtocol(),
                          new TaskTicket("levelXml")
                        };
      // The XML ticket never sets _ticketID. TaskRespondHandle stores the parsed RoomProtocol in
      // _room and also fills GlobalParameters.CollectionByLevel.
      TaskManager.Instance.CreateTask(
        new TaskDescription(TaskType.Xml, parameters),
        TaskRespondHandle);



      // No yield separates CreateTask from this check, so the build continues only if
      // TaskRespondHandle has already set _room while CreateTask ran; otherwise the coroutine ends
      // here without building anything.
      if (_room != null)
      {
        // Parameters[2] is the room type index. The same index selects RoomUpgrades entries,
        // initializes the cook and bosses, and is passed to the customers builder.
        _currentRoom = GlobalParameters.Instance.RoomTypeContent[(int)GlobalParameters.Instance.Parameters[2]];

        // The assignment inside the TaskTicket constructor records the expected ID in _ticketID
        // before the task starts, so the loop below can wait for exactly this bundle.
        parameters = new object[]
                       { Settings.AppDataPath + _currentRoom.BgBundleLink, new TaskTicket(_ticketID = "Bg") };

        TaskManager.Instance.CreateTask(
          new TaskDescription( TaskType.Bundle, parameters ),
          TaskRespondHandle );

        // Polls once per frame until OnBundleLoaded clears the ticket. If a different ID arrives,
        // or the task fails, the ticket stays set and this loop keeps yielding.
        while (_ticketID != string.Empty)
          yield return new WaitForEndOfFrame();

        // The window, entrance and wall decor links come from Get2DBundleLink, which picks the
        // upgraded or default art. These loads must follow Bg, since placing them needs the
        // markers found in the background.
        parameters = new object[]
                       { Settings.AppDataPath + Get2DBundleLink(UpgradableObjects.Window), new TaskTicket(_ticketID = "Window") };

        TaskManager.Instance.CreateTask(
          new TaskDescription( TaskType.Bundle, parameters ),
          TaskRespondHandle );

        while (_ticketID != string.Empty)
          yield return new WaitForEndOfFrame();

        parameters = new object[]
                       { Settings.AppDataPath + Get2DBundleLink(UpgradableObjects.Entrance), new TaskTicket(_ticketID = "Entrance") };
        TaskManager.Instance.CreateTask(
          new TaskDescription(TaskType.Bundle, parameters),
          TaskRespondHandle);

        while (_ticketID != string.Empty)
          yield return new WaitForEndOfFrame();

        parameters = new object[]
                       { Settings.AppDataPath + Get2DBundleLink(UpgradableObjects.WallDecor), new TaskTicket(_ticketID = "WallDecor") };
        TaskManager.Instance.CreateTask(
          new TaskDescription(TaskType.Bundle, parameters),
          TaskRespondHandle);

        while (_ticketID != string.Empty)
          yield return new WaitForEndOfFrame();

        // The waiting bench is loaded only when the room defines bench places and the level number
        // is not 49. Its tip flag is raised only if the profile has not already recorded it.
        if (_room.BenchForWaiting.Count > 0 && (int)GlobalParameters.Instance.Parameters[1] != 49)
        {
          parameters = new object[]
                       { Settings.AppDataPath + _currentRoom.Bench.BundleLink, new TaskTicket(_ticketID = "Bench") };
          TaskManager.Instance.CreateTask(
            new TaskDescription(TaskType.Bundle, parameters),
            TaskRespondHandle);

          while (_ticketID != string.Empty)
            yield return new WaitForEndOfFrame();

          if (!ProfileManager.Instance.CurrentProfile.InfoBench)
            _showInfoBench = true;
        }

        // Bar must load before every bar item below, because OnBundleLoaded attaches those items
        // to _bar.
        parameters = new object[]
                       { Settings.AppDataPath + Get3DBundleLink(UpgradableObjects.Bar), new TaskTicket(_ticketID = "Bar") };
        TaskManager.Instance.CreateTask(
          new TaskDescription(TaskType.Bundle, parameters),
          TaskRespondHandle);

        while (_ticketID != string.Empty)
          yield return new WaitForEndOfFrame();

        // The twister bundle's handler also initializes the cook, so the cook is set up only after
        // the bar exists.
        parameters = new object[]
                       { Settings.AppDataPath + _currentRoom.BarTwister.BundleLink, new TaskTicket(_ticketID = "BarTwister") };
        TaskManager.Instance.CreateTask(
          new TaskDescription(TaskType.Bundle, parameters),
          TaskRespondHandle);

        while (_ticketID != string.Empty)
          yield return new WaitForEndOfFrame();

        // Candies and snacks are optional and are requested only when the level XML lists them;
        // drinks, dishes and food are always loaded.
        if (_room.Candies.Count > 0)
        {
          parameters = new object[]
                         { Settings.AppDataPath + _currentRoom.BarSweetmeats.BundleLink, new TaskTicket(_ticketID = "BasketWithCandies") };
          TaskManager.Instance.CreateTask(
            new TaskDescription(TaskType.Bundle, parameters),
            TaskRespondHandle);

          while (_ticketID != string.Empty)
            yield return new WaitForEndOfFrame();
        }

        if (_room.Snacks.Count > 0)
        {
          parameters = new object[]
                         { Settings.AppDataPath + _currentRoom.BarSnaks.BundleLink, new TaskTicket(_ticketID = "Snacks") };
          TaskManager.Instance.CreateTask(
            new TaskDescription(TaskType.Bundle, parameters),
            TaskRespondHandle);

          while (_ticketID != string.Empty)
            yield return new WaitForEndOfFrame();
        }

        parameters = new object[]
                       { Settings.AppDataPath + _currentRoom.BarDrinks.BundleLink, new TaskTicket(_ticketID = "Drinks") };
        TaskManager.Instance.CreateTask(
          new TaskDescription(TaskType.Bundle, parameters),
          TaskRespondHandle);

        while (_ticketID != string.Empty)
          yield return new WaitForEndOfFrame();

        parameters = new object[]
                       { Settings.AppDataPath + _currentRoom.GarbageCollector.BundleLink, new TaskTicket(_ticketID = "GarbageCollector") };
        TaskManager.Instance.CreateTask(
          new TaskDescription(TaskType.Bundle, parameters),
          TaskRespondHandle);

        while (_ticketID != string.Empty)
          yield return new WaitForEndOfFrame();

        parameters = new object[]
                       { Settings.AppDataPath + _currentRoom.Dish.BundleLink, new TaskTicket(_ticketID = "Dish") };
        TaskManager.Instance.CreateTask(
          new TaskDescription(TaskType.Bundle, parameters),
          TaskRespondHandle);

        while (_ticketID != string.Empty)
          yield return new WaitForEndOfFrame();

        // The ticket becomes "FoodType" plus the prop's Type; OnBundleLoaded stores prefabs only
        // for FoodType0, FoodType1 and FoodType2. FoodProps is read at indexes 0 to 2, so it must
        // hold at least three entries.
        parameters = new object[]
                       { Settings.AppDataPath + _currentRoom.FoodProps[0].BundleLink, new TaskTicket(_ticketID = "FoodType" + _currentRoom.FoodProps[0].Type) };
        TaskManager.Instance.CreateTask(
          new TaskDescription(TaskType.Bundle, parameters),
          TaskRespondHandle);

        while (_ticketID != string.Empty)
          yield return new WaitForEndOfFrame();

        parameters = new object[]
                       { Settings.AppDataPath + _currentRoom.FoodProps[1].BundleLink, new TaskTicket(_ticketID = "FoodType" + _currentRoom.FoodProps[1].Type) };
        TaskManager.Instance.CreateTask(
          new TaskDescription(TaskType.Bundle, parameters),
          TaskRespondHandle);

        while (_ticketID != string.Empty)
          yield return new WaitForEndOfFrame();

        parameters = new object[]
                       { Settings.AppDataPath + _currentRoom.FoodProps[2].BundleLink, new TaskTicket(_ticketID = "FoodType" + _currentRoom.FoodProps[2].Type) };
        TaskManager.Instance.CreateTask(
          new TaskDescription(TaskType.Bundle, parameters),
          TaskRespondHandle);

        while (_ticketID != string.Empty)
          yield return new WaitForEndOfFrame();

        // Leftovers get their own ticket and are stored in bar food slot 3, after the three food
        // types.
        parameters = new object[]
                       { Settings.AppDataPath + _currentRoom.FoodLeftOvers.BundleLink, new TaskTicket(_ticketID = "FoodLeftovers") };
        TaskManager.Instance.CreateTask(
          new TaskDescription(TaskType.Bundle, parameters),
          TaskRespondHandle);

        while (_ticketID != string.Empty)
          yield return new WaitForEndOfFrame();

        // TableMess and MessKiller are loaded here because each Table created later is initialized
        // with both of them.
        parameters = new object[]
                       { Settings.AppDataPath + _currentRoom.TableMess.BundleLink, new TaskTicket(_ticketID = "TableMess") };
        TaskManager.Instance.CreateTask(
          new TaskDescription(TaskType.Bundle, parameters),
          TaskRespondHandle);

        while (_ticketID != string.Empty)
          yield return new WaitForEndOfFrame();

        parameters = new object[]
                       { Settings.AppDataPath + _currentRoom.Broom.BundleLink, new TaskTicket(_ticketID = "MessKiller") };
        TaskManager.Instance.CreateTask(
          new TaskDescription(TaskType.Bundle, parameters),
          TaskRespondHandle);

        while (_ticketID != string.Empty)
          yield return new WaitForEndOfFrame();

        // все остальные FX-ы
        _fxCollection = new FXCollection();

        // The FX collection must already exist when this point is reached, because each FX case in
        // OnBundleLoaded adds to it. Each of these three effects is skipped when the room gives no
        // bundle link for it.
        if (!string.IsNullOrEmpty(_currentRoom.FX.KidScream.BundleLink))
        {
          parameters = new object[]
                         { Settings.AppDataPath + _currentRoom.FX.KidScream.BundleLink, new TaskTicket(_ticketID = "FX:KidScream") };

          TaskManager.Instance.CreateTask(
            new TaskDescription(TaskType.Bundle, parameters),
            TaskRespondHandle);

          while (_ticketID != string.Empty)
            yield return new WaitForEndOfFrame();

        }

        if (!string.IsNullOrEmpty(_currentRoom.FX.Derbis.BundleLink))
        {
          parameters = new object[]
                         { Settings.AppDataPath + _currentRoom.FX.Derbis.BundleLink, new TaskTicket(_ticketID = "FX:Derbis") };

          TaskManager.Instance.CreateTask(
            new TaskDescription(TaskType.Bundle, parameters),
            TaskRespondHandle);

          while (_ticketID != string.Empty)
            yield return new WaitForEndOfFrame();

        }

        if (!string.IsNullOrEmpty(_currentRoom.FX.Hearts.BundleLink))
        {
          parameters = new object[]
                         { Settings.AppDataPath + _currentRoom.FX.Hearts.BundleLink, new TaskTicket(_ticketID = "FX:Hearts") };

          TaskManager.Instance.CreateTask(
            new TaskDescription(TaskType.Bundle, parameters),
            TaskRespondHandle);

          while (_ticketID != string.Empty)
            yield return new WaitForEndOfFrame();
        }

        // Level 49 takes a separate path: the musician is removed, the prince prefab is spawned
        // and the royal party tip is queued. All other levels keep the musician only if the XML
        // defines one.
        if ((int)GlobalParameters.Instance.Parameters[1] != 49)
        {
          // Добавляем музыканта
          if (_room.Musician.Count > 0)
          {
            // The musician object is a serialized scene reference, so on levels without one it is
            // destroyed instead of being left idle.
            _musician.Initialize(GlobalParameters.Instance.CustomersData.Musician);
            if (!ProfileManager.Instance.CurrentProfile.InfoMusician)
              _showInfoMusician = true;
          }
          else
            Destroy(_musician.gameObject);
        }
        else
        {
          Destroy(_musician.gameObject);
          if (!ProfileManager.Instance.CurrentProfile.InfoRoyalParty)
            _showInfoRoyalParty = true;

          var prince = Instantiate(_princePrefab);
          // Gold display is toggled one second later through Utils.SecondsMethod, not immediately.
          StartCoroutine(Utils.SecondsMethod(1f, () =>
          {
            Main.GuiElements.HideGold(false);
          }));
        }

        // BuildRoom finishes here; table, chair and boss setup continue in a separate coroutine
        // that uses the prefabs and components stored above.
        StartCoroutine(AddTablesAndChairs(Settings.AppDataPath));
      }
    }

    /// <summary>
    /// Places every table from the level XML with its chairs, then loads the boss and its FX, and
    /// finally announces that the level is ready.
    /// </summary>
    private IEnumerator AddTablesAndChairs(string appData)
    {
      // tableNumber counts down from 0 and is used to pick the single chair that can hold the
      // rogue boss; chairsIdCounter numbers the ordinary chairs.
      int tableNumber = 0;
      int chairsIdCounter = 0;

      foreach(var table in _room.Table)
      {
        // SETUP TABLE
        if (_tableBundles[table.Type] == null)
        {
          // Each table type's bundle is requested only once. This wait polls the dictionary entry
          // rather than _ticketID, so it ends as soon as OnBundleLoaded stores that type's prefab.
          object[] parameters = new object[] { appData + Get3DBundleLink(UpgradableObjects.Table, table.Type), new TaskTicket(_ticketID = "Table"+table.Type) };
          TaskManager.Instance.CreateTask(new TaskDescription(TaskType.Bundle, parameters), TaskRespondHandle);

          while (_tableBundles[table.Type] == null)
            yield return new WaitForEndOfFrame();
        }

        // CREATE AND SETUP TABLE
        var tableObj = Instantiate(_tableBundles[table.Type]);
        // XML coordinates are 2D, so X maps to local X and Y maps to local Z, with the angle
        // applied as a yaw around the vertical axis.
        tableObj.transform.parent = transform;
        tableObj.transform.localPosition = new Vector3(table.Coords.X, 0, table.Coords.Y);
        tableObj.transform.localEulerAngles = new Vector3(0, table.Angle, 0);
        tableObj.SetStaticRecursively();
        var tableComponent = tableObj.AddComponent<Scenes.Room.AdditionalElements.Table>();
        // Table receives the mess prefab and the MessKiller produced earlier in BuildRoom, so
        // those loads must come first.
        tableComponent.Initialize(_tableMessBundle, _garconCharacter, _messKillerObject);

        // SETUP CHAIR
        if (_chairBundle == null)
        {
          // The chair bundle is requested for the first table only; later tables find _chairBundle
          // already set.
          object[] parameters = new object[] { appData + Get3DBundleLink(UpgradableObjects.Chair), new TaskTicket(_ticketID = "Chair") };
          TaskManager.Instance.CreateTask(new TaskDescription(TaskType.Bundle, parameters), TaskRespondHandle);

          while (_chairBundle == null)
            yield return new WaitForEndOfFrame();
        }

        // CREATE CHAIRS CONTAINERS
        var chairContainers = tableObj.GetComponentsInChildren<BundleMarker3D>();
        // Worked example: the first table brings tableNumber to -1. Its first chair container,
        // when the rogue boss (type 1) is present from the start, becomes the holding chair and
        // drops the count to -2, so no other chair can match. The second table then starts at -3.
        tableNumber--;

        foreach (var marker in chairContainers)
        {
          // EXIST CHAIR CONTAINER
          if (marker.MarkerType == BundleMarker3D.MarkerTypes.TableChairContainer)
          {
            // HOLDING FOR ROGUE BOSS
            if ( _room.Boss.Type == 1 && tableNumber == -1 && _room.Boss.TimeEnter == 0 )
            {
              // The holding chair gets no ID and uses a dish container offset of 2.5 on X, where
              // ordinary chairs use 1.5.
              var chair = Instantiate(_chairBundle);
              chair.transform.parent = marker.transform;
              chair.transform.localPosition = Vector3.zero;
              chair.transform.localEulerAngles = Vector3.zero;
              var chairZone = chair.AddComponent<Scenes.Room.RoomContainers.Chair.ChairSittingZone>();
              chair.SetStaticRecursively();
              chairZone.AgreeToHoldRogueBoss = true;

              var dishContainer = new GameObject("DishContainer");
              dishContainer.transform.parent = marker.transform;
              dishContainer.transform.localPosition = new Vector3(2.5f, 1.85f, 0);
              dishContainer.transform.localEulerAngles = Vector3.zero;

              chairZone.DishContainer = dishContainer;
              tableComponent.Add(chairZone);

              tableNumber--;
            }
            // COMMON CHAIR
            else
            {
              // Ordinary chairs get consecutive IDs from 0 in table and marker order across the
              // whole room; the rogue holding chair is skipped, so the next ordinary chair still
              // gets 0.
              var chair = Instantiate(_chairBundle);
              chair.transform.parent = marker.transform;
              chair.transform.localPosition = Vector3.zero;
              chair.transform.localEulerAngles = Vector3.zero;
              chair.SetStaticRecursively();
              var chairZone = chair.AddComponent<Scenes.Room.RoomContainers.Chair.ChairSittingZone>();

              // задаем ID стула (нужен для определения присел ли гость на него)
              chairZone.ID = chairsIdCounter++;

              var dishContainer = new GameObject("DishContainer");
              dishContainer.transform.parent = marker.transform;
              dishContainer.transform.localPosition = new Vector3(1.5f, 1.85f, 0);
              dishContainer.transform.localEulerAngles = Vector3.zero;

              chairZone.DishContainer = dishContainer;
              tableComponent.Add(chairZone);
            }
          }
        }
      }

      // Boss FX are loaded before the boss bundle: type 1 gets noise, type 2 gets teleport, poison
      // and appearance, and type 3 gets teleport. Each FX key is therefore added to the collection
      // at most once per build.
      if (_room.Boss.Type > 0)
      {
        object[] parameters;

        if (_room.Boss.Type == 1) // NOISE FX
        {
          parameters = new object[]
                         { Settings.AppDataPath + _currentRoom.FX.RogueNoise.BundleLink, new TaskTicket( _ticketID = "FX:RogueNoise" ) };
          TaskManager.Instance.CreateTask(
            new TaskDescription( TaskType.Bundle, parameters ),
            TaskRespondHandle );

          while (_ticketID != string.Empty)
            yield return new WaitForEndOfFrame();
        }

        if (_room.Boss.Type == 2) // TELEPORT + POISON + APPEARANCE FX
        {
          parameters = new object[]
                         { Settings.AppDataPath + _currentRoom.FX.Teleport.BundleLink, new TaskTicket( _ticketID = "FX:Teleport" ) };
          TaskManager.Instance.CreateTask(
            new TaskDescription( TaskType.Bundle, parameters ),
            TaskRespondHandle );

          while (_ticketID != string.Empty)
            yield return new WaitForEndOfFrame();

          parameters = new object[]
                         { Settings.AppDataPath + _currentRoom.FX.Poison.BundleLink, new TaskTicket( _ticketID = "FX:Poison" ) };
          TaskManager.Instance.CreateTask(
            new TaskDescription( TaskType.Bundle, parameters ),
            TaskRespondHandle );

          while (_ticketID != string.Empty)
            yield return new WaitForEndOfFrame();

          parameters = new object[]
                         { Settings.AppDataPath + _currentRoom.FX.Appearance.BundleLink, new TaskTicket( _ticketID = "FX:Appearance" ) };
          TaskManager.Instance.CreateTask(
            new TaskDescription( TaskType.Bundle, parameters ),
            TaskRespondHandle );

          while (_ticketID != string.Empty)
            yield return new WaitForEndOfFrame();
        }

        if (_room.Boss.Type == 3) // TELEPORT FX
        {
          parameters = new object[]
                         { Settings.AppDataPath + _currentRoom.FX.Teleport.BundleLink, new TaskTicket( _ticketID = "FX:Teleport" ) };
          TaskManager.Instance.CreateTask(
            new TaskDescription( TaskType.Bundle, parameters ),
            TaskRespondHandle );

          while (_ticketID != string.Empty)
            yield return new WaitForEndOfFrame();
        }

        // Single throws unless exactly one boss entry in the customers data has this type. The
        // ticket "Boss" plus the type selects the matching case in OnBundleLoaded.
        parameters = new object[]
                       { Settings.AppDataPath + GlobalParameters.Instance.CustomersData.Bosses.Single(item => item.Type == _room.Boss.Type).BundleLink, new TaskTicket( _ticketID = "Boss" + _room.Boss.Type ) };
        TaskManager.Instance.CreateTask(
          new TaskDescription( TaskType.Bundle, parameters ),
          TaskRespondHandle );

        while (_ticketID != string.Empty)
          yield return new WaitForEndOfFrame();

        // Босс уровень построен
        if(_room.Boss.Type > 0)
          GameStream.DispatchEvent(GameStreamEvent.BossLevelInform);
      }

      // When this point is reached, every bundle handler has run, including the boss handlers that
      // set the tip flags.
      int currentLevelNumber = (int)GlobalParameters.Instance.Parameters[1];

      // спец. анонсы
      GameStream.DispatchEvent(GameStreamEvent.APathScan);
      // APathScan is sent first, then either AFriendInTrouble on level 49 or LevelBuilded. The
      // following InitializeCustomersBuilder event carries a Pack whose parameters are, in this
      // order, customer props, room protocol, room type index, garcon and FX collection.
      GameStream.DispatchEvent(currentLevelNumber == 49
        ? GameStreamEvent.AFriendInTrouble
        : GameStreamEvent.LevelBuilded);

      // XML загружен
      GameStream.DispatchEvent(
        GameStreamEvent.InitializeCustomersBuilder,
        new Pack
        {
          Parameters = new object[]
          {
            _room.CustomerProps,
            _currentRoom,
            (int)GlobalParameters.Instance.Parameters[2],
            _garconCharacter,
            _fxCollection
          }
        });

      Main.ScenesManager.Unwrap();

      // First-time tips appear one second after the scene is unwrapped. Each tip shows only if its
      // flag was raised during loading, which happens only when the profile had not yet recorded
      // it.
      StartCoroutine(Utils.SecondsMethod(1, (() =>
      {
        if (_showInfoBench)
        {
          // Marking the profile and saving when the tip's callback runs keeps the tip from
          // appearing again on later levels.
          Main.Notifications.Show(NotificationType.InfoBench, new Pack(), () =>
          {
            ProfileManager.Instance.CurrentProfile.InfoBench = true;
            ProfileManager.Instance.SaveProfile();
          }, false);
        }

        if (_showInfoBoss1)
        {
          Main.Notifications.Show(NotificationType.InfoBoss1, new Pack(), () =>
          {
            ProfileManager.Instance.CurrentProfile.InfoBoss1 = true;
            ProfileManager.Instance.SaveProfile();
          }, false);
        }

        if (_showInfoBoss3)
        {
          Main.Notifications.Show(NotificationType.InfoBoss3, new Pack(), () =>
          {
            ProfileManager.Instance.CurrentProfile.InfoBoss3 = true;
            ProfileManager.Instance.SaveProfile();
          }, false);
        }

        if (_showInfoMusician)
        {
          Main.Notifications.Show(NotificationType.InfoMusician, new Pack(), () =>
          {
            ProfileManager.Instance.CurrentProfile.InfoMusician = true;
            ProfileManager.Instance.SaveProfile();
          }, false);
        }

        if (_showInfoRoyalParty)
        {
          Main.Notifications.Show(NotificationType.InfoRoyalParty, new Pack(), () =>
          {
            ProfileManager.Instance.CurrentProfile.InfoRoyalParty = true;
            ProfileManager.Instance.SaveProfile();
          }, false);
        }

      })));
    }

    /// <summary>
    /// Returns the 3D bundle link for the chair, bar counter or a table, choosing the upgraded or
    /// default art from the profile's upgrade state for the current room type. Any other object
    /// type yields an empty string.
    /// </summary>
    private string Get3DBundleLink(UpgradableObjects objectType, params object[] parameters)
    {
      // The upgrade state is looked up by room type index first, then by object type.
      bool upgradeFlag = ProfileManager.Instance.CurrentProfile.RoomUpgrades[(int)
        GlobalParameters.Instance.Parameters[2]][objectType];
      switch(objectType)
      {
        case UpgradableObjects.Chair: return upgradeFlag
          ? _currentRoom.Chair.Upgrade.BundleLink
          : _currentRoom.Chair.Default.BundleLink;

        case UpgradableObjects.Bar: return upgradeFlag
          ? _currentRoom.BarCounter.Upgrade.BundleLink
          : _currentRoom.BarCounter.Default.BundleLink;

        // For tables, parameters[0] must be the boxed int table type; the cast throws for any
        // other boxed type.
        case UpgradableObjects.Table: return upgradeFlag
          ? GetTableBunldeLinkByType((int)parameters[0], _currentRoom.Table.Upgrade)
          : GetTableBunldeLinkByType((int)parameters[0], _currentRoom.Table.Default);

        default: return string.Empty;
      }
    }

    /// <summary>
    /// Maps table type 0, 1 or 2 to the matching link field; any other type yields an empty string.
    /// </summary>
    private string GetTableBunldeLinkByType(int type, DefaultTable table)
    {
      if (type == 0)
        return table.BundleLinkType0;

      if (type == 1)
        return table.BundleLinkType1;

      if (type == 2)
        return table.BundleLinkType2;

      return string.Empty;
    }

    /// <summary>
    /// Получаем ссылку на набор, в зависимости был ли улучшен объект или нет
    /// </summary>
    private string Get2DBundleLink(UpgradableObjects objectType)
    {
      User user = ProfileManager.Instance.CurrentProfile;
      // Windows is the default, so Window and any type other than WallDecor or Entrance resolve to
      // the window entry.
      var upgradableItem = _currentRoom.Windows;

      switch(objectType)
      {
        case UpgradableObjects.WallDecor:
          upgradableItem = _currentRoom.WallDecoration;
          break;

        case UpgradableObjects.Entrance:
          upgradableItem = _currentRoom.Entrance;
          break;

        default:
          break;
      }

      // Example: if the upgrade entry for Entrance is true in the current room, the upgraded
      // entrance link is returned; otherwise the default one is.
      return user.RoomUpgrades[(int)GlobalParameters.Instance.Parameters[2]][objectType]
        ? upgradableItem.Upgrade.BundleLink
        : upgradableItem.Default.BundleLink;
    }

    /// <summary>
    /// Uses the same selection as Get2DBundleLink, so the position always belongs to the same
    /// upgraded or default variant as the loaded art.
    /// </summary>
    private Vector3 Get2DObjectCoods(UpgradableObjects objectType)
    {
      User user = ProfileManager.Instance.CurrentProfile;
      var upgradableItem = _currentRoom.Windows;

      switch(objectType)
      {
        case UpgradableObjects.WallDecor:
          upgradableItem = _currentRoom.WallDecoration;
          break;

        case UpgradableObjects.Entrance:
          upgradableItem = _currentRoom.Entrance;
          break;

        default:
          break;
      }

      // Z is 0 because 2D pieces sit flat on their marker's plane, unlike the 3D pieces, which map
      // Y onto Z.
      return user.RoomUpgrades[(int)GlobalParameters.Instance.Parameters[2]][objectType]
          ? new Vector3(upgradableItem.Upgrade.Coords.X, upgradableItem.Upgrade.Coords.Y, 0)
          : new Vector3(upgradableItem.Default.Coords.X, upgradableItem.Default.Coords.Y, 0);
    }

    /// <summary>
    /// Maps the bar counter's 2D coordinates to the floor plane at height 0, using the upgraded
    /// position when the bar has been upgraded.
    /// </summary>
    private Vector3 Get3DBarCoords()
    {
      User user = ProfileManager.Instance.CurrentProfile;
      
      return user.RoomUpgrades[( int )GlobalParameters.Instance.Parameters[2]][UpgradableObjects.Bar]
          ? new Vector3( _currentRoom.BarCounter.Upgrade.Coords.X, 0, _currentRoom.BarCounter.Upgrade.Coords.Y )
          : new Vector3( _currentRoom.BarCounter.Default.Coords.X, 0, _currentRoom.BarCounter.Default.Coords.Y );
    }


    private void Start()
    {
    }

    /// <summary>
    /// Обработка уведомлений об успешности загрузки файлов root.xml и наборов ресурсов
    /// </summary>
    private void TaskRespondHandle(object sender, ERespond data)
    {
      // data.Data is cast straight to ATask, and on success DataHolding is cast to TaskTicket.
      ATask task = (ATask)data.Data;
      if (task.Status == TaskStatus.Success)
      {
        TaskTicket taskTicket = (TaskTicket)task.DataHolding;
        switch (task.Type)
        {
          // ЗАГРУЗКА УРОВНЯ ИЗ XML
          case TaskType.Xml:
            // Stores the parsed room and assigns CollectionByLevel. Level 49 always gets type 0
            // and piece 0. Other levels get a new entry only if the profile has no collection
            // stored for this level number; otherwise CollectionByLevel is not assigned here.
            _room = (RoomProtocol)taskTicket.Data;

            int currentLevelNumber = (int)GlobalParameters.Instance.Parameters[1];

            if (currentLevelNumber == 49)
              GlobalParameters.Instance.CollectionByLevel = new User.CollectionByLevel
              {
                CollectionType = 0,
                PieceNumber = 0
              };
            else if (!ProfileManager.Instance.CurrentProfile
              .Collections.ContainsKey(currentLevelNumber))
            {
              // pieceNumber becomes the PieceNumber of the last matching entry in enumeration
              // order, plus 1. Example: matching entries with pieces 0 then 1 give 2; no matching
              // entries leave it at 0.
              int pieceNumber = 0;
              var targetCollection = (TypeAttribute)GlobalParameters.Instance.Parameters[3];

              foreach (var pair in ProfileManager.Instance.CurrentProfile.Collections
                .Where(item => item.Value.CollectionType == targetCollection.Type))
              {
                pieceNumber = pair.Value.PieceNumber + 1;
              }

              GlobalParameters.Instance.CollectionByLevel = new User.CollectionByLevel
              {
                CollectionType = targetCollection.Type,
                PieceNumber = pieceNumber
              };
            }

            break;

          // ЗАГРУЗКА НАБОРА РЕСУРСОВ
          case TaskType.Bundle:
            // The bundle is handed to PushBundle under the ticket ID, and its first asset is
            // loaded as the prefab for OnBundleLoaded.
            TaskTicket ticket = (TaskTicket)task.DataHolding;
            AssetBundle bundle = (AssetBundle)ticket.Data;
            PushBundle(ticket.ID, bundle);
            OnBundleLoaded((GameObject)bundle.LoadAsset(bundle.GetAllAssetNames()[0]), ticket.ID);
            break;

          case TaskType.Demo:
            Debug.Log("DEMO:" + task.DataHolding);
            break;
        }
      }
      else
      {
        // A failed task is only logged. Nothing here clears _ticketID or fills a chair or table
        // slot, so the loop waiting for that ticket keeps yielding.
        Debug.Log("task failed");
      }
    }

    /// <summary>
    /// Расстановка компонентов по сцене
    /// </summary>
    private void OnBundleLoaded(GameObject prefab, string id)
    {
      // A mismatched ID is logged as an exception and leaves _ticketID unchanged, while the prefab
      // is still instantiated and handled below.
      if (_ticketID != id)
        Debug.LogException(
          new Exception("RoomBuidler:OnBundeleLoaded => " + _ticketID + " != " + id));
      else
        _ticketID = string.Empty;

      // Every prefab is instantiated first. Cases that need only the prefab, such as food, dishes,
      // tables, chairs and FX, destroy this instance and keep the prefab instead.
      GameObject instance = Instantiate(prefab);

      switch (id)
      {
        // BG
        case "Bg":
          // The 2D markers are collected from the background here; Add2DComponent depends on them,
          // so the background must load before the 2D pieces.
          instance.transform.parent = _bgContainer;
          instance.transform.localEulerAngles = Vector3.zero;
          instance.transform.localPosition = Vector3.zero;
          _markers2D = instance.GetComponentsInChildren<BundleMarker2D>();
          instance.SetLayerRecursively(LayerMask.NameToLayer("TransparentFX"));
          instance.SetStaticRecursively();
          break;

        // 2D-компоненты
        case "Window":
          // Each 2D piece uses its own depth from the room protocol as its sorting order.
          Add2DComponent(instance, BundleMarker2D.ContainerTypes.Window, UpgradableObjects.Window, _currentRoom.Windows.Depth);
          break;

        case "Entrance":
          Add2DComponent(instance, BundleMarker2D.ContainerTypes.Entrance, UpgradableObjects.Entrance, _currentRoom.Entrance.Depth);
          break;

        case "WallDecor":
          Add2DComponent(instance, BundleMarker2D.ContainerTypes.WallDecor, UpgradableObjects.WallDecor, _currentRoom.WallDecoration.Depth);
          break;

        // 3D-компоненты
        case "Bar":
          // The bar is placed at the upgraded or default coordinates, and the cook is attached to
          // the bar's cook container.
          _bar = instance.AddComponent<Bar>();
          _bar.Garcon = _garconCharacter;
          _bar.Cook = _cookCharacter;
          _bar.Initialize(transform, Get3DBarCoords());
          _bar.AddElement(_cookCharacter.transform, BundleMarker3D.MarkerTypes.BarCookContainer, false);
          instance.SetStaticRecursively();
          break;

        case "BarTwister":
          BarTwisterTool twister = instance.AddComponent<BarTwisterTool>();
          twister.Garcon = _garconCharacter;
          twister.Cook = _cookCharacter;
          twister.Init_AButton3D();
          // The cook is initialized with the room type index and room protocol once the twister
          // exists and the bar has been built.
          _cookCharacter.Initialize((int)GlobalParameters.Instance.Parameters[2], _currentRoom);
          _bar.AddElement(instance.transform, BundleMarker3D.MarkerTypes.BarTwisterContainer, false);
          break;

        case "BasketWithCandies":
          BasketWithCandies candies = instance.AddComponent<BasketWithCandies>();
          candies.Initialize(_garconCharacter);
          _bar.AddElement(instance.transform, BundleMarker3D.MarkerTypes.BarSweetmeatsContainer, false);
          break;

        case "Snacks":
          Snacks snaks = instance.AddComponent<Snacks>();
          snaks.Initialize(_garconCharacter);
          _bar.AddElement(instance.transform, BundleMarker3D.MarkerTypes.BarSnaksContainer, true);
          break;

        case "Drinks":
          Drinks drinks = instance.AddComponent<Drinks>();
          drinks.Initialize(_garconCharacter, _room.Drinks.RecoveryTime);
          _bar.AddElement(instance.transform, BundleMarker3D.MarkerTypes.BarDrinksContainer, false);
          // The drinks position and angle from the room protocol are applied after AddElement, so
          // they replace whatever AddElement set. The angle is applied in world space.
          instance.transform.localPosition = new Vector3(_currentRoom.BarDrinks.Coords.X, 0f, _currentRoom.BarDrinks.Coords.Y);
          instance.transform.eulerAngles = new Vector3(0f, _currentRoom.BarDrinks.Angle, 0f);
          break;

        case "Dish":
          // Dishes and food are kept only as prefabs inside the bar; the instance made above is
          // discarded.
          Destroy(instance);
          _bar.AddDishPrefab(prefab);
          break;

        case "FoodType0":
          Destroy(instance);
          _bar.AddFoodPrefab(prefab, 0);
          break;

        case "FoodType1":
          Destroy(instance);
          _bar.AddFoodPrefab(prefab, 1);
          break;

        case "FoodType2":
          Destroy(instance);
          _bar.AddFoodPrefab(prefab, 2);
          break;

        case "FoodLeftovers":
          Destroy(instance);
          _bar.AddFoodPrefab(prefab, 3);
          break;

        case "TableMess":
          Destroy(instance);
          _tableMessBundle = prefab;
          break;

        case "MessKiller":
          instance.transform.parent = transform;
          // The broom is placed in world space on the floor plane at the XML coordinates and
          // angle.
          instance.transform.position = new Vector3(_currentRoom.Broom.Coords.X, 0f, _currentRoom.Broom.Coords.Y);
          instance.transform.eulerAngles = new Vector3(0f, _currentRoom.Broom.Angle, 0f);
          _messKillerObject = instance.AddComponent<MessKiller>();
          _messKillerObject.Initialize(_garconCharacter);
          break;

        case "GarbageCollector":
          instance.transform.parent = transform;
          instance.transform.position = new Vector3(_currentRoom.GarbageCollector.Coords.X, 0f, _currentRoom.GarbageCollector.Coords.Y);
          // The instance is renamed to a fixed name, replacing the default "(Clone)" suffix that
          // Instantiate adds.
          instance.name = "GarbageCollector";

          GarbageCollector garbageCollector = instance.AddComponent<GarbageCollector>();
          garbageCollector.Garcon = _garconCharacter;
          break;

        case "Chair":
          Destroy(instance);
          _chairBundle = prefab;
          break;

        case "Table0":
          Destroy(instance);
          _tableBundles[0] = prefab;
          break;

        case "Table1":
          Destroy(instance);
          _tableBundles[1] = prefab;
          break;

        case "Table2":
          Destroy(instance);
          _tableBundles[2] = prefab;
          break;

        case "Bench":
          instance.transform.parent = transform;
          instance.transform.position = new Vector3(_currentRoom.Bench.Coords.X, 0f, _currentRoom.Bench.Coords.Y);
          instance.transform.eulerAngles = new Vector3(0f, _currentRoom.Bench.Angle, 0f);
          var markers = instance.GetComponentsInChildren<BundleMarker3D>();
          // Only markers of type BenchObject become seats, each getting its own BenchZone.
          foreach (var marker in markers.Where(marker => marker.MarkerType == BundleMarker3D.MarkerTypes.BenchObject))
            marker.gameObject.AddComponent<BenchZone>();
          break;

        case "Boss1":
          // Boss1Enter is dispatched at once, even when the boss is delayed; in that case
          // CreateBoss1 dispatches Boss1Create and Boss1Enter again later.
          var bossBehaviour = instance.GetComponent<RogueBehaviour>();
          GameStream.DispatchEvent(GameStreamEvent.Announcement_Boss1Enter, instance);

          // The life bar prefab is loaded from Resources, parented under the boss's bubble
          // container and linked to the boss in both directions.
          var lifeViewer = (GameObject)Instantiate(UnityEngine.Resources.Load("CustomerComponents/LifeViewer"));
          lifeViewer.transform.parent = bossBehaviour.BubbleContainer.transform;
          lifeViewer.transform.localPosition = Vector3.zero;
          lifeViewer.GetComponent<LifeViewer>().Initialize(bossBehaviour);

          bossBehaviour.LifeViewerTransform = lifeViewer.transform;

          bossBehaviour.Initialize(
            GlobalParameters.Instance.CustomersData.Bosses.Single(item => item.Type == 1),
            (int)GlobalParameters.Instance.Parameters[2],
            _fxCollection,
            _room.Boss.ExitParam);

          var buttonForEnterUpHandle = instance.AddComponent<RogueButton>();
          buttonForEnterUpHandle.Boss = bossBehaviour;
          buttonForEnterUpHandle.Garcon = _garconCharacter;
          buttonForEnterUpHandle.Init_AButton3D();

          // A rogue present from the start raises its tip flag so the tip shows with the other
          // start-of-level tips; a delayed rogue is hidden and shows its tip from CreateBoss1
          // instead.
          if (_room.Boss.TimeEnter == 0)
          {
            if (!ProfileManager.Instance.CurrentProfile.InfoBoss1)
              _showInfoBoss1 = true;
          }
          else
          {
            instance.SetActive(false);
            StartCoroutine(CreateBoss1(bossBehaviour, _room.Boss.TimeEnter));
          }
          break;

        case "Boss2":
          // The debauchee is hidden, delayed, initialized and attached to the bar inside
          // CreateBoss2, even when TimeEnter is 0.
          StartCoroutine(CreateBoss2(instance, _room.Boss.TimeEnter));
          break;

        case "Boss3":
          // A thief entering later is hidden until CreateBoss3. One present from the start is
          // initialised here and raises its tip flag.
          if (_room.Boss.TimeEnter > 0)
          {
            instance.SetActive(false);
            StartCoroutine(CreateBoss3(instance, _room.Boss.TimeEnter));
          }
          else
          {
            // The last Initialize argument is false here. CreateBoss3 passes TimeEnter > 0, which
            // is always true on that path.
            instance.GetComponent<ThiefBehaviour>().Initialize
            (
              GlobalParameters.Instance.CustomersData.Bosses.Single(item => item.Type == 3),
              _fxCollection, _room.Boss.ExitParam, false
            );
            if (!ProfileManager.Instance.CurrentProfile.InfoBoss3)
              _showInfoBoss3 = true;
          }
          break;

        // Коллекция общих FX компонентов
        case "FX:KidScream":
          Destroy(instance);
          // FX prefabs are stored by type in the collection that bosses and the customers builder
          // receive.
          _fxCollection.Dic.Add(RoomFxTypes.KidScream, prefab);
          break;

        case "FX:RogueNoise":
          Destroy(instance);
          _fxCollection.Dic.Add(RoomFxTypes.RogueNoise, prefab);
          break;

        case "FX:Derbis":
          Destroy(instance);
          _fxCollection.Dic.Add(RoomFxTypes.Derbis, prefab);
          break;

        case "FX:Teleport":
          Destroy(instance);
          _fxCollection.Dic.Add(RoomFxTypes.Teleport, prefab);
          break;

        case "FX:Poison":
          Destroy(instance);
          _fxCollection.Dic.Add(RoomFxTypes.Poison, prefab);
          break;
        case "FX:Appearance":
          Destroy(instance);
          _fxCollection.Dic.Add(RoomFxTypes.Appearance, prefab);
          break;
        case "FX:Hearts":
          Destroy(instance);
          _fxCollection.Dic.Add(RoomFxTypes.Hearts, prefab);
          break;
      }
    }

    private void Add2DComponent(GameObject objGO, BundleMarker2D.ContainerTypes containerType, 
      UpgradableObjects upgradableObject, int depth)
    {
      // Places the object under every marker of the given container type. Because the same object
      // is moved each time, it ends up under the last matching marker.
      foreach (var marker in _markers2D.Where(item => item.ContainerType == containerType))
      {
        objGO.transform.parent = marker.transform;
        objGO.transform.localEulerAngles = Vector3.zero;
        objGO.transform.localPosition =  Get2DObjectCoods(upgradableObject);
        objGO.SetStaticRecursively();
        var renderers = objGO.GetComponentsInChildren<Renderer>();
        foreach (var r in renderers)
          r.GetComponent<Renderer>().sortingOrder = depth;

        objGO.SetLayerRecursively(LayerMask.NameToLayer("TransparentFX"));
      }
    }

    /// <summary>
    /// Вывести 1-го босса после задержки
    /// </summary>
    private IEnumerator CreateBoss1(RogueBehaviour rogueBehaviour, float delay)
    {
      // Waits TimeEnter seconds, then sends Boss1Create and, half a second later, Boss1Enter, with
      // the rogue's object as the event data.
      yield return new WaitForSeconds(delay);

      GameStream.DispatchEvent(GameStreamEvent.Announcement_Boss1Create, rogueBehaviour.gameObject);
      yield return new WaitForSeconds(0.5f);
      GameStream.DispatchEvent(GameStreamEvent.Announcement_Boss1Enter, rogueBehaviour.gameObject);

      if (!ProfileManager.Instance.CurrentProfile.InfoBoss1)
        Main.Notifications.Show(NotificationType.InfoBoss1, new Pack(), () =>
        {
          ProfileManager.Instance.CurrentProfile.InfoBoss1 = true;
          ProfileManager.Instance.SaveProfile();
        }, false);
    }

    /// <summary>
    /// Создать 2-ого босса и добавить в бар
    /// </summary>
    private IEnumerator CreateBoss2(GameObject bossGO, float delay)
    {
      // The boss stays inactive for the delay and is activated before initialization, which needs
      // the bar's teleport marker position.
      bossGO.SetActive(false);
      yield return new WaitForSeconds(delay);
      bossGO.SetActive(true);

      DebaucheeBehaviour debauchee = bossGO.GetComponent<DebaucheeBehaviour>();
      debauchee.Initialize(_garconCharacter,
        _bar.GetGlobalPosOfMarker(BundleMarker3D.MarkerTypes.Boss2TeleportToPoint), _fxCollection,
        GlobalParameters.Instance.CustomersData.Bosses.Single(item => item.Type == 2), _room.Boss.ExitParam);

      _bar.AddElement(bossGO.transform, BundleMarker3D.MarkerTypes.Boss2Container, true);

      // Shows the collection piece "boss2" when the debauchee appears.
      Main.CPieceManager.ShowPiece("boss2");

      if (!ProfileManager.Instance.CurrentProfile.InfoBoss2)
        Main.Notifications.Show(NotificationType.InfoBoss2, new Pack(), () =>
        {
          ProfileManager.Instance.CurrentProfile.InfoBoss2 = true;
          ProfileManager.Instance.SaveProfile();
        }, false);
    }

    /// <summary>
    /// Создать 3-го босса и спрятать в начале (до появления)
    /// </summary>
    private IEnumerator CreateBoss3(GameObject bossGO, float delay)
    {
      // The thief is initialized while still inactive and only then activated and set idle.
      yield return new WaitForSeconds(delay);

      var behaviour = bossGO.GetComponent<ThiefBehaviour>();
      GameStream.DispatchEvent(GameStreamEvent.Announcement_Boss3Enter, behaviour);

      behaviour.Initialize
      (
        GlobalParameters.Instance.CustomersData.Bosses.Single(item => item.Type == 3),
        _fxCollection, _room.Boss.ExitParam, _room.Boss.TimeEnter > 0
      );

      bossGO.SetActive(true);
      behaviour.SetIdle();

      if (!ProfileManager.Instance.CurrentProfile.InfoBoss3)
        Main.Notifications.Show(NotificationType.InfoBoss3, new Pack(), () =>
        {
          ProfileManager.Instance.CurrentProfile.InfoBoss3 = true;
          ProfileManager.Instance.SaveProfile();
        }, false);
    }

    #endregion

    #region notification flags

    /// <summary>
    /// Flags set while loading and read once, a second after the scene is unwrapped, to decide
    /// which first-time tips to show.
    /// </summary>
    private bool _showInfoBench;
    private bool _showInfoBoss1;
    private bool _showInfoBoss2;
    private bool _showInfoBoss3;
    private bool _showInfoMusician;
    private bool _showInfoRoyalParty;
    #endregion
  }
}
