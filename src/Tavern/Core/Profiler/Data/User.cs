/*
 * Holds one player's saved progress in a single serializable object. It covers resources, level
 * and star progress, room and building unlock tables, info and tutorial flags, Ach counters and
 * the carnival and minigame tables. ProfileManager keeps the loaded instance as CurrentProfile and
 * writes it to the player's save file. Most properties report each change by dispatching a named
 * ERespond through ProfileManager.Instance, and the resource setters first pick a gain or loss
 * sound by comparing the old and new amounts. The constructor seeds the keyed tables with fixed
 * keys, so lookups by those keys find entries from the first load of a fresh profile.
 */
using System;
using Tavern.Collections;
using System.Collections.Generic;
using Tavern.Common.Links;
using TavernGame.Scenes.Shop;
using Tavern.Common.Notifications;
using Tavern.Core.Localizator;

namespace Tavern.Core.Profiler.Data
{
    /// <summary>
    /// ProfileManager passes whole instances of this class to BinarySerializer for the player's
    /// .save file and casts the deserialized data back to it, so the fields below are what each
    /// save holds.
    /// </summary>
    [Serializable()]
    public class User
    {
        /// <summary>
        /// Keyed by room index. The constructor creates rooms 0, 1 and 2, each with the same six
        /// UpgradableObjects entries set to false, so an index outside 0–2 has no entry until one
        /// is added.
        /// </summary>
        public Dictionary<int, Dictionary<UpgradableObjects, bool>> RoomUpgrades;

        /// <summary>
        /// Индекс последнего пройденного уровня
        /// </summary>
        private int _gameLevel;

        /// <summary>
        /// Коллекции
        /// </summary>
        public Dictionary<int, CollectionByLevel> Collections;

        /// <summary>
        /// Текущий открытый уровень
        /// </summary>
        public int CurrentUnlockedLevel;

        /// <summary>
        /// Written only through the Gold property, which plays a sound and dispatches GoldChange.
        /// </summary>
        private int _gold;
        private int _star;

        /// <summary>
        /// Each of these backing fields is written through its property. The setter compares the
        /// old and new amounts to pick a sound and dispatches its change event only when the amount
        /// really differs.
        /// </summary>
        private int _tomato;
        private int _corn;
        private int _carrots;
        private int _cheese;
        private int _egg;
        private int _meat;


        /// <summary>
        /// Starts as an empty list, so reading any index fails until entries have been added.
        /// </summary>
        public List<bool> BuildingsUnlocked;

        /// <summary>
        /// Starts empty, as does AdditionalBuildingsUnlocked below, so a lookup needs a prior add
        /// or a ContainsKey check.
        /// </summary>
        public Dictionary<int, bool> AdditionalBuildingsUnlockedByStars;

        public Dictionary<int, bool> AdditionalBuildingsUnlocked;

        /// <summary>
        /// The constructor gives keys 1 to 5, each with 0, unlike the two unlock tables above,
        /// which start empty.
        /// </summary>
        public Dictionary<int, int> AdditionalBuildingsSleepTime;

        /// <summary>
        /// Starts empty. Each level key maps to its own list of star flags.
        /// </summary>
        public Dictionary<int, List<bool>> LevelStarsCollected;

        public int ShopCurrentUpgBuiding;

        /// <summary>
        /// Stored with the rest of the profile, so these scroll and marker positions carry over
        /// between sessions.
        /// </summary>
        public float MapCurrentScrollX;
        public float MarkerPosX;
        public float MarkerPosY;
        /// <summary>
        /// Starts empty and is keyed by ItemsShelfType.
        /// </summary>
        public Dictionary<ItemsShelfType, bool> UpgradesNotifications;

        /// <summary>
        /// Play Video intro flag
        /// </summary>
        public bool PlayVideoIntro = true;

        /// <summary>
        /// Play boss1 video 
        /// </summary>
        public bool PlayVideoBoss1 = true;
        /// <summary>
        /// Play boss2 video 
        /// </summary>
        public bool PlayVideoBoss2 = true;
        /// <summary>
        /// Play boss3 video 
        /// </summary>
        public bool PlayVideoBoss3 = true;
        /// <summary>
        /// Play endpart video 
        /// </summary>
        public bool PlayVideoEndPart = true;

