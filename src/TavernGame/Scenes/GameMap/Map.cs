/*
 * Builds the map scene from an XML layout and the player's saved profile, then animates the level
 * marker to a newly reached spot. Awake registers the instance and starts BuildMap, which queues
 * an XML task and waits until OnTaskDone clears the shared ticket before unwrapping the scene.
 * OnTaskDone places additional buildings, level buildings with their level items, chests, animals
 * and the castle, writing unlock state back into the profile as it goes. When the marker must
 * move, MoveMarker or moveFromMgToLevel tweens it, and FinishAction then handles the deferred
 * work: the mini-game building dialog, the bonus alert, the chest hint and tutorial steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Tavern.Common.Links;
using Tavern.Core.Localizator;
using Tavern.Core.Profiler;
using Tavern.Core.Resources;
using Tavern.Core.Resources.Tasks;
using Tavern.Core.Resources.XmlProtocols;
using Tavern.Core;
using Tavern.Common.Unity.Utils;
using Tavern.Core.Profiler.Data;
using TavernGame.SystemManagers.Tutorial;
using UnityEngine;
using TavernGame.Scenes.Shop;
using eSavca.Observer;
using Pathfinding;
using System.Collections;
using TavernGame.src.Scenes.GameMap;
using Tavern.Collections;
using Tavern.Common.Notifications;
using TavernGame.Notifications;

namespace TavernGame.Scenes.GameMap
{
    internal class Map : MonoBehaviour
    {
        [SerializeField] private GameObject _prefabBuilding0;
        [SerializeField] private GameObject _prefabBuilding1;
        [SerializeField] private GameObject _prefabBuilding2;
        [SerializeField] private GameObject _prefabAddB1;
        [SerializeField] private GameObject _prefabAddB2;
        [SerializeField] private GameObject _prefabAddB3;
        [SerializeField] private GameObject _prefabAddB4;
        [SerializeField] private GameObject _prefabAddB5;
        [SerializeField] private GameObject _prefabSleepTimer;
        [SerializeField] private GameObject _prefabBlockingAddBld;
        [SerializeField] private GameObject _prefabLevelItem;
        [SerializeField] private GameObject _prefabBlockingStars;
        /// <summary>
        /// Scene castle, configured in OnTaskDone and UnblockCastle rather than instantiated; its
        /// unlock state is kept in the profile under additional-building index 6.
        /// </summary>
        [SerializeField] private AdditionalBuilding _castle;
        /// <summary>
        /// Indexed by a level's StarsRewards.Collection.Type minus one, so collection types are
        /// 1-based here.
        /// </summary>
        [SerializeField] private List<GameObject> _collections;
        /// <summary>
        /// The single level marker; it sits 0.87 units above a level item, and its world x/y are
        /// mirrored in profile MarkerPosX/MarkerPosY so the next build can tell whether it must
        /// animate.
        /// </summary>
        [SerializeField] private GameObject _markerLevel;
        [SerializeField] private GameObject _dragonPrefab;
        [SerializeField] private GameObject _wardrobeIconPrefab;
        [SerializeField] private GameObject _chestPrefab;
        /// <summary>
        /// Indexed directly by each animal's Type from the XML.
        /// </summary>
        [SerializeField] private GameObject[] _animalsPrefabs;
        [SerializeField] private GameObject _prefabBoss1;
        [SerializeField] private GameObject _prefabBoss2;
        [SerializeField] private GameObject _prefabBoss3;
        [SerializeField] private GameObject _prefabLevelFX;
        /// <summary>
        /// Enabled at the start of MoveMarker and disabled in FinishAction, so it stays on for the
        /// length of a marker move started there.
        /// </summary>
        [SerializeField] private Collider _blockCollider;

        #region Vars
        /// <summary>
        /// Holds the ID of the pending XML task; BuildMap polls it, and OnTaskDone resets it to
        /// empty when the matching ticket returns.
        /// </summary>
        private string _ticketID = string.Empty;
        /// <summary>
        /// Set in Awake, so Instance() returns the most recently awakened map, or null before any
        /// Awake has run.
        /// </summary>
        private static Map _Instance;
        #endregion

        #region External Methods

        public static Map Instance()
        {
            return _Instance;
        }

        #endregion

        #region Mono
        /// <summary>
        /// Additional building that has become available for the first time on this build;
        /// MoveMarker sends the marker there instead of its requested target, and FinishAction
        /// opens its dialog and clears it.
        /// </summary>
        private GameObject _mgBuilding;
        /// <summary>
        /// Level target that MoveMarker was asked for, kept so moveFromMgToLevel can finish the
        /// move after a detour to _mgBuilding; it stays Vector3.zero if no move was requested.
        /// </summary>
        private Vector3 newPos;
        /// <summary>
        /// Sets the instance first, then starts the loader; a Unity coroutine runs synchronously up
        /// to its first yield, so the XML task is queued within Awake.
        /// </summary>
        void Awake()
        {
            _Instance = this;
            StartCoroutine(BuildMap());
        }

        private bool _newTypeFlag;
        /// <summary>
        /// _chestInfoFlag and _bonusFlag are set while building and consumed in FinishAction, so
        /// their alerts wait for a marker move to finish.
        /// </summary>
        private bool _chestInfoFlag;
        private bool _bonusFlag;
        /// <summary>
        /// Lock on the castle's wardrobe icon, assigned only when the castle is built with
        /// castleType 0 or 1; UnblockCastle needs it set.
        /// </summary>
        private AdditionalBuildingLock _locker;
        /// <summary>
        /// Castle layout from the XML, kept so UnblockCastle can initialise the castle later.
        /// </summary>
        private CastleProps _castleProp;


        IEnumerator BuildMap()
        {
            StringBuilder path = new StringBuilder();
   
            // The path stays relative when Settings.isInternal is set; otherwise it is prefixed
            // with Settings.AppDataPath.
            if (!Settings.isInternal) path.Append(Settings.AppDataPath);

            path.Append("GameResources/XMLs/Map.xml");
            // The ticket ID is written into _ticketID inside the same expression that creates the
            // ticket, so OnTaskDone can match the returning task against it.
            object[] parameters = new object[]
            {
                path,
                new MapProtocol(),
                new TaskTicket(_ticketID = "MapXML")
            };
            TaskManager.Instance.CreateTask(new TaskDescription(TaskType.Xml, parameters), OnTaskDone);

            while (_ticketID != string.Empty) yield return new WaitForEndOfFrame();
            // Reached only once OnTaskDone clears _ticketID, which it does for a matching ticket
            // whether the load succeeded or failed, so a failed load still unwraps the scene after
            // the half-second pause.
            yield return new WaitForSeconds(0.5f);
            Main.ScenesManager.Unwrap();
        }


        /// <summary>
        /// Task completion callback. The ticket is matched against _ticketID before the status is
        /// checked, which ends the wait in BuildMap. On success with the MapXML ticket, the parsed
        /// MapProtocol is taken from the ticket's Data and the whole map is built in one pass.
        /// </summary>
        void OnTaskDone(object sender, ERespond data)
        {
            var x = (ATask) data.Data;
            var tu = (TaskTicket) x.DataHolding;
            
            if (_ticketID != tu.ID)
            {
                Debug.LogException(new Exception("Map: OnTaskDone => " + _ticketID + " != " + tu.ID));
            }
            else
            {
                _ticketID = string.Empty;
            }

            if (x.Status == TaskStatus.Success)
            {
                switch (tu.ID)
                {
                    case "MapXML":
                        var mp = (MapProtocol) tu.Data;
                        // Additional buildings: uType is 2 when already unlocked in the profile, 1
                        // when LastGameLevel has reached AvailableAfterLevel - 1 but the building
                        // was not yet unlocked, and 0 otherwise.
                        foreach (var prop in mp.AdditionalBuildings)
                        {
                            var buildingGO =
                                Instantiate(GetAdditionalBuilingPrefab(prop.Type)) as GameObject;
                            buildingGO.name = "AdditionalBuilding_" + prop.Type;
                            buildingGO.transform.parent = transform;
                            buildingGO.transform.position = new Vector3(prop.Coords.X, prop.Coords.Y,0);
                            
                            // Missing profile keys are filled with false so the indexers below do
                            // not throw for a building type seen for the first time;
                            // AdditionalBuildingsSleepTime and MGEnterTrigger get no such fill and
                            // must already hold prop.Type.
                            if (!ProfileManager.Instance.CurrentProfile.AdditionalBuildingsUnlocked.ContainsKey(prop.Type))
                                ProfileManager.Instance.CurrentProfile.AdditionalBuildingsUnlocked.Add(prop.Type,false);

                            if (!ProfileManager.Instance.CurrentProfile.AdditionalBuildingsUnlockedByStars.ContainsKey(prop.Type))
                                ProfileManager.Instance.CurrentProfile.AdditionalBuildingsUnlockedByStars.Add(prop.Type, false);
                            
                            var uType = 0;
                            // Example: AvailableAfterLevel 5 with LastGameLevel 4 gives 4 >= 4, so
                            // status is true; LastGameLevel 3 gives false.
                            var status = ProfileManager.Instance.CurrentProfile.LastGameLevel >= prop.AvailableAfterLevel - 1;
                            if (ProfileManager.Instance.CurrentProfile.AdditionalBuildingsUnlocked[prop.Type])
                            {
                                uType = 2;
                            }
                            else if(status)
                            {
                                uType = 1;
                            }

                            // Both reachable states are written back as unlocked; for uType 2 the
                            // flag is already true, so only the uType 1 case saves.
                            if (uType == 1 || uType == 2)
                            {
                                if (!ProfileManager.Instance.CurrentProfile.AdditionalBuildingsUnlocked[prop.Type])
                                {
                                    ProfileManager.Instance.CurrentProfile.AdditionalBuildingsUnlocked[prop.Type] = true;
                                    ProfileManager.Instance.SaveProfile();
                                }
                            } 
                                
                                 

                            //Block or unblock building and instantiate timer or locker
                            if (uType == 0 || uType == 1 || ProfileManager.Instance.CurrentProfile.AdditionalBuildingsSleepTime[prop.Type] > 0)
                            {
                                if (ProfileManager.Instance.CurrentProfile.AdditionalBuildingsSleepTime[prop.Type] > 0)
                                {
                                    buildingGO.GetComponent<AdditionalBuilding>().Block(3);
                                    var timer = Instantiate(_prefabSleepTimer) as GameObject;
                                    timer.transform.parent = buildingGO.transform;
                                    timer.transform.localPosition = new Vector3(.05f, .4f, 0);
                                    timer.GetComponent<AdditionalBuildingSleepTimer>().Initialize(prop.Type,
                                        () => { buildingGO.GetComponent<AdditionalBuilding>().Block(0); });
                                }
                                else
                                {
                                    var locker = Instantiate(_prefabBlockingAddBld) as GameObject;
                                    locker.transform.parent = buildingGO.transform;
                                    locker.transform.localPosition = new Vector3(.05f, -.2f, 0);
                                    AdditionalBuildingLock b = locker.GetComponent<AdditionalBuildingLock>();
                                    b.Initialize(uType == 1, prop.Type);

                                    // status false implies uType 0, so only buildings the player
                                    // has not reached yet get Block(2).
                                    if (uType == 0 && status == false)
                                        buildingGO.GetComponent<AdditionalBuilding>().Block(2);
                                }
                            }


                            // Only the Type of each level prize is passed on to the building.
                            var lpx = new int[prop.LevelPrize.Length];
                            for (var i = 0; i < lpx.Length; i++)
                            {
                                lpx[i] = prop.LevelPrize[i].Type;
                            }

                            buildingGO.GetComponent<AdditionalBuilding>().Initialize(prop.EntryPrice, prop.EntryStars,
                                prop.WinGold, prop.LevelTime, prop.SleepTime, prop.Type, lpx);
                            
                            // Marks the first build on which the building is reachable; the
                            // profile flag keeps this from repeating. If several buildings qualify
                            // in one build, the last one in XML order is kept in _mgBuilding.
                            if (!ProfileManager.Instance.CurrentProfile.MGEnterTrigger[prop.Type] && status)
                            {
                                ProfileManager.Instance.CurrentProfile.MGEnterTrigger[prop.Type] = true;
                                _mgBuilding = buildingGO;
                                
                            }
                        }

                        // lvl is the level number running across all buildings, and countPosLvl is
                        // the building's position in BuildingsUnlocked; that list grows with false
                        // entries so it has an element for the current building.
                        var lvl = 0;
                        var countPosLvl = 0;
                        foreach (var prop in mp.Buildings)
                        {
                            var buildingGO =
                                Instantiate(prop.Type == 0 ? _prefabBuilding0 :
                                    prop.Type == 1 ? _prefabBuilding1 : _prefabBuilding2) as GameObject;
                            buildingGO.name = "Building_" + countPosLvl;
                            buildingGO.transform.parent = transform;
                            buildingGO.transform.position = new Vector3(prop.Coords.X, prop.Coords.Y, 0);

                            if (ProfileManager.Instance.CurrentProfile.BuildingsUnlocked.Count <= countPosLvl)
                                ProfileManager.Instance.CurrentProfile.BuildingsUnlocked.Add(false);

                            countPosLvl++;
                            int type;

                            
                            // type is 0 when LastGameLevel is below LevelToUnlock - 1, 2 for a
                            // fresh profile (LastGameLevel -1) or a building already unlocked, and
                            // 1 for one reached but not yet unlocked; types 1 and 2 both leave the
                            // building marked unlocked.
                            if (ProfileManager.Instance.CurrentProfile.LastGameLevel >= prop.LevelToUnlock - 1)
                            {
                                
                                if (ProfileManager.Instance.CurrentProfile.LastGameLevel == -1)
                                    type = 2;
                                else
                                    type = !ProfileManager.Instance.CurrentProfile.BuildingsUnlocked[countPosLvl - 1]
                                        ? 1
                                        : 2;
                            }
                            else
                                type = 0;

                            if (type == 1 || type == 2)
                            {
                                if (!ProfileManager.Instance.CurrentProfile.BuildingsUnlocked[countPosLvl - 1])
                                {
                                    
                                    ProfileManager.Instance.CurrentProfile.BuildingsUnlocked[countPosLvl - 1] = true;
                                    ProfileManager.Instance.SaveProfile();
                                }
                            }


                            // Locked buildings create no level items and do not advance lvl, so
                            // their levels take no numbers.
                            if (type == 0)
                                continue;

                            if (prop.Type == 2) ProfileManager.Instance.CurrentProfile.Ach13_Tavern = true;

                            var l = 0;
                            foreach (var g in prop.Levels)
                            {
                                // In the Trial game type, level items stop after lvl 15: the
                                // marker is put at its saved position and this building's loop
                                // ends, and later buildings hit the same check on their first
                                // level.
                                if (GlobalParameters.gameType.Equals(GameType.Trial) && lvl > 15)
                                {
                                    _markerLevel.transform.position = new Vector3(ProfileManager.Instance.CurrentProfile.MarkerPosX,
                                        ProfileManager.Instance.CurrentProfile.MarkerPosY, 0);
                                    break;
                                }
                                    
                                // An entry with three false star flags is added when the
                                // dictionary holds no more than lvl entries, so entries are
                                // created in level order.
                                if (ProfileManager.Instance.CurrentProfile.LevelStarsCollected.Count <= lvl)
                                    ProfileManager.Instance.CurrentProfile.LevelStarsCollected.Add(lvl,
                                        new List<bool>(3) {false, false, false});


                                var levelItem = Instantiate(_prefabLevelItem) as GameObject;
                                levelItem.name = "Level" + lvl;
                                levelItem.transform.parent = buildingGO.transform;
                                var offsetL = new Vector3(g.Coords.X, g.Coords.Y, 0);
                                levelItem.transform.localPosition = offsetL;

                                // markerType is 0 when not reached, 1 when the next level has just
                                // opened, and 2 when reached. Example with LastGameLevel 4 in a
                                // type 2 building: lvl 3 gets 2, lvl 5 gets 1 (or 2 once
                                // CurrentUnlockedLevel is already 5), lvl 7 gets 0. A type 1
                                // building marks only the next level, with 1; a fresh profile
                                // marks only lvl 0, with 2.
                                var markerType = 0;
                                if (type == 1)
                                    markerType = ProfileManager.Instance.CurrentProfile.LastGameLevel == lvl - 1 ? 1 : 0;
                                else if (type == 2)
                                    if (ProfileManager.Instance.CurrentProfile.LastGameLevel == -1 && lvl == 0)
                                    {
                                        markerType = 2;
                                    }
                                    else if (ProfileManager.Instance.CurrentProfile.LastGameLevel == lvl - 1)
                                        markerType = ProfileManager.Instance.CurrentProfile.CurrentUnlockedLevel ==
                                                     lvl
                                            ? 2
                                            : 1;
                                    else
                                        markerType = ProfileManager.Instance.CurrentProfile.LastGameLevel > lvl - 1
                                            ? 2
                                            : 0;


                            
                                if (markerType != 0) {
                                

                                    // On a fresh profile the marker is placed directly above this
                                    // level and its position saved, without animation.
                                    if (ProfileManager.Instance.CurrentProfile.LastGameLevel == -1)
                                    {
                                        _markerLevel.transform.position = levelItem.transform.position + new Vector3(0,0.87f,0);
                                        ProfileManager.Instance.CurrentProfile.MarkerPosX = _markerLevel.transform.position.x;
                                        ProfileManager.Instance.CurrentProfile.MarkerPosY = _markerLevel.transform.position.y;
                                    }

                                    else if (ProfileManager.Instance.CurrentProfile.LastGameLevel + 1 == lvl)
                                    {
                                        // For the level after the last one played, the marker
                                        // snaps there if the saved position already equals the
                                        // target; otherwise it starts from the saved position and
                                        // is animated, and MoveMarker saves the new position
                                        // straight away.
                                        Vector3 toNewPos = levelItem.transform.position + new Vector3(0,0.87f,0);
                                        if (ProfileManager.Instance.CurrentProfile.MarkerPosX == toNewPos.x &&
                                            ProfileManager.Instance.CurrentProfile.MarkerPosY == toNewPos.y)
                                            _markerLevel.transform.position = toNewPos;
                                        else
                                        {
                                            _markerLevel.transform.position = new Vector3(ProfileManager.Instance.CurrentProfile.MarkerPosX,
                                                ProfileManager.Instance.CurrentProfile.MarkerPosY, 0);
                                            newPos = toNewPos;
                                            MoveMarker(toNewPos);
                                        }
                                    }
                                }

                                // Recording CurrentUnlockedLevel here turns the same level into
                                // markerType 2 on the next build, since the next-level case
                                // compares it with lvl.
                                if (markerType == 1)
                                {
                                    ProfileManager.Instance.CurrentProfile.CurrentUnlockedLevel = lvl;
                                    ProfileManager.Instance.SaveProfile();
                                }

                                var levelScript = levelItem.GetComponent<LevelItem>();
                                // The fourth argument is 0.5 for a building's first level and
                                // grows by 0.5 for each further level, restarting per building;
                                // the fifth is true for a newly reached building.
                                levelScript.Initialize(g, markerType, lvl, (l + 1) * 0.5f,
                                    type == 1, prop.Type);

                                // A collection pickup is shown above each played level whose first
                                // star flag is still false; the prefab is chosen by the level's
                                // collection type, placed 0.9 above the level item at half scale
                                // on the Default layer.
                                if (markerType == 2 &&
                                    ProfileManager.Instance.CurrentProfile.LastGameLevel >= lvl &&
                                    !ProfileManager.Instance.CurrentProfile.LevelStarsCollected[lvl][0])
                                {
                                    var collection = Instantiate(_collections[g.StarsRewards.Collection.Type - 1]) as GameObject;
                                    collection.transform.position = levelScript.transform.position +
                                                                    new Vector3(0f, 0.9f, 0f);
                                    collection.transform.localScale = Vector3.one * 0.5f;
                                    collection.layer = LayerMask.NameToLayer("Default");
                                }

                                l++;
                                lvl++;
                            }

                        }


                        // Bonus info is queued once per profile, only in the Collectors game type
                        // and from unlocked level 16; it is shown from FinishAction.
                        if (!ProfileManager.Instance.CurrentProfile.InfoBonus &&
                            ProfileManager.Instance.CurrentProfile.CurrentUnlockedLevel >= 16 && GlobalParameters.gameType.Equals(GameType.Collectors))
                        {
                            _bonusFlag = true;
                            ProfileManager.Instance.CurrentProfile.InfoBonus = true;
                        }

                       

                        // Chests and animals are parented to new root objects rather than to the
                        // map.
                        var chestsGroup = new GameObject("Chests");
                        for (var i = 0; i < mp.Chests.Length; i++)
                        {
                            var chest = Instantiate(_chestPrefab) as GameObject;
                            chest.transform.position = new Vector3(mp.Chests[i].Coords.X, mp.Chests[i].Coords.Y, 0);
                            chest.transform.parent = chestsGroup.transform;
                            // Each chest gets two conditions: reachable when CurrentUnlockedLevel
                            // >= LevelToUnlock - 1, and a second one true when LevelToUnlock does
                            // not exceed the number of LevelStarsCollected entries. A chest whose
                            // type is already set in WardrobeCollection is made empty.
                            chest.GetComponent<TavernGame.src.Scenes.GameMap.Chest>().Init(mp.Chests[i].Type, ProfileManager.Instance.CurrentProfile.CurrentUnlockedLevel >= mp.Chests[i].LevelToUnlock - 1, mp.Chests[i].LevelToUnlock <= (uint)ProfileManager.Instance.CurrentProfile.LevelStarsCollected.Count());
                            if (ProfileManager.Instance.CurrentProfile.WardrobeCollection[mp.Chests[i].Type])
                                {
                                    chest.GetComponent<TavernGame.src.Scenes.GameMap.Chest>().SetEmpty();
                                }
                        }
                        // Uses the first chest's LevelToUnlock, so the XML must contain at least
                        // one chest; InfoChest is set only when the chest notification's callback
                        // runs.
                        if (!ProfileManager.Instance.CurrentProfile.InfoChest && ProfileManager.Instance.CurrentProfile.CurrentUnlockedLevel >= mp.Chests[0].LevelToUnlock - 1)
                            _chestInfoFlag = true;

                        var animalsGroup = new GameObject("Animals");
                        foreach (var animal in mp.Animals)
                        {
                            // Flip equal to 1 mirrors the sprite.
                            var animalInst = Instantiate(_animalsPrefabs[animal.Type]) as GameObject;
                            animalInst.transform.position = new Vector3(animal.Coords.X, animal.Coords.Y, 0);
                            animalInst.transform.parent = animalsGroup.transform;
                            animalInst.GetComponent<SpriteRenderer>().flipX = animal.Flip == 1;
                        }

                        // Maps each shelf type of the three room types to the star count at which
                        // its upgrade opens, compared below with the profile's Star.
                        var _Star = ProfileManager.Instance.CurrentProfile.Star;
                        var r0 = GlobalParameters.Instance.RoomTypeContent[0];
                        var r1 = GlobalParameters.Instance.RoomTypeContent[1];
                        var r2 = GlobalParameters.Instance.RoomTypeContent[2];
                        Dictionary<ItemsShelfType,int> shopL = new Dictionary<ItemsShelfType,int>(); 
                        shopL.Add(ItemsShelfType.B1Bar, r0.BarCounter.Upgrade.AvailableOnLevel);
                        shopL.Add(ItemsShelfType.B1Chair, r0.Chair.Upgrade.AvailableOnLevel);
                        shopL.Add(ItemsShelfType.B1Entrance, r0.Entrance.Upgrade.AvailableOnLevel);
                        shopL.Add(ItemsShelfType.B1Table, r0.Table.Upgrade.AvailableOnLevel);
                        shopL.Add(ItemsShelfType.B1WallDecor, r0.WallDecoration.Upgrade.AvailableOnLevel);
                        shopL.Add(ItemsShelfType.B1Window, r0.Windows.Upgrade.AvailableOnLevel);
                        shopL.Add(ItemsShelfType.B2Bar, r1.BarCounter.Upgrade.AvailableOnLevel);
                        shopL.Add(ItemsShelfType.B2Chair, r1.Chair.Upgrade.AvailableOnLevel);
                        shopL.Add(ItemsShelfType.B2Entrance, r1.Entrance.Upgrade.AvailableOnLevel);
                        shopL.Add(ItemsShelfType.B2Table, r1.Table.Upgrade.AvailableOnLevel);
                        shopL.Add(ItemsShelfType.B2WallDecor, r1.WallDecoration.Upgrade.AvailableOnLevel);
                        shopL.Add(ItemsShelfType.B2Window, r1.Windows.Upgrade.AvailableOnLevel);
                        shopL.Add(ItemsShelfType.B3Bar, r2.BarCounter.Upgrade.AvailableOnLevel);
                        shopL.Add(ItemsShelfType.B3Chair, r2.Chair.Upgrade.AvailableOnLevel);
                        shopL.Add(ItemsShelfType.B3Entrance, r2.Entrance.Upgrade.AvailableOnLevel);
                        shopL.Add(ItemsShelfType.B3Table, r2.Table.Upgrade.AvailableOnLevel);
                        shopL.Add(ItemsShelfType.B3WallDecor, r2.WallDecoration.Upgrade.AvailableOnLevel);
                        shopL.Add(ItemsShelfType.B3Window, r2.Windows.Upgrade.AvailableOnLevel);

                        foreach (var pair in shopL)
                        {
                            // extraCase lets the B1Chair notice through at tutorial index 19 with
                            // unlocked level 2, whatever the stars. Each shelf type is recorded in
                            // UpgradesNotifications the first time it qualifies, so its piece is
                            // shown once per profile; the key name is copied to a local before the
                            // deferred lambda captures it.
                            var extraCase = pair.Key.Equals(ItemsShelfType.B1Chair) &&
                                             Links.Instance.TutorialManager.GetRealIndex == 19 &&
                                             ProfileManager.Instance.CurrentProfile.CurrentUnlockedLevel == 2;
                            if (extraCase || _Star >= pair.Value)
                            {
                                if (!ProfileManager.Instance.CurrentProfile.UpgradesNotifications.ContainsKey(pair.Key))
                                {
                                    ProfileManager.Instance.CurrentProfile.UpgradesNotifications.Add(pair.Key, true);
                                    string type = pair.Key.ToString();
                                    StartCoroutine(Utils.SecondsMethod(2,() =>
                                    {
                                        Main.CPieceManager.ShowPiece(type);
                                    }));
                                }
                            }
                        }

                        // Saves the changes made above without their own save: new star entries,
                        // MGEnterTrigger, the achievement flag, marker position, InfoBonus and
                        // upgrade notifications.
                        ProfileManager.Instance.SaveProfile();

                        
                        // When LastGameLevel is 48 the marker targets a point offset from the
                        // castle, with the same snap-or-animate rule as for level items.
                        if (ProfileManager.Instance.CurrentProfile.LastGameLevel == 48)
                        {
                            var toNewPos = _castle.transform.position + new Vector3(-1.9f,-3.5f,0f);
                            if ( ProfileManager.Instance.CurrentProfile.MarkerPosX == toNewPos.x &&   ProfileManager.Instance.CurrentProfile.MarkerPosY == toNewPos.y)
                                             _markerLevel.transform.position = toNewPos;
                            else
                            {
                                _markerLevel.transform.position = new Vector3( ProfileManager.Instance.CurrentProfile.MarkerPosX,  ProfileManager.Instance.CurrentProfile.MarkerPosY, 0);
                                newPos = toNewPos;
                                MoveMarker(toNewPos);

                            }
                        }
                        

                        //Castle
                        const int indCastle = 6;
                        // Castle state: castleType is 2 when already unlocked; otherwise 1 when
                        // LastGameLevel is 48, forced back to 0 with Block(4) while
                        // WardrobeCollected is false.
                        if (!ProfileManager.Instance.CurrentProfile.AdditionalBuildingsUnlocked.ContainsKey(indCastle)) 
                            ProfileManager.Instance.CurrentProfile.AdditionalBuildingsUnlocked.Add(indCastle,false);

                        var castleType = 0;
                        _castleProp = mp.Castle;
                        if (ProfileManager.Instance.CurrentProfile.AdditionalBuildingsUnlocked[indCastle])
                        {
                            castleType = 2;
                        }
                        else
                        {
                            if (ProfileManager.Instance.CurrentProfile.LastGameLevel == 48)
                            {
                                castleType = 1;
                            }

                            if (!ProfileManager.Instance.CurrentProfile.WardrobeCollected)
                            {
                                _castle.Block(4);
                                castleType = 0;
                            }
                        } 
                            




                        // Both open states are persisted as unlocked; the opening sound plays only
                        // on the build that first unlocks the castle (castleType 1).
                        if (castleType == 1 || castleType == 2)
                        {
                            if (!ProfileManager.Instance.CurrentProfile.AdditionalBuildingsUnlocked[indCastle])
                            {
                                if (castleType == 1)
                                {
                                    Main.SoundManager.PlaySound(MapSoundsCollection.CastleOpen);
                                }

                                ProfileManager.Instance.CurrentProfile.AdditionalBuildingsUnlocked[indCastle] = true;
                                ProfileManager.Instance.SaveProfile();
                            }
                        }
                        // The wardrobe icon, and so _locker, exists only while the castle was not
                        // yet unlocked; its lock is told whether the castle has just opened.
                        if (castleType == 0 || castleType == 1)
                        {
                            var wardrobeIcon = Instantiate(_wardrobeIconPrefab) as GameObject;
                            wardrobeIcon.transform.parent = _castle.transform;
                            wardrobeIcon.transform.localPosition = new Vector3(.44f, -1.15f, 0f);
                            wardrobeIcon.transform.localScale = new Vector3(1.5f,1.5f,1.5f);
                            _locker = wardrobeIcon.GetComponent<AdditionalBuildingLock>();
                            _locker.Initialize(castleType == 1, 0);
                        }

                        // A locked castle gets Block(2); when WardrobeCollected is false it has
                        // already received Block(4) above, so both calls run in that order.
                        if (castleType != 0)
                            _castle.Initialize(0, 0, 0, 0, indCastle, mp.Castle);
                        else
                            _castle.Block(2);

                        break;
                }
            }
            else
            {
                // A failed load only logs and builds nothing; _ticketID was cleared above if the
                // IDs matched, so BuildMap still goes on.
                Debug.LogException(new Exception("Failt to load " + tu.ID));
            }
        }
        #endregion

        /// <summary>
        /// Types 2 to 5 pick their own prefab; any other value, 1 included, falls back to
        /// _prefabAddB1.
        /// </summary>
        private GameObject GetAdditionalBuilingPrefab(int type)
        {
            if (type == 2) return _prefabAddB2;
            if (type == 3) return _prefabAddB3;
            if (type == 4) return _prefabAddB4;
            if (type == 5) return _prefabAddB5;
            return _prefabAddB1;
        }

        private void ShowNewTypeAlert()
        {
            Main.Notifications.Show(NotificationType.NewType, new Pack
                    {
                        Parameters = new object[]{LocalizatorManager.Instance.GetString(342)}
                    }, () =>
                    {
                    }, false);
        }

        /// <summary>
        /// Shown from FinishAction when _bonusFlag is set; the text is localized string 152 and the
        /// completion callback does nothing.
        /// </summary>
        private void ShowBonusAlert()
        {
            Main.Notifications.Show(NotificationType.NewType, new Pack
                    {
                        Parameters = new object[] { LocalizatorManager.Instance.GetString(152) }
                    }, () =>
                    {
                    }, false);
        }

        /// <summary>
        /// InfoChest is set and saved in the notification's callback, so the chest hint can be
        /// queued again on a later build until that callback has run.
        /// </summary>
        private void ShowChestInfo()
        {
            Main.Notifications.Show(NotificationType.InfoChest, new Pack(), () =>
                    {
                        ProfileManager.Instance.CurrentProfile.InfoChest = true;
                        ProfileManager.Instance.SaveProfile();
                    }, false);
        }

        /// <summary>
        /// Starts an animated marker move. A pending _mgBuilding overrides the requested target
        /// with a point 0.87 above that building, while the requested target stays in newPos for
        /// moveFromMgToLevel. The saved marker position is updated before the tween starts, so a
        /// later build finds it already at the destination.
        /// </summary>
        private void MoveMarker(Vector3 toPos)
        {
            _blockCollider.enabled = true;
            if (_mgBuilding != null) toPos = _mgBuilding.transform.position + new Vector3(0, 0.87f, 0);
            // LevelFx is invoked by name one second in, when the tween's one-second delay ends, so
            // the effect lands under the marker's starting position; renaming LevelFx breaks this
            // call.
            Invoke("LevelFx", 1f);
            ProfileManager.Instance.CurrentProfile.MarkerPosX = toPos.x;
            ProfileManager.Instance.CurrentProfile.MarkerPosY = toPos.y;
            iTween.MoveTo(_markerLevel, iTween.Hash(
                "position", toPos,
                "time", 2f,
                "delay", 1f,
                "easetype", iTween.EaseType.easeOutSine,
                "islocal", false
                , "oncomplete", new Action<object>(xxx =>
                {
                    FinishAction();
                })));
        }

        /// <summary>
        /// Runs after each finished marker tween and handles the deferred work in order: the
        /// mini-game building dialog (clearing _mgBuilding so a later moveFromMgToLevel does not
        /// reopen it), the bonus alert, the shop tutorial step, then the chest hint or the upgrade
        /// tutorial step.
        /// </summary>
        void FinishAction()
        {
            if (_mgBuilding != null)
            {
                _mgBuilding.GetComponent<AdditionalBuilding>().ShowDialog();
                _mgBuilding = null;
            }
            
            if (_bonusFlag)
            {
                ShowBonusAlert();
                _bonusFlag = false;
            }

            // At tutorial index 13 the next tutorial step is shown once, guarded by the profile's
            // _tutorShopFlag.
            if (Links.Instance.TutorialManager.GetRealIndex == 13 &&
                !ProfileManager.Instance.CurrentProfile._tutorShopFlag)
            {
                TutorialManager.Instance.ResetTemp();
                TutorialManager.Instance.ShowNext();
                ProfileManager.Instance.CurrentProfile._tutorShopFlag = true;
                ProfileManager.Instance.SaveProfile();
            }

            
            


            // The chest hint is shown only when no upgrade tutorial step is pending; otherwise
            // that step is shown and its flag cleared, and _chestInfoFlag stays set for a later
            // move.
            if (!ProfileManager.Instance.CurrentProfile._tutorUpgradeFlag)
            {
                if (_chestInfoFlag)
                {
                    ShowChestInfo();
                    _chestInfoFlag = false;
                }
                _blockCollider.enabled = false;

            }
            else
            {
                _blockCollider.enabled = false;
                ProfileManager.Instance.CurrentProfile._tutorUpgradeFlag = false;
                Links.Instance.TutorialManager.ShowNext();
            }
        }

        #region Public Methods

        /// <summary>
        /// Finishes a move that MoveMarker redirected to a mini-game building, by tweening from
        /// there to newPos and calling FinishAction again. It returns at once when newPos.x is
        /// below 1, which includes the default zero vector when no move was requested; it neither
        /// enables the block collider nor plays LevelFx.
        /// </summary>
        public void moveFromMgToLevel()
        {
            if (newPos.x < 1f) return;
            ProfileManager.Instance.CurrentProfile.MarkerPosX = newPos.x;
            ProfileManager.Instance.CurrentProfile.MarkerPosY = newPos.y;
            iTween.MoveTo(_markerLevel, iTween.Hash(
                "position", newPos,
                "time", 2f,
                "delay", 1f,
                "easetype", iTween.EaseType.easeOutSine,
                "islocal", false
                , "oncomplete", new Action<object>(xxx =>
                {
                    FinishAction();
                })));


        }

        /// <summary>
        /// Opens the castle outside the map build: initialises it with the XML data kept in
        /// _castleProp, removes its block, persists the unlock under index 6 and sets the wardrobe
        /// lock to open. It needs OnTaskDone to have run with castleType 0 or 1, since only then is
        /// _locker assigned.
        /// </summary>
        public void UnblockCastle()
        {
            Main.SoundManager.PlaySound(MapSoundsCollection.CastleOpen);
            _castle.Initialize(0, 0, 0, 0, 6, _castleProp);
            _castle.RemoveBlock();
            ProfileManager.Instance.CurrentProfile.AdditionalBuildingsUnlocked[6] = true;
            ProfileManager.Instance.SaveProfile();
            _locker.Initialize(true, 0);
        }
        #endregion

        /// <summary>
        /// Places the level effect 0.87 below the marker, where the level item sits when the marker
        /// rests above it.
        /// </summary>
        private void LevelFx()
        {
            var effect = Instantiate(_prefabLevelFX) as GameObject;
            var pos = _markerLevel.transform.position;
            pos.y -= 0.87f;
            effect.transform.position = pos;
        }
    }   
}
