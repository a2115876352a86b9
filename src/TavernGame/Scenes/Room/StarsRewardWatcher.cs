/*
 * Tracks one level's progress toward three stars and writes the outcome into the player profile.
 * InitializeStarsRewardWatcher must come first: it loads the level settings, copies the profile's
 * star flags into _starsCurrent, prepares the progress bar, and moves the player's gold into
 * GoldReserv so that Gold counts only this level. GoldChange then tests that gold against three
 * thresholds. Customer-leave notices are counted against the total from CustomersGenerationDone,
 * and when every customer has left, LevelEnds saves stars and achievements and shows a summary
 * whose callback picks the next scene. OnDestroy runs once, returns the reserved gold and drops
 * the listeners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using eSavca.Observer;
using Tavern.Collections;
using Tavern.Common.EventSystem;
using Tavern.Common.EventSystem.Streams;
using Tavern.Common.Notifications;
using Tavern.Common.Unity.Threading;
using Tavern.Common.Unity.Utils;
using Tavern.Core.Profiler;
using Tavern.Core.Resources;
using Tavern.Core.Resources.XmlProtocols;
using UnityEngine;
using Utils = Tavern.Common.Unity.Utils.Utils;

namespace TavernGame.Scenes.Room
{
    class StarsRewardWatcher : MonoBehaviour
    {
        /// <summary>
        /// Counts of customers that left happy or unpleased; LevelEnds fires when their sum equals
        /// _totalCustomers.
        /// </summary>
        private int _customersLeavedHappy;
        private int _customersLeavedUnpleased;
        /// <summary>
        /// Stays 0 until Level:CustomersGenerationDone supplies the customer total.
        /// </summary>
        private int _totalCustomers;
        /// <summary>
        /// Gold thresholds for stars one, two and three, read from GlobalParameters.Parameters[4],
        /// [5] and [6] at initialization.
        /// </summary>
        private int _goldToCollect;
        private int _goldToCollect2;
        private int _goldToCollect3;
        /// <summary>
        /// Index into the profile's LevelStarsCollected and key into its Collections; the summary
        /// shows this value plus one.
        /// </summary>
        private int _levelNumber;
        private int _buildingType;
        /// <summary>
        /// 0 means the first star is a gold bag. Any other value is a collection type, and on such
        /// a level the first star also raises CollectionPieceCatch.
        /// </summary>
        private int _collectionLevelType;
        /// <summary>
        /// Filled only on a collection level whose first star is still open; otherwise it keeps its
        /// empty initial value.
        /// </summary>
        private string _collectionPieceName = string.Empty;
        /// <summary>
        /// Set by BossLevelInform and never cleared, so it gates the boss achievement for the rest
        /// of this object's life.
        /// </summary>
        private bool _isBossLevel;

        private int _starsCollectedDuringLevel; //Used to calc after a level, how many stars for ALL levels...
        private object _collectionPiece;
        /// <summary>
        /// Null until InitializeStarsRewardWatcher fills it, so GoldChange handling depends on that
        /// event having come first.
        /// </summary>
        private bool[] _starsCurrent; //Если это значение == true, то teh star IS collected ;)

        /// <summary>
        /// True while a caught collection piece sits in the profile before the level is confirmed;
        /// OnDestroy removes the piece if this is still set.
        /// </summary>
        private bool _tempCPieceGive;
        /// <summary>
        /// Lets OnDestroy run its body once, since LevelEnds calls it directly and Unity calls it
        /// again on destruction.
        /// </summary>
        private bool _avoidOnDestroyMethod;

        /// <summary>
        /// Listeners are attached in Start, so events raised before this component's Start are not
        /// received.
        /// </summary>
        private void Start()
        {
            GameStream.AddEventListener(GameStreamEvent.InitializeStarsRewardWatcher, OnStreamEvent);
            GameStream.AddEventListener(GameStreamEvent.KillStarsRewardWatcher, OnStreamEvent);
            // OnEventHandler serves both GlobalParameters and ProfileManager notifications, which
            // it tells apart only by their type string.
            GlobalParameters.Instance.AddEventListener(OnEventHandler);
            ProfileManager.Instance.AddEventListener(OnEventHandler);
            GameStream.AddEventListener(GameStreamEvent.Cheats_WinLevel, OnStreamEvent);
            GameStream.AddEventListener(GameStreamEvent.BossLevelInform, OnStreamEvent);
        }

        private void OnStreamEvent(BaseEvent e)
        {
            object eventData = ((StreamEvent)e).Data;

            switch ((GameStreamEvent)e.Type)
            {
                case GameStreamEvent.BossLevelInform:
                    _isBossLevel = true;
                    break;

                case GameStreamEvent.InitializeStarsRewardWatcher:
                    // Parameters is read by position: [1] level, [2] building type, [3] a
                    // TypeAttribute whose Type picks gold or collection, [4] to [6] the three gold
                    // thresholds.
                    _levelNumber = (int)GlobalParameters.Instance.Parameters[1];
                    _goldToCollect = (int)GlobalParameters.Instance.Parameters[4];
                    _goldToCollect2 = (int)GlobalParameters.Instance.Parameters[5];
                    _goldToCollect3 = (int)GlobalParameters.Instance.Parameters[6];
                    _buildingType = (int)GlobalParameters.Instance.Parameters[2];
                    _collectionLevelType = ((TypeAttribute)GlobalParameters.Instance.Parameters[3]).Type;

                    // Copies the three saved flags, so stars won during the run change only
                    // _starsCurrent until LevelEnds writes them back.
                    _starsCurrent = new[] { ProfileManager.Instance.CurrentProfile.LevelStarsCollected[_levelNumber][0], ProfileManager.Instance.CurrentProfile.LevelStarsCollected[_levelNumber][1], ProfileManager.Instance.CurrentProfile.LevelStarsCollected[_levelNumber][2] };
                    
                    // A star already saved shows as "Star" from the start; otherwise the first
                    // slot shows a money bag or, on a collection level, the next piece.
                    if(ProfileManager.Instance.CurrentProfile.LevelStarsCollected[_levelNumber][0]) //Уже собрана
                    {
                        Main.GuiElements.GetLevelProgressBar.InitContainer1("Star", _goldToCollect);
                    }
                    else
                    { //have to catch
                        if(_collectionLevelType == 0)
                        { //coin is next
                            Main.GuiElements.GetLevelProgressBar.InitContainer1("MoneyBag1", _goldToCollect);
                        }
                        else
                        { //Collection level
                            // Numbering example: with two profile entries of collection type 3, n
                            // becomes 3 and the piece name is "c3.3".
                            int n = ProfileManager.Instance.CurrentProfile.Collections.Count(item => item.Value.CollectionType == _collectionLevelType);
                            n++;
                            _collectionPieceName = "c" + _collectionLevelType + "." + n;
                            Main.GuiElements.GetLevelProgressBar.InitContainer1(_collectionPieceName, _goldToCollect);
                        }
                    }

                    if(ProfileManager.Instance.CurrentProfile.LevelStarsCollected[_levelNumber][1])
                    {
                        Main.GuiElements.GetLevelProgressBar.InitContainer2("Star", _goldToCollect2);
                    }
                    else
                    {
                        Main.GuiElements.GetLevelProgressBar.InitContainer2("MoneyBag2", _goldToCollect2);
                    }

                    if(ProfileManager.Instance.CurrentProfile.LevelStarsCollected[_levelNumber][2])
                    {
                        Main.GuiElements.GetLevelProgressBar.InitContainer3("Star", _goldToCollect3);
                    }
                    else
                    {
                        Main.GuiElements.GetLevelProgressBar.InitContainer3("MoneyBag3", _goldToCollect3);
                    }

                    // Runs after all three containers are configured.
                    Main.GuiElements.GetLevelProgressBar.Initialize();
                 
                    // Parks the player's gold and zeroes Gold, so later GoldChange values are this
                    // level's earnings alone; OnDestroy adds GoldReserv back.
                    ProfileManager.Instance.CurrentProfile.GoldReserv = ProfileManager.Instance.CurrentProfile.Gold; //Reserv gold
                    ProfileManager.Instance.CurrentProfile.Gold = 0; //Чтобы считать для этого конкретного уровня голду...
                    break;

                case GameStreamEvent.KillStarsRewardWatcher:
                    // Destroying the object leads Unity to call OnDestroy, which restores reserved
                    // gold and unsubscribes.
                    Destroy(gameObject);
                    break;

                case GameStreamEvent.Cheats_WinLevel:

                    // On a collection level whose number has no Collections entry yet, the cheat
                    // still flags the piece as caught.
                    if (_collectionLevelType > 0 && !ProfileManager.Instance.CurrentProfile.Collections.ContainsKey(_levelNumber))
                    {
                        GlobalParameters.Instance.CollectionPieceCatch = true; //Catch a collection piece AND give the star, even when cheats!
                    }
                    // Cleared so that a piece added earlier by Level:CollectionCatch stays in the
                    // profile when OnDestroy runs.
                    _tempCPieceGive = false;

                    // Counts only stars not yet saved. For example, saved flags true, false, false
                    // give 2, and then all three flags are set to true.
                    _starsCollectedDuringLevel = 0;
                    _starsCollectedDuringLevel += ProfileManager.Instance.CurrentProfile.LevelStarsCollected[_levelNumber][0] ? 0 : 1;
                    _starsCollectedDuringLevel += ProfileManager.Instance.CurrentProfile.LevelStarsCollected[_levelNumber][1] ? 0 : 1;
                    _starsCollectedDuringLevel += ProfileManager.Instance.CurrentProfile.LevelStarsCollected[_levelNumber][2] ? 0 : 1;

                    ProfileManager.Instance.CurrentProfile.LevelStarsCollected[_levelNumber][0] = true;
                    ProfileManager.Instance.CurrentProfile.LevelStarsCollected[_levelNumber][1] = true;
                    ProfileManager.Instance.CurrentProfile.LevelStarsCollected[_levelNumber][2] = true;
                    ProfileManager.Instance.CurrentProfile.Star += _starsCollectedDuringLevel;

                    // Set here unconditionally, whereas LevelEnds sets it only when the first star
                    // is held.
                    ProfileManager.Instance.CurrentProfile.LastGameLevel = _levelNumber;
                    ProfileManager.Instance.SaveProfile();

                    //Cat video if neccesary:
                    bool starsExist = _starsCollectedDuringLevel > 0;
                    // Counts only on a boss level where at least one new star was won, so
                    // replaying a finished boss level adds nothing.
                    if (_isBossLevel && starsExist) //Первый достижение - убить 3-х боссов (победить уровень)
                    {
                        ProfileManager.Instance.CurrentProfile.Ach1_Bosses++;
                        ProfileManager.Instance.SaveProfile();
                    }

                    // Levels 15, 31 and 47 may first play a one-time boss video. The matching
                    // PlayVideoBoss flag is cleared when it plays. The Action placed in
                    // VideoSceneParams, when invoked, loads Map and two seconds later adds a
                    // ticket part and saves.
                    switch (_levelNumber)
                    {
                        case 15:

                            if (ProfileManager.Instance.CurrentProfile.PlayVideoBoss1 && starsExist)
                            {
                                ProfileManager.Instance.CurrentProfile.PlayVideoBoss1 = false;
                                GlobalParameters.Instance.VideoSceneParams = new object[]
                                {
                                    "Video/Boss1Done",
                                    MusicCollection.MovieBoss1Done,
                                    new Action(() =>
                                    {
                                        Main.ScenesManager.LoadScene("Map");
                                        UnityThread.GetInstance.MainMono.StartCoroutine(Utils.SecondsMethod(2, () =>
                                        {
                                            ProfileManager.Instance.CurrentProfile.Ach2_TicketParts++;
                                            ProfileManager.Instance.SaveProfile();
                                        }));
                                    }), 
                                    true,
                                    VideoType.Boss1Done
                                };
                                // VideoSceneParams is filled before this load, because that shared
                                // object carries the video path, music, finish action and video
                                // type.
                                Main.ScenesManager.LoadScene("VideoPlayer");
                            }
                            else
                            {
                                // Without a pending video, or when no new star was won, the player
                                // goes straight to the map.
                                Main.ScenesManager.LoadScene("Map");
                            }

                            break;

                        // Same pattern as level 15, using the second boss video and its flag.
                        case 31:

                            if (ProfileManager.Instance.CurrentProfile.PlayVideoBoss2 && starsExist)
                            {
                                ProfileManager.Instance.CurrentProfile.PlayVideoBoss2 = false;
                                GlobalParameters.Instance.VideoSceneParams = new object[]
                                {
                                    "Video/Boss2Done",
                                    MusicCollection.MovieBoss2Done,
                                    new Action(() =>
                                    {
                                        Main.ScenesManager.LoadScene("Map");
                                        UnityThread.GetInstance.MainMono.StartCoroutine(Utils.SecondsMethod(2, () =>
                                        {
                                            ProfileManager.Instance.CurrentProfile.Ach2_TicketParts++;
                                            ProfileManager.Instance.SaveProfile();
                                        }));
                                    }),
                                    true,
                                    VideoType.Boss2Done
                                };
                                Main.ScenesManager.LoadScene("VideoPlayer");
                            }
                            else
                            {
                                Main.ScenesManager.LoadScene("Map");
                            }

                            break;

                        // Same pattern as level 15, using the third boss video and its flag.
                        case 47:

                            if (ProfileManager.Instance.CurrentProfile.PlayVideoBoss3 && starsExist)
                            {
                                ProfileManager.Instance.CurrentProfile.PlayVideoBoss3 = false;
                                GlobalParameters.Instance.VideoSceneParams = new object[]
                                {
                                    "Video/Boss3Done",
                                    MusicCollection.MovieBoss3Done,
                                    new Action(() =>
                                    {
                                        Main.ScenesManager.LoadScene("Map");
                                        UnityThread.GetInstance.MainMono.StartCoroutine(Utils.SecondsMethod(2, () =>
                                        {
                                            ProfileManager.Instance.CurrentProfile.Ach2_TicketParts++;
                                            ProfileManager.Instance.SaveProfile();
                                        }));
                                    }),
                                    true,
                                    VideoType.Boss3Done
                                };
                                Main.ScenesManager.LoadScene("VideoPlayer");
                            }
                            else
                            {
                                Main.ScenesManager.LoadScene("Map");
                            }

                            break;

                        // Every other level returns to the map with no video.
                        default:
                            Main.ScenesManager.LoadScene("Map");
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Handles the string-typed notifications from GlobalParameters and ProfileManager.
        /// </summary>
        private void OnEventHandler(object sender, ERespond e)
        {
            EBase eventObject = e;

            switch (eventObject.Type)
            {
                // Until this arrives the total is 0, so no leave count can equal it.
                case "Level:CustomersGenerationDone":
                    _totalCustomers = (int)e.Data;
                    break;

                case "Level:CustomerLeaveHappy":
                    _customersLeavedHappy += 1;
                    // LevelEnds runs when both counts add up to the total, for example a total of
                    // 10 with 7 happy and 3 unpleased; once the sum passes the total it cannot
                    // match again.
                    if (_totalCustomers == _customersLeavedHappy + _customersLeavedUnpleased) LevelEnds();
                    break;

                case "Level:CustomerLeaveUnpleased":
                    _customersLeavedUnpleased += 1;
                    if (_totalCustomers == _customersLeavedHappy + _customersLeavedUnpleased) LevelEnds();
                    break;

                case "Level:CollectionCatch":
                    // The piece is the player's at once and shown; OnDestroy takes it back unless
                    // the level ends.
                    _tempCPieceGive = true;
                    ProfileManager.Instance.CurrentProfile.Collections.Add(_levelNumber, (Tavern.Core.Profiler.Data.User.CollectionByLevel)e.Data);
                    // The notification receives the piece data and an empty callback.
                    Main.Notifications.Show(NotificationType.OnCollectionPiece, new Pack { Parameters = new object[] { e.Data } }, () => { });
                    break;

                case "GoldChange":
                    // This is the level's earnings only, because Gold was zeroed at
                    // initialization.
                    int gold = (int)e.Data;
                    Main.GuiElements.GetLevelProgressBar.UpdateBar(gold);
                    
                    // Each threshold is tested separately, so one GoldChange can light several
                    // stars. With thresholds 100, 200 and 300, a value of 250 turns stars 1 and 2.
                    // A star already true, whether saved or won earlier this run, is skipped, so
                    // it is never counted twice.
                    if (gold >= _goldToCollect && !_starsCurrent[0])
                    {
                        _starsCurrent[0] = true;
                        // On a collection level, reaching the first star also raises
                        // CollectionPieceCatch in GlobalParameters.
                        if(_collectionLevelType > 0) GlobalParameters.Instance.CollectionPieceCatch = true; //if 0 then gold, not collection piece!
                        _starsCollectedDuringLevel++;
                        Main.GuiElements.GetLevelProgressBar.TurnToStar(1);
                    }
                    if (gold >= _goldToCollect2 && !_starsCurrent[1])
                    {
                        _starsCurrent[1] = true;
                        _starsCollectedDuringLevel++;
                        Main.GuiElements.GetLevelProgressBar.TurnToStar(2);
                    }
                    if (gold >= _goldToCollect3 && !_starsCurrent[2])
                    {
                        _starsCurrent[2] = true;
                        _starsCollectedDuringLevel++;
                        Main.GuiElements.GetLevelProgressBar.TurnToStar(3);
                    }
                    break;
            }
        }

        /// <summary>
        /// The flag makes every call after the first return at once, whether the first came from
        /// LevelEnds or from Unity.
        /// </summary>
        private void OnDestroy()
        {
            if (_avoidOnDestroyMethod) return;
            _avoidOnDestroyMethod = true;
            
            // A piece that was caught but not confirmed by LevelEnds or the cheat is taken back
            // out of the profile.
            if (_tempCPieceGive)
            {
                _tempCPieceGive = false;
                ProfileManager.Instance.CurrentProfile.Collections.Remove(_levelNumber);
            }

            GlobalParameters.Instance.RemoveEventListener(OnEventHandler);
            GameStream.RemoveEventListener(GameStreamEvent.InitializeStarsRewardWatcher, OnStreamEvent);
            GameStream.RemoveEventListener(GameStreamEvent.KillStarsRewardWatcher, OnStreamEvent);
            GameStream.RemoveEventListener(GameStreamEvent.Cheats_WinLevel, OnStreamEvent);
            GameStream.RemoveEventListener(GameStreamEvent.BossLevelInform, OnStreamEvent);
            ProfileManager.Instance.RemoveEventListener(OnEventHandler);

            // Leaves the profile with its pre-level gold plus this level's earnings; LevelEnds
            // reads the earnings into a local before calling here.
            ProfileManager.Instance.CurrentProfile.Gold += ProfileManager.Instance.CurrentProfile.GoldReserv;
            ProfileManager.Instance.CurrentProfile.GoldReserv = 0;
            ProfileManager.Instance.SaveProfile();
        }

        /// <summary>
        /// Finishes the level: writes the run's star flags, queues achievement increments, runs
        /// OnDestroy to restore gold and unsubscribe, saves, then shows the summary.
        /// </summary>
        void LevelEnds()
        {
            _tempCPieceGive = false;
            ProfileManager.Instance.CurrentProfile.LevelStarsCollected[_levelNumber][0] = _starsCurrent[0]; //It can be we collected star in TWO goes :)
            ProfileManager.Instance.CurrentProfile.LevelStarsCollected[_levelNumber][1] = _starsCurrent[1];
            ProfileManager.Instance.CurrentProfile.LevelStarsCollected[_levelNumber][2] = _starsCurrent[2];
            // A level where no customer left unpleased counts toward Ach11; this and the Ach6
            // increment both run half a second later on MainMono.
            if(_customersLeavedUnpleased == 0)
            {
                UnityThread.GetInstance.MainMono.StartCoroutine(Utils.SecondsMethod(0.5f, () =>
                {
                    ProfileManager.Instance.CurrentProfile.Ach11_LevelsNoClientLose++;
                }));
            }
            UnityThread.GetInstance.MainMono.StartCoroutine(Utils.SecondsMethod(0.5f, () =>
            {
                ProfileManager.Instance.CurrentProfile.Ach6_Stars += _starsCollectedDuringLevel;
            }));

            // Read before OnDestroy adds the reserved gold back, so the summary shows this level's
            // earnings alone.
            int gold = ProfileManager.Instance.CurrentProfile.Gold;
            // Called directly so that gold is restored and listeners are removed now; the guard
            // flag turns Unity's later call into a no-op.
            OnDestroy();
            ProfileManager.Instance.CurrentProfile.Star += _starsCollectedDuringLevel;
            // Advances only when the first star is held, whether it was won now or in an earlier
            // run.
            if (ProfileManager.Instance.CurrentProfile.LevelStarsCollected[_levelNumber][0])
            {
                ProfileManager.Instance.CurrentProfile.LastGameLevel = _levelNumber;
            }
            ProfileManager.Instance.SaveProfile();
            // Passed by position: shown level number, second threshold, happy and unpleased
            // counts, earned gold, three star flags, building type, first threshold (or -1 on
            // collection levels), third threshold.
            Main.Notifications.Show(NotificationType.LevelEnd, new Pack
            {
                Parameters = new object[]
                {
                    _levelNumber + 1, _goldToCollect2, _customersLeavedHappy,
                    _customersLeavedUnpleased, gold,
                    ProfileManager.Instance.CurrentProfile.LevelStarsCollected[_levelNumber][0],
                    ProfileManager.Instance.CurrentProfile.LevelStarsCollected[_levelNumber][1],
                    ProfileManager.Instance.CurrentProfile.LevelStarsCollected[_levelNumber][2], _buildingType,
                    _collectionLevelType == 0 ? _goldToCollect : -1, _goldToCollect3
                }
            }, () =>
            {
                    // Runs from the summary's callback; it applies the same boss achievement and
                    // scene choice as the Cheats_WinLevel case.
                    bool starsExist = _starsCollectedDuringLevel > 0;
                    if (_isBossLevel && starsExist) //Первый достижение - убить 3-х боссов (победить уровень)
                    {
                        ProfileManager.Instance.CurrentProfile.Ach1_Bosses++;
                        ProfileManager.Instance.SaveProfile();
                    }

                    // The branches for levels 15, 31 and 47 match those in the Cheats_WinLevel
                    // case, each playing its boss video at most once.
                    switch (_levelNumber)
                    {
                        case 15:

                            if (ProfileManager.Instance.CurrentProfile.PlayVideoBoss1 && starsExist)
                            {
                                ProfileManager.Instance.CurrentProfile.PlayVideoBoss1 = false;
                                GlobalParameters.Instance.VideoSceneParams = new object[]
                                {
                                    "Video/Boss1Done",
                                    MusicCollection.MovieBoss1Done,
                                    new Action(() =>
                                    {
                                        Main.ScenesManager.LoadScene("Map");
                                        UnityThread.GetInstance.MainMono.StartCoroutine(Utils.SecondsMethod(2, () =>
                                        {
                                            ProfileManager.Instance.CurrentProfile.Ach2_TicketParts++;
                                            ProfileManager.Instance.SaveProfile();
                                        }));
                                    }),
                                    true,
                                    VideoType.Boss1Done
                                };
                                Main.ScenesManager.LoadScene("VideoPlayer");
                            }
                            else
                            {
                                Main.ScenesManager.LoadScene("Map");
                            }

                            break;

                        case 31:

                            if (ProfileManager.Instance.CurrentProfile.PlayVideoBoss2 && starsExist)
                            {
                                ProfileManager.Instance.CurrentProfile.PlayVideoBoss2 = false;
                                GlobalParameters.Instance.VideoSceneParams = new object[]
                                {
                                    "Video/Boss2Done",
                                    MusicCollection.MovieBoss2Done,
                                    new Action(() =>
                                    {
                                        Main.ScenesManager.LoadScene("Map");
                                        UnityThread.GetInstance.MainMono.StartCoroutine(Utils.SecondsMethod(2, () =>
                                        {
                                            ProfileManager.Instance.CurrentProfile.Ach2_TicketParts++;
                                            ProfileManager.Instance.SaveProfile();
                                        }));
                                    }),
                                    true,
                                    VideoType.Boss2Done
                                };
                                Main.ScenesManager.LoadScene("VideoPlayer");
                            }
                            else
                            {
                                Main.ScenesManager.LoadScene("Map");
                            }

                            break;

                        case 47:

                            if (ProfileManager.Instance.CurrentProfile.PlayVideoBoss3 && starsExist)
                            {
                                ProfileManager.Instance.CurrentProfile.PlayVideoBoss3 = false;
                                GlobalParameters.Instance.VideoSceneParams = new object[]
                                {
                                    "Video/Boss3Done",
                                    MusicCollection.MovieBoss3Done,
                                    new Action(() =>
                                    {
                                        Main.ScenesManager.LoadScene("Map");
                                        UnityThread.GetInstance.MainMono.StartCoroutine(Utils.SecondsMethod(2, () =>
                                        {
                                            ProfileManager.Instance.CurrentProfile.Ach2_TicketParts++;
                                            ProfileManager.Instance.SaveProfile();
                                        }));
                                    }),
                                    true,
                                    VideoType.Boss3Done
                                };
                                Main.ScenesManager.LoadScene("VideoPlayer");
                            }
                            else
                            {
                                Main.ScenesManager.LoadScene("Map");
                            }

                            break;

                        default:
                            Main.ScenesManager.LoadScene("Map");
                            break;
                    }
            }, false);
        }
    }
}