        #region Ach Data

        /// <summary>
        /// Ach 1 data
        /// </summary>
        private int _ach1Int;

        /// <summary>
        /// Ach 2 data
        /// </summary>
        private int _achTicketParts;

        /// <summary>
        /// Ach 2 data
        /// </summary>
        private int _achWardrobeTicket;

        /// <summary>
        /// Ach 3 data
        /// </summary>
        private bool _ach3Done;

        /// <summary>
        /// Ach 4 data
        /// </summary>
        private int _ach4CollectedItems;

        /// <summary>
        /// Ach 5 data
        /// </summary>
        private int _ach5Int;

        /// <summary>
        /// Ach 6 data
        /// </summary>
        private int _ach6Int;

        /// <summary>
        /// Ach 7 data
        /// </summary>
        private bool _ach7Bool;

        /// <summary>
        /// Ach 8 data
        /// </summary>
        private int _ach8Int;

        /// <summary>
        /// Ach 9 data
        /// </summary>
        private bool _ach9Bool;

        /// <summary>
        /// Ach 10 data
        /// </summary>
        private int _ach10Int;

        /// <summary>
        /// Ach 11 data
        /// </summary>
        private int _ach11Int;

        /// <summary>
        /// Ach 12 data
        /// </summary>
        private int _ach12Int;

        /// <summary>
        /// Ach 13 data
        /// </summary>
        private bool _ach13Bool;

        /// <summary>
        /// Ach 14 data
        /// </summary>
        private bool _ach14Bool;

        /// <summary>
        /// Ach 15 data
        /// </summary>
        private bool _ach15Bool;

        #endregion

        #region Tutorial data

        /// <summary>
        /// Tutorial data
        /// </summary>
        private int _tutorialIndex;

        //---------------------------------------- совершение первой покупки
        public bool _tutorShopFlag = false;
        //---------------------------------------- Совершение первого апгрейда переменная
        public bool _tutorUpgradeFlag = false;

        #endregion

        #region Info data

        /// <summary>
        /// None of the Info flags is set in the constructor, so each starts false on a new profile.
        /// </summary>
        public bool InfoPeasant;
        public bool InfoKid;
        public bool InfoElite;
        public bool InfoKnight;
        public bool InfoBoss1;
        public bool InfoBoss2;
        public bool InfoBoss3;
        public bool InfoBench;
        public bool InfoCollection;
        public bool InfoMusician;
        public bool InfoRoyalParty;
        public bool InfoChest;
        public bool InfoMess;
        public bool InfoBonus;
        public bool InfoWardrobe;

        #endregion

        #region Minigames Data

        /// <summary>
        /// Main level flag min game enter trigger
        /// </summary>
        public Dictionary<int, bool> MGEnterTrigger;

        /// <summary>
        /// Main level flag min game show help trigger
        /// </summary>
        public Dictionary<int, bool> MGShowHelpTrigger;

        /// <summary>
        /// Wardrobe collection data
        /// </summary>
        public Dictionary<int, bool> WardrobeCollection;

        /// <summary>
        /// Wardrobe collection data
        /// </summary>
        public bool WardrobeCollected;

        /// <summary>
        /// Cheat
        /// </summary>
        public bool Cheat;

        /// <summary>
        /// Current trigger tab
        /// </summary>
        public int CurrentBonusTab;

        /// <summary>
        /// Carnaval tab flag trigger
        /// </summary>
        public bool CarnivalTabTrigger;

        /// <summary>
        /// Is Carnaval level flag trigger
        /// </summary>
        public bool isCarnivalLevel;

        /// <summary>
        /// Bonus game flag
        /// </summary>
        public bool BonusMiniGameTrigger;

        /// <summary>
        /// Is level unlocked flag
        /// </summary>
        public Dictionary<int, bool> CarnavalUnlockTriggers;

        /// <summary>
        /// Hearts unlock triggers
        /// </summary>
        public Dictionary<int, bool[]> CarnavalHeartsUnlockTriggers;

        /// <summary>
        /// Volume
        /// </summary>
        public float BonusMusicVolume;

        /// <summary>
        /// Levels hearts collected
        /// </summary>
        public Dictionary<int, int> CarnavalLevelHearts;

