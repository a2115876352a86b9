/*
 * Static lookup tables that map sound and music enum values to audio file names. There is one
 * table each for interface sounds, world-map sounds, in-room sounds, mini-game sounds and music.
 * All five are built when the class is first used and are read by key. Nothing here loads or plays
 * audio; callers pass the looked-up name on to whatever loads the clip. Each field is public,
 * static and not readonly, so any code can add, replace or reassign entries at run time, and every
 * other reader sees the change.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Tavern.Collections
{
    /// <summary>
    /// Static field initializers run in textual order during type initialization, before the first
    /// access to any member. Each table is filled through Add, so a duplicate key in any table
    /// throws there. That failure then surfaces as a TypeInitializationException on every later use
    /// of the class, not only of the table with the bad entry.
    /// </summary>
    public static class SoundsCollection
    {
        /// <summary>
        /// Interface and level-flow sounds keyed by SystemSoundsCollection: menu buttons, popups,
        /// gold and vegetable changes, shop buttons and end-of-level results. Values are bare file
        /// names with the .ogg extension and no folder, so the folder they come from is chosen by
        /// the caller. Reading a key with no entry through the indexer throws KeyNotFoundException;
        /// TryGetValue returns false instead. A file name can also back a key in another table, for
        /// example map_16.ogg for GuiVegetablesLose here and for ChestOpen in SoundsMapDic. Editing
        /// one of those entries leaves the other key on the old file.
        /// </summary>
        public static Dictionary<SystemSoundsCollection, string> SoundsSystemDic = new Dictionary<SystemSoundsCollection, string>
        {
            {SystemSoundsCollection.VolumeCheck, "menusnd_05.ogg"},
            {SystemSoundsCollection.BtnMouseOver, "menusnd_01.ogg"}, 
            {SystemSoundsCollection.BtnMouseClickDefault, "menusnd_02.ogg"},
            {SystemSoundsCollection.BtnMouseUnclick, "menusnd_11.ogg"}, 
			{SystemSoundsCollection.BtnMouseClickCancel, "menusnd_04.ogg"},
			{SystemSoundsCollection.BtnMouseClickCheckBox, "menusnd_06.ogg"}, 
			{SystemSoundsCollection.PopupWindowDefault, "menusnd_03.ogg"},
			{SystemSoundsCollection.MouseOnAchObject, "menusnd_07.ogg"}, 
			{SystemSoundsCollection.AchSceneOpen, "menusnd_09.ogg"},
            {SystemSoundsCollection.MenuSceneAmbient, "menu_back.ogg"}, 
            {SystemSoundsCollection.GuiElementAppear, "menusnd_10.ogg"}, 
			{SystemSoundsCollection.BtnMouseClickShop, "map_03.ogg"}, 
			{SystemSoundsCollection.BtnMouseClickPause, "map_04.ogg"},
			{SystemSoundsCollection.GuiChestMouseOver, "map_05.ogg"}, 
			{SystemSoundsCollection.GuiChestMouseClick, "map_06.ogg"},
            {SystemSoundsCollection.PopupWindowMgEnd, "map_22.ogg"}, 
            {SystemSoundsCollection.GuiVegetablesLose, "map_16.ogg"},
			{SystemSoundsCollection.GuiGoldLose, "map_17.ogg"}, 
			{SystemSoundsCollection.GuiGoldGet, "map_18.ogg"}, 
			{SystemSoundsCollection.GuiVegetablesGet, "map_21.ogg"},
			{SystemSoundsCollection.PopupWindowInfo, "map_19.ogg"},
            {SystemSoundsCollection.BtnMouseClickNextCollection, "collect_02.ogg"}, 
			{SystemSoundsCollection.BtnMouseClickPlus, "shop_02.ogg"},
			{SystemSoundsCollection.BtnMouseClickMinus, "shop_03.ogg"}, 
			{SystemSoundsCollection.BtnMouseClickBuy, "shop_04.ogg"},
			{SystemSoundsCollection.BtnMouseDownDefault, "shop_05.ogg"}, 
			{SystemSoundsCollection.ShopSelect, "shop_01.ogg"},
			{SystemSoundsCollection.RoomBonusPositive, "bonus_01.ogg"}, 
			{SystemSoundsCollection.RoomBonusNegative, "bonus_02.ogg"},
			{SystemSoundsCollection.GetCollectionPiece, "collect_note_01.ogg"}, 
			{SystemSoundsCollection.GetAchItem, "achiv_note_01.ogg"},
			{SystemSoundsCollection.BadEndLevel, "stuff_13.ogg"},
			{SystemSoundsCollection.GoodEndLevel, "stuff_10.ogg"},
			{SystemSoundsCollection.BadCastleEndLevel,"stuff_16.ogg"},
			{SystemSoundsCollection.LevelEndGetStar, "stuff_11.ogg"},
			{SystemSoundsCollection.LevelEndNoStar, "stuff_12.ogg"},
			{SystemSoundsCollection.ShopBackToMap, "shop_09.ogg"}
        };

        /// <summary>
        /// World-map sounds keyed by MapSoundsCollection: the ambient loop, opening a level or
        /// building, each mini-game entrance and the castle, hovering and pressing level items, the
        /// shop seller, chests and new wardrobe items. The file prefix does not match the table:
        /// ShopSellerSpeech uses shop_07.ogg, and map_ files also appear in SoundsSystemDic. So the
        /// prefix cannot tell which table or enum a file belongs to.
        /// </summary>
        public static Dictionary<MapSoundsCollection, string> SoundsMapDic = new Dictionary<MapSoundsCollection, string>
        {
            {MapSoundsCollection.MapSceneAmbient, "map_back.ogg"},
            {MapSoundsCollection.LevelOpen, "map_07.ogg"},
            {MapSoundsCollection.BuildingOpen, "map_08.ogg"},
            {MapSoundsCollection.MgFarmOpen, "map_09.ogg"},
            {MapSoundsCollection.MgKlondikeOpen, "map_10.ogg"},
            {MapSoundsCollection.MgCarnavalOpen, "map_11.ogg"},
            {MapSoundsCollection.MgPaddockOpen, "map_12.ogg"},
            {MapSoundsCollection.MgDragonsOpen, "map_13.ogg"},
            {MapSoundsCollection.CastleOpen, "map_14.ogg"},
            {MapSoundsCollection.LevelItemOnMouseEnter, "map_15.ogg"},
            {MapSoundsCollection.LevelItemOnItemPress, "map_02.ogg"},
            {MapSoundsCollection.ShopSellerSpeech, "shop_07.ogg"},
            {MapSoundsCollection.ChestOpen, "map_16.ogg"},
            {MapSoundsCollection.WardrobeNewItem, "map_17.ogg"}
        };

        /// <summary>
        /// In-room sounds keyed by RoomSoundsCollection, grouped by source. The waiter comes first
        /// (the Garcon entries), then each customer type (peasant, kid, knight, elite) with enter,
        /// order, food, anger, leave and pay entries. The three bosses and the MusianSong entry
        /// follow, then cooking, seating, payment, star and mess sounds. Not every customer type
        /// has every action: kids add cry and candy entries, and each boss has only one to three
        /// entries. The stars use three separate keys, GetStar1 to GetStar3, each with its own
        /// file.
        /// </summary>
        public static Dictionary<RoomSoundsCollection, string> SoundsRoomDic = new Dictionary<RoomSoundsCollection, string>
        {
            {RoomSoundsCollection.GarconGetOrder, "mh_01.ogg"},
            {RoomSoundsCollection.GarconGiveCookOrder, "mh_02.ogg"},
            {RoomSoundsCollection.GarconTakeFood, "mh_03.ogg"},
            {RoomSoundsCollection.GarconTakeSnacks, "mh_04.ogg"},
            {RoomSoundsCollection.GarconTakeCandy, "mh_05.ogg"},
            {RoomSoundsCollection.GarconTakeMessKiller, "mh_06.ogg"},
            {RoomSoundsCollection.GarconGiveFood, "mh_07.ogg"},
            {RoomSoundsCollection.GarconWrongFood, "mh_08.ogg"},
            {RoomSoundsCollection.GarconThrowLeftovers, "mh_09.ogg"},
            {RoomSoundsCollection.GarconCleanMess, "mh_10.ogg"},
            {RoomSoundsCollection.PeasantEnterRoom, "farmers_01.ogg"},
            {RoomSoundsCollection.PeasantReadyToOrder, "farmers_02.ogg"},
            {RoomSoundsCollection.PeasantGetFood, "farmers_03.ogg"},
            {RoomSoundsCollection.PeasantAnger, "farmers_04.ogg"},
            {RoomSoundsCollection.PeasantLeaveHappy, "farmers_05.ogg"},
            {RoomSoundsCollection.PeasantLeaveUnpleased, "farmers_06.ogg"},
            {RoomSoundsCollection.PeasantReadyToPay, "farmers_07.ogg"},
            {RoomSoundsCollection.MusianSong, "mus_song.ogg"},
            {RoomSoundsCollection.KidEnterRoom, "baby_01.ogg"},
            {RoomSoundsCollection.KidReadyToOrder, "baby_02.ogg"},
            {RoomSoundsCollection.KidGetFood, "baby_03.ogg"},
            {RoomSoundsCollection.KidAnger, "baby_04.ogg"},
            {RoomSoundsCollection.KidCry, "baby_05.ogg"},
            {RoomSoundsCollection.KidGetCandy, "baby_06.ogg"},
            {RoomSoundsCollection.KidLeaveHappy, "baby_07.ogg"},
            {RoomSoundsCollection.KidLeaveUnpleased, "baby_08.ogg"},
            {RoomSoundsCollection.KidReadyToPay, "baby_09.ogg"},
            {RoomSoundsCollection.KnightEnterRoom, "knight_01.ogg"},
            {RoomSoundsCollection.KnightReadyToOrder, "knight_02.ogg"},
            {RoomSoundsCollection.KnightGetFood, "knight_03.ogg"},
            {RoomSoundsCollection.KnightAnger, "knight_04.ogg"},
            {RoomSoundsCollection.KnightLeaveHappy, "knight_05.ogg"},
            {RoomSoundsCollection.KnightLeaveUnpleased, "knight_06.ogg"},
            {RoomSoundsCollection.KnightReadyToPay, "knight_07.ogg"},
            {RoomSoundsCollection.EliteEnterRoom, "jet_set_01.ogg"},
            {RoomSoundsCollection.EliteReadyToOrder, "jet_set_02.ogg"},
            {RoomSoundsCollection.EliteGetFood, "jet_set_03.ogg"},
            {RoomSoundsCollection.EliteAnger, "jet_set_04.ogg"},
            {RoomSoundsCollection.EliteLeaveHappy, "jet_set_05.ogg"},
            {RoomSoundsCollection.EliteLeaveUnpleased, "jet_set_07.ogg"},
            {RoomSoundsCollection.EliteReadyToPay, "jet_set_06.ogg"},
            {RoomSoundsCollection.Boss1ReadyToOrder, "robber_01.ogg"},
            {RoomSoundsCollection.Boss1Anger, "robber_02.ogg"},
            {RoomSoundsCollection.Boss1ReadyToPay, "robber_03.ogg"},
            {RoomSoundsCollection.Boss2Action, "naughty_01.ogg"},
            {RoomSoundsCollection.Boss3Teleport, "thief_01.ogg"},
            {RoomSoundsCollection.Boss3Action, "thief_02.ogg"},

            {RoomSoundsCollection.CookWorking, "stuff_01.ogg"},
            {RoomSoundsCollection.BarTwisterRotate, "stuff_02.ogg"},
            {RoomSoundsCollection.FoodIsReady, "food_rdy_01.ogg"},

            {RoomSoundsCollection.CustomerSitTable, "stuff_03.ogg"},
            {RoomSoundsCollection.CustomerSitBench, "stuff_04.ogg"},
            {RoomSoundsCollection.DragonAction, "stuff_05.ogg"},
            {RoomSoundsCollection.CustomerHitTable, "stuff_06.ogg"},
            {RoomSoundsCollection.MoneyCoinOnTable, "pay_01.ogg"},
            {RoomSoundsCollection.GetStar1, "stuff_07.ogg"},
            {RoomSoundsCollection.GetStar2, "stuff_08.ogg"},
            {RoomSoundsCollection.GetStar3, "stuff_09.ogg"},
            {RoomSoundsCollection.CastleBarFill, "stuff_15.ogg"},
            {RoomSoundsCollection.TableMess, "stuff_16.ogg"},
            {RoomSoundsCollection.Boss1Hit, "boss_punch.ogg"}
        };

        /// <summary>
        /// Mini-game sounds keyed by MiniGamesSoundCollection, in one block per game: farm,
        /// Klondike mine, carnival, paddock, dragons' cave and kitchen. Each block has its own
        /// ambient entry, such as FarmAmbient or KitchenAmbient. TimerCountdown sits in the farm
        /// block and uses a farm_ file, but its name carries no game prefix. Kitchen file names are
        /// not zero-padded (pot_1, not pot_01). The comma after the last entry is accepted by the
        /// collection initializer.
        /// </summary>
        public static Dictionary<MiniGamesSoundCollection, string> MGSoundsDic = new Dictionary<MiniGamesSoundCollection, string>
        {
            {MiniGamesSoundCollection.FarmAmbient, "farm_08.ogg"},
            {MiniGamesSoundCollection.FarmLineConnect, "farm_01.ogg"},
            {MiniGamesSoundCollection.FarmVegetableLineDestroy, "farm_02.ogg"},
            {MiniGamesSoundCollection.FarmVegetableCounterFill, "farm_03.ogg"},
            {MiniGamesSoundCollection.FarmCactusLineDestroy, "farm_04.ogg"},
            {MiniGamesSoundCollection.FarmFlowerLineDestroy, "farm_05.ogg"},
            {MiniGamesSoundCollection.FarmOnVegetableUnit, "farm_06.ogg"},
            {MiniGamesSoundCollection.TimerCountdown, "farm_07.ogg"},

            {MiniGamesSoundCollection.KlondikeWheels, "mine_01.ogg"},
            {MiniGamesSoundCollection.KlondikeHookSwing, "mine_02.ogg"},
            {MiniGamesSoundCollection.KlondikeHookMoveDown, "mine_03.ogg"},
            {MiniGamesSoundCollection.KlondikeHookHitGold1, "mine_04.ogg"},
            {MiniGamesSoundCollection.KlondikeHookHitGold2, "mine_05.ogg"},
            {MiniGamesSoundCollection.KlondikeHookHitGold3, "mine_06.ogg"},
            {MiniGamesSoundCollection.KlondikeHookHitStone, "mine_07.ogg"},
            {MiniGamesSoundCollection.KlondikeHookHitResin, "mine_08.ogg"},
            {MiniGamesSoundCollection.KlondikeHookHitBomb, "mine_09.ogg"},
            {MiniGamesSoundCollection.KlondikeHookMoveUp, "mine_10.ogg"},
            {MiniGamesSoundCollection.KlondikeMoneyForGold, "mine_11.ogg"},
            {MiniGamesSoundCollection.KlondikeAmbient, "mine_12.ogg"},

            {MiniGamesSoundCollection.CarnivalPopcornLaunch, "carnival_01.ogg"},
            {MiniGamesSoundCollection.CarnivalHoneyLaunch, "carnival_02.ogg"},
            {MiniGamesSoundCollection.CarnivalMeatLaunch, "carnival_03.ogg"},
            {MiniGamesSoundCollection.CarnivalLoseLife, "carnival_04.ogg"},
            {MiniGamesSoundCollection.CarnivalPopcornReady, "carnival_05.ogg"},
            {MiniGamesSoundCollection.CarnivalHoneyReady, "carnival_06.ogg"},
            {MiniGamesSoundCollection.CarnivalMeatReady, "carnival_07.ogg"},
            {MiniGamesSoundCollection.CarnivalAmbient, "carnival_08.ogg"},

            {MiniGamesSoundCollection.PaddockItemSelect, "yard_01.ogg"},
            {MiniGamesSoundCollection.PaddockSwitchItem, "yard_02.ogg"},
            {MiniGamesSoundCollection.PaddockCattleBlow, "yard_03.ogg"},
            {MiniGamesSoundCollection.PaddockDogBlow, "yard_04.ogg"},
            {MiniGamesSoundCollection.PaddockCatBlow, "yard_05.ogg"},
            {MiniGamesSoundCollection.PaddockItemCreated, "yard_06.ogg"},
            {MiniGamesSoundCollection.PaddockUnitAdd, "yard_08.ogg"},
            {MiniGamesSoundCollection.PaddockAmbient, "yard_09.ogg"},

            {MiniGamesSoundCollection.DragonsHeadAppear, "cave_01.ogg"},
            {MiniGamesSoundCollection.DragonsHeadHiding, "cave_02.ogg"},
            {MiniGamesSoundCollection.DragonsEarsMove, "cave_03.ogg"},
            {MiniGamesSoundCollection.DragonsGunMove, "cave_04.ogg"},
            {MiniGamesSoundCollection.DragonsGunBurning, "cave_05.ogg"},
            {MiniGamesSoundCollection.DragonsGunShot, "cave_06.ogg"},
            {MiniGamesSoundCollection.DragonsMissleHitDragon, "cave_08.ogg"},
            {MiniGamesSoundCollection.DragonsMissleMiss, "cave_09.ogg"},
            {MiniGamesSoundCollection.DragonsCounter, "cave_10.ogg"},
            {MiniGamesSoundCollection.DragonsAmbient, "cave_11.ogg"},

            {MiniGamesSoundCollection.KitchenAmbient, "pot_1.ogg"},
            {MiniGamesSoundCollection.KitchenOpenDish, "pot_2.ogg"},
            {MiniGamesSoundCollection.KitchenCloseDish, "pot_3.ogg"},
            {MiniGamesSoundCollection.KitchenMatchItems, "pot_4.ogg"},
            {MiniGamesSoundCollection.KitchenItemsInBoiler, "pot_5.ogg"},
            {MiniGamesSoundCollection.KitchenBoilerClose, "pot_6.ogg"},
            {MiniGamesSoundCollection.KitchenBoilerOpen, "pot_7.ogg"},
            {MiniGamesSoundCollection.KitchenNextLevel, "pot_8.ogg"},
            {MiniGamesSoundCollection.KitchenOverDish, "pot_9.ogg"},
        };

        /// <summary>
        /// Music keyed by MusicCollection: the main menu, one theme per establishment (Eatery,
        /// BarrelHouse, Tavern, Castle), the intro, boss enter and done movies, the castle entry,
        /// the ending and seven bonus songs. The bonus songs differ from every other value in this
        /// class: they are .mp3 files with a relative Bonus/ folder in the name. Code that turns
        /// these strings into paths therefore meets both extensions and both flat and nested names.
        /// </summary>
        public static Dictionary<MusicCollection, string> MusicDic = new Dictionary<MusicCollection, string>
        {
            {MusicCollection.MainMenu, "main_theme.ogg"},
            {MusicCollection.Eatery, "theme_01.ogg"},
            {MusicCollection.BarrelHouse, "theme_02.ogg"}, 
            {MusicCollection.Tavern, "theme_03.ogg"}, 
            {MusicCollection.Castle, "theme_04.ogg"},
            {MusicCollection.MovieIntro, "intro_01.ogg"}, 
            {MusicCollection.MovieBoss1Enter, "robber_in_01.ogg"},
            {MusicCollection.MovieBoss1Done, "robber_out_01.ogg"}, 
            {MusicCollection.MovieBoss2Enter, "naughty_in_01.ogg"},
            {MusicCollection.MovieBoss2Done, "naughty_out_01.ogg"}, 
            {MusicCollection.MovieBoss3Enter, "thief_in_01.ogg"},
            {MusicCollection.MovieBoss3Done, "thief_out_01.ogg"}, 
            {MusicCollection.MovieCastleEnter, "castle_in_01.ogg"},
            {MusicCollection.MovieTheEnd, "grand_finale_01.ogg"},
            {MusicCollection.BonusSong1,"Bonus/bonus_song_1.mp3"},
            {MusicCollection.BonusSong2,"Bonus/bonus_song_2.mp3"},
            {MusicCollection.BonusSong3,"Bonus/bonus_song_3.mp3"},
            {MusicCollection.BonusSong4,"Bonus/bonus_song_4.mp3"},
            {MusicCollection.BonusSong5,"Bonus/bonus_song_5.mp3"},
            {MusicCollection.BonusSong6,"Bonus/bonus_song_6.mp3"},
            {MusicCollection.BonusSong7,"Bonus/bonus_song_7.mp3"}
        };
    }
}