        /// <summary>
        /// Carnaval level unlocked
        /// </summary>
        public int CarnavalLevelUnlocked;
        #endregion


        /// <summary>
        /// These also start false. They sit outside the Info region but are saved the same way.
        /// </summary>
        public bool InfoBarrelUnlock;
        public bool InfoTavernUnlock;

        /// <summary>
        /// Sets _gameLevel to -1 and fills each keyed table with its starting entries. Fields not
        /// assigned here keep their defaults: 0, false or null, unless they are initialized at
        /// declaration, like the PlayVideo flags, which start true.
        /// </summary>
        public User() {
            // The three room entries are identical, and each room holds its own dictionary, so
            // upgrading one room does not touch the others.
            RoomUpgrades = new Dictionary<int, Dictionary<UpgradableObjects, bool>>()
            {
                {0, new Dictionary<UpgradableObjects, bool>()
                {
                    {UpgradableObjects.Chair, false},
                    {UpgradableObjects.Table, false},
                    {UpgradableObjects.Bar, false},
                    {UpgradableObjects.Entrance, false},
                    {UpgradableObjects.WallDecor, false},
                    {UpgradableObjects.Window, false}
                }},
                {1, new Dictionary<UpgradableObjects, bool>()
                {
                    {UpgradableObjects.Chair, false},
                    {UpgradableObjects.Table, false},
                    {UpgradableObjects.Bar, false},
                    {UpgradableObjects.Entrance, false},
                    {UpgradableObjects.WallDecor, false},
                    {UpgradableObjects.Window, false}
                }},
                {2, new Dictionary<UpgradableObjects, bool>()
                {
                    {UpgradableObjects.Chair, false},
                    {UpgradableObjects.Table, false},
                    {UpgradableObjects.Bar, false},
                    {UpgradableObjects.Entrance, false},
                    {UpgradableObjects.WallDecor, false},
                    {UpgradableObjects.Window, false}
                }}
            };
            // -1 marks that no level has been passed. Because LastGameLevel only ever raises the
            // value, any index of 0 or higher is accepted as the first one.
            _gameLevel = -1;
            Collections = new Dictionary<int, CollectionByLevel>();
            BuildingsUnlocked = new List<bool>();
            AdditionalBuildingsUnlockedByStars = new Dictionary<int, bool>();
            AdditionalBuildingsUnlocked = new Dictionary<int, bool>();
            // Sleep times start at 0 for buildings 1 to 5.
            AdditionalBuildingsSleepTime = new Dictionary<int, int>()
            {
                { 1, 0 },
                { 2, 0 },
                { 3, 0 },
                { 4, 0 },
                { 5, 0 }
            };
            LevelStarsCollected = new Dictionary<int, List<bool>>();
            UpgradesNotifications = new Dictionary<ItemsShelfType, bool>();

            // Entry triggers exist for keys 1 to 5, all false.
            MGEnterTrigger = new Dictionary<int, bool>()
            {
                { 1, false},
                { 2, false},
                { 3, false},
                { 4, false},
                { 5, false}
            };
            // Help triggers start empty, unlike MGEnterTrigger, so lookups here need an add first.
            MGShowHelpTrigger = new Dictionary<int, bool>();
            // Nine wardrobe slots, keys 1 to 9, all starting uncollected.
            WardrobeCollection = new Dictionary<int, bool>()
            {
                { 1, false },
                { 2, false },
                { 3, false },
                { 4, false },
                { 5, false },
                { 6, false},
                { 7, false},
                { 8, false},
                { 9, false}
            };
            // Key 1 starts false and keys 2 to 8 start true.
            CarnavalUnlockTriggers = new Dictionary<int, bool>()
            {
                { 1, false },
                { 2, true },
                { 3, true },
                { 4, true },
                { 5, true },
                { 6, true},
                { 7, true},
                { 8, true}
            };
            // Each of the eight keys gets its own array of three true flags, so changing one
            // level's array leaves the others unchanged.
            CarnavalHeartsUnlockTriggers = new Dictionary<int, bool[]>()
            {
                { 1, new []{ true, true, true } },
                { 2, new []{ true, true, true } },
                { 3, new []{ true, true, true } },
                { 4, new []{ true, true, true } },
                { 5, new []{ true, true, true } },
                { 6, new []{ true, true, true } },
                { 7, new []{ true, true, true } },
                { 8, new []{ true, true, true } }
            };
            // Starts at 0.5, the midpoint of the 0–1 range.
            BonusMusicVolume = 0.5f;
            // Heart counts for keys 1 to 8 start at 0. Ach15_Carnival reads this table and
            // completes only when every entry is exactly 3.
            CarnavalLevelHearts = new Dictionary<int, int>()
            {
                {1, 0},
                {2, 0},
                {3, 0},
                {4, 0},
                {5, 0},
                {6, 0},
                {7, 0},
                {8, 0}
            };
            // Starts at 1.
            CarnavalLevelUnlocked = 1;

        }

        /// <summary>
        /// Структура данных коллекции
        /// </summary>
        [Serializable()]
        public struct CollectionByLevel
        {
            /// <summary>
            /// Номер коллекции
            /// </summary>
            public int CollectionType;
            /// <summary>
            /// Номер детали
            /// </summary>
            public int PieceNumber;
        }

        /// <summary>
        /// Свойство для получения и инвалидации индекса "последнего пройденного уровня"
        /// </summary>
        public int LastGameLevel
        {
            get
            {
                return _gameLevel;
            }
            set
            {
                // Only a higher index is stored. With 4 stored, setting 2 leaves 4 and setting 5
                // stores 5, so the value can never be lowered through this property.
                if (_gameLevel < value)
                    _gameLevel = value;
            }
        }

        /// <summary>
        /// Золото игрока
        /// </summary>
        public int Gold
        {
            get
            {
                return _gold;
            }
            set
            {
                // A failing sound call is ignored, so the new amount is still stored and sent.
                try
                {
                    // The sound depends on the direction of change. Going from 10 to 15 plays
                    // GuiGoldGet, 15 to 10 plays GuiGoldLose, and an equal value plays nothing.
                    if (_gold < value)
                    {
                        Links.Instance.Main.PlaySound(SystemSoundsCollection.GuiGoldGet);
                    }
                    else if (_gold > value)
                    {
                        Links.Instance.Main.PlaySound(SystemSoundsCollection.GuiGoldLose);
                    }
                }
                catch (Exception)
                {
                }

                _gold = value;
                // Unlike the food setters, GoldChange is dispatched on every assignment, even when
                // the amount is unchanged.
                ProfileManager.Instance.DispatchEvent(new eSavca.Observer.ERespond("GoldChange", _gold));
            }
        }

        /// <summary>
        /// Gold for add to gold value on save resume
        /// </summary>
        public int GoldReserv { get; set; }

        /// <summary>
        /// Количество звезд
        /// </summary>
        public int Star
        {
            get
            {
                return _star;
            }
            set
            {
                // There is no sound and no equality check here, so every assignment dispatches
                // StarChange with the new count.
                _star = value;
                ProfileManager.Instance.DispatchEvent(new eSavca.Observer.ERespond("StarChange", _star));
            }
        }

        /// <summary>
        /// Количество томатов
        /// </summary>
        public int Tomato
        {
            get
            {
                return _tomato;
            }
            set
            {
                // The old amount is captured first, because both the sound choice and the event
                // check compare against it after _tomato has been overwritten.
                int currentTomato = _tomato;
                if (currentTomato < value)
                {
                    Links.Instance.Main.PlaySound(SystemSoundsCollection.GuiVegetablesGet, true);
                }
                else if (currentTomato > value)
                {
                    Links.Instance.Main.PlaySound(SystemSoundsCollection.GuiVegetablesLose, true);
                }
                _tomato = value;
                // Only a real change dispatches TomatoChange. Assigning the same amount plays no
                // sound and sends no event.
                if (currentTomato != _tomato)
                    ProfileManager.Instance.DispatchEvent(new eSavca.Observer.ERespond("TomatoChange", _tomato));
            }
        }

        /// <summary>
        /// Количество кукурузы
        /// </summary>
        public int Corn
        {
            get
            {
                return _corn;
            }
            set
            {
                // Follows the Tomato pattern: vegetable get or lose sound by direction, then
                // CornChange only if the amount changed.
                int currentCorn = _corn;
                if (currentCorn < value)
                {
                    Links.Instance.Main.PlaySound(SystemSoundsCollection.GuiVegetablesGet, true);
                }
                else if (currentCorn > value)
                {
                    Links.Instance.Main.PlaySound(SystemSoundsCollection.GuiVegetablesLose, true);
                }
                _corn = value;
                if (currentCorn != _corn)
                    ProfileManager.Instance.DispatchEvent(new eSavca.Observer.ERespond("CornChange", _corn));
            }
        }

        /// <summary>
        /// Количество морковок
        /// </summary>
        public int Carrots
        {
            get
            {
                return _carrots;
            }
            set
            {
                // Follows the same pattern and dispatches CarrotsChange when the amount differs.
                int currentCarrots = _carrots;
                if (currentCarrots < value)
                { 
                    Links.Instance.Main.PlaySound(SystemSoundsCollection.GuiVegetablesGet, true);
                }
                else if (currentCarrots > value)
                { 
                    Links.Instance.Main.PlaySound(SystemSoundsCollection.GuiVegetablesLose, true);
                }
                _carrots = value;

                if (currentCarrots != _carrots)
                    ProfileManager.Instance.DispatchEvent(new eSavca.Observer.ERespond("CarrotsChange", _carrots));
            }
        }

        /// <summary>
        /// Количество сыра
        /// </summary>
        public int Cheese
        {
            get
            {
                return _cheese;
            }
            set
            {
                // Cheese also uses the vegetable sounds and dispatches CheeseChange only on a real
                // change.
                int currentCheese = _cheese;
                if (currentCheese < value)
                {
                    Links.Instance.Main.PlaySound(SystemSoundsCollection.GuiVegetablesGet, true);
                }
                else if (currentCheese > value)
                {
                    Links.Instance.Main.PlaySound(SystemSoundsCollection.GuiVegetablesLose, true);
                }
                _cheese = value;
                if (currentCheese != _cheese)
                    ProfileManager.Instance.DispatchEvent(new eSavca.Observer.ERespond("CheeseChange", _cheese));
            }
        }

        /// <summary>
        /// Количество яиц
        /// </summary>
        public int Egg
        {
            get
            {
                return _egg;
            }
            set
            {
                // Follows the same pattern and dispatches EggChange when the amount differs.
                int currentEgg = _egg;
                if (currentEgg < value)
                {
                    Links.Instance.Main.PlaySound(SystemSoundsCollection.GuiVegetablesGet, true);
                }
                else if (currentEgg > value)
                {
                    Links.Instance.Main.PlaySound(SystemSoundsCollection.GuiVegetablesLose, true);
                }
                _egg = value;
                if (currentEgg != _egg)
                    ProfileManager.Instance.DispatchEvent(new eSavca.Observer.ERespond("EggChange", _egg));
            }
        }

        /// <summary>
        /// Мясо игрока
        /// </summary>
        public int Meat
        {
            get
            {
                return _meat;
            }
            set
            {
                // Meat plays the same vegetable sounds as the other foods, and MeatChange is sent
                // only when the amount differs.
                int currentMeat = _meat;
                if (currentMeat < value)
                {
                    Links.Instance.Main.PlaySound(SystemSoundsCollection.GuiVegetablesGet, true);
                }
                else if (currentMeat > value)
                {
                    Links.Instance.Main.PlaySound(SystemSoundsCollection.GuiVegetablesLose, true);
                }
                _meat = value;
                if (currentMeat != _meat)
                    ProfileManager.Instance.DispatchEvent(new eSavca.Observer.ERespond("MeatChange", _meat));
            }
        }

        #region Ach

        /// <summary>
        /// Ach 1 data
        /// </summary>
        public int Ach1_Bosses
        {
            get
            {
                return _ach1Int;
            }
            set
            {
                // Every assignment dispatches an event named by AchTypes.Ach1.ToString() with the
                // new count, including repeats of the same value.
                _ach1Int = value;
                ProfileManager.Instance.DispatchEvent(new eSavca.Observer.ERespond(AchTypes.Ach1.ToString(), _ach1Int));
            }
        }

        /// <summary>
        /// Ach 2 data
        /// </summary>
        public int Ach2_TicketParts
        {
            get
            {
                return _achTicketParts;
            }
            set
            {
                // Each assignment, whatever its value, also increments Ach2_WardrobeTicket by one,
                // which dispatches the Ach2 event. WardrobeChange then carries 10 when at least 2
                // parts are held and -1 otherwise: setting 1 sends -1, and setting 2 or more sends
                // 10.
                _achTicketParts = value;
                Ach2_WardrobeTicket++;
                ProfileManager.Instance.DispatchEvent(new eSavca.Observer.ERespond("WardrobeChange", _achTicketParts >= 2 ? 10 : -1));
            }
        }

        /// <summary>
       /// Ach 2 data
       /// </summary>
        public int Ach2_WardrobeTicket
        {
            get
            {
                return _achWardrobeTicket;
            }
            set
            {
                // Assigned directly, or stepped by one from each Ach2_TicketParts assignment.
                // Either way the Ach2 event carries the new total.
                _achWardrobeTicket = value;
                ProfileManager.Instance.DispatchEvent(new eSavca.Observer.ERespond(AchTypes.Ach2.ToString(), _achWardrobeTicket));
            }
        }

        /// <summary>
        /// Ach 3 data
        /// </summary>
        public bool Ach3_Done
        {
            get
            {
                return _ach3Done;
            }
            set
            {
                // A one-way latch: only a change from false to true stores the value and
                // dispatches the Ach3 event. Assigning false later, or true again, does nothing,
                // so the flag cannot be cleared through this property.
                if (value && !_ach3Done)
                {
                    _ach3Done = value;
                    ProfileManager.Instance.DispatchEvent(new eSavca.Observer.ERespond(AchTypes.Ach3.ToString()));
                }
            }
        }

        /// <summary>
        /// Ach 4 data
        /// </summary>
        public int Ach4_CollectedItems
        {
            get
            {
                return _ach4CollectedItems;
            }
            set
            {
                // Dispatches the Ach4 event with the count on every assignment.
                _ach4CollectedItems = value;
                ProfileManager.Instance.DispatchEvent(new eSavca.Observer.ERespond(AchTypes.Ach4.ToString(), _ach4CollectedItems));
            }
        }

        /// <summary>
        /// Ach 5 data
        /// </summary>
        public int Ach5_MoneySpent
        {
            get
            {
                return _ach5Int;
            }
            set
            {
                // Dispatches the Ach5 event with the new total on every assignment, changed or
                // not.
                _ach5Int = value;
                ProfileManager.Instance.DispatchEvent(new eSavca.Observer.ERespond(AchTypes.Ach5.ToString(), _ach5Int));
            }
        }

        /// <summary>
        /// Ach 6 data
        /// </summary>
        public int Ach6_Stars
        {
            get
            {
                return _ach6Int;
            }
            set
            {
                // Dispatches the Ach6 event with the new count. This counter is separate from
                // Star, which fires StarChange.
                _ach6Int = value;
                ProfileManager.Instance.DispatchEvent(new eSavca.Observer.ERespond(AchTypes.Ach6.ToString(), _ach6Int));
            }
        }

        /// <summary>
        /// Ach 7 data
        /// </summary>
        public bool Ach7_Tutorial
        {
            get
            {
                return _ach7Bool;
            }
            set
            {
                // Latches like Ach3_Done. It is also set from TutorialCurrentIndex, whose false
                // assignments are ignored here.
                if (value && !_ach7Bool)
                {
                    _ach7Bool = value;
                    ProfileManager.Instance.DispatchEvent(new eSavca.Observer.ERespond(AchTypes.Ach7.ToString()));
                }
            }
        }

        /// <summary>
        /// Ach 8 data
        /// </summary>
        public int Ach8_ServClients
        {
            get
            {
                return _ach8Int;
            }
            set
            {
                // Dispatches the Ach8 event with the new count on each assignment.
                _ach8Int = value;
                ProfileManager.Instance.DispatchEvent(new eSavca.Observer.ERespond(AchTypes.Ach8.ToString(), _ach8Int));
            }
        }

        /// <summary>
        /// Ach 9 data
        /// </summary>
        public bool Ach9_KlondikeGold
        {
            get
            {
                return _ach9Bool;
            }
            set
            {
                // Latches like Ach3_Done: only the first change to true sends the Ach9 event.
                if (value && !_ach9Bool)
                {
                    _ach9Bool = value;
                    ProfileManager.Instance.DispatchEvent(new eSavca.Observer.ERespond(AchTypes.Ach9.ToString()));
                }
            }
        }

        /// <summary>
        /// Ach 10 data
        /// </summary>
        public int Ach10_Dragons
        {
            get
            {
                return _ach10Int;
            }
            set
            {
                // Dispatches the Ach10 event with the count on every assignment.
                _ach10Int = value;
                ProfileManager.Instance.DispatchEvent(new eSavca.Observer.ERespond(AchTypes.Ach10.ToString(), _ach10Int));
            }
        }

        /// <summary>
        /// Ach 11 data
        /// </summary>
        public int Ach11_LevelsNoClientLose
        {
            get
            {
                return _ach11Int;
            }
            set
            {
                // Dispatches the Ach11 event with the new count on every assignment.
                _ach11Int = value;
                ProfileManager.Instance.DispatchEvent(new eSavca.Observer.ERespond(AchTypes.Ach11.ToString(), _ach11Int));
            }
        }

        /// <summary>
        /// Ach 12 data
        /// </summary>
        public int Ach12_BuyUprades
        {
            get
            {
                return _ach12Int;
            }
            set
            {
                // Dispatches the Ach12 event with the new count on every assignment.
                _ach12Int = value;
                ProfileManager.Instance.DispatchEvent(new eSavca.Observer.ERespond(AchTypes.Ach12.ToString(), _ach12Int));
            }
        }

        /// <summary>
        /// Ach 13 data
        /// </summary>
        public bool Ach13_Tavern
        {
            get
            {
                return _ach13Bool;
            }
            set
            {
                // Latches like Ach3_Done: only the first change to true stores it and sends the
                // Ach13 event.
                if (value && !_ach13Bool)
                {
                    _ach13Bool = value;
                    ProfileManager.Instance.DispatchEvent(new eSavca.Observer.ERespond(AchTypes.Ach13.ToString()));
                }
            }
        }

        /// <summary>
        /// Ach 14 data
        /// </summary>
        public bool Ach14_PlayMusic
        {
            get
            {
                return _ach14Bool;
            }
            set
            {
                // Latches like Ach3_Done, sending the Ach14 event only once.
                if (value && !_ach14Bool)
                {
                    _ach14Bool = value;
                    ProfileManager.Instance.DispatchEvent(new eSavca.Observer.ERespond(AchTypes.Ach14.ToString()));
                }
            }
        }

        /// <summary>
        /// Ach 15 data
        /// </summary>
        public bool Ach15_Carnival
        {
            get
            {
                return _ach15Bool;
            }
            set
            {
                // The assigned value is not used. flag starts true and stays true only if every
                // CarnavalLevelHearts entry equals 3: hearts of 3 on all eight levels give true,
                // while one level at 2 gives false.
                bool flag = true;
                foreach (var level in this.CarnavalLevelHearts)
                {
                    flag = flag && level.Value == 3;
                }

                // Because value is overwritten by the check, any assignment, even false, completes
                // this Ach once all hearts are 3, and no assignment completes it before then.
                value = flag;

                // Latches like Ach3_Done, so the Ach15 event is sent at most once.
                if (value && !_ach15Bool)
                {
                    _ach15Bool = value;
                    ProfileManager.Instance.DispatchEvent(new eSavca.Observer.ERespond(AchTypes.Ach15.ToString()));
                }
            }
        }

        #endregion

        #region Tutorial data

        /// <summary>
        /// Tutorial current index
        /// </summary>
        public int TutorialCurrentIndex
        {
            get
            {
                return _tutorialIndex;
            }

            set
            {
                // Setting -1 after a positive index marks the tutorial Ach as done. For example, 4
                // then -1 latches Ach7_Tutorial, while -1 from 0 assigns false, which the latch
                // ignores. The check has to read _tutorialIndex before the next statement
                // overwrites it.
                Ach7_Tutorial = value == -1 && _tutorialIndex > 0;
                _tutorialIndex = value;
            }
        }

        #endregion
    }
}
