/*
 * Holds shared game state as one static instance and loads the room and customer XML data at
 * startup. Initialize queues four XML loads through TaskManager, and each finished task comes back
 * to OnXmlDone. OnXmlDone uses the ticket ID to store a room's TavernaProtocol under key 0, 1 or
 * 2, or to store the customer bundle in CustomersData. Each room result is also grouped by
 * SetUpgradableBonus into Bonuses. Several write-only properties exist only to broadcast level
 * events through DispatchEvent, with the assigned value as the payload.
 */
using System.Collections.Generic;
using Tavern.Core.Profiler.Data;
using static Tavern.Core.Profiler.Data.User;
using Tavern.Core.Resources.Tasks;
using Tavern.Core.Resources.XmlProtocols;
using eSavca.Observer;
using eSavca.Observer.Unity;
using UnityEngine;

namespace Tavern.Core.Resources
{
    public class GlobalParameters : EMonoObject
    {
        public static GameType gameType = GameType.Collectors;
        public bool curruptedShowMessageFlag;
        public int CarnivalLevel = 1;
        public int CarnivalClientsServed;
        public int PrinceMaxImpress;

        /// <summary>
        /// Captured from Screen.fullScreen when the single instance is built; after that only
        /// FullScreenOn changes it.
        /// </summary>
        private bool _fullScreen = Screen.fullScreen;

        /// <summary>
        /// Built once during type initialization; Instance always returns this same object.
        /// </summary>
        private static readonly GlobalParameters _instance = new GlobalParameters();
        public static GlobalParameters Instance { get { return _instance; } }

        public bool BenchHasEmptySpace = true;

        public object[] Parameters { get; set; }
        public object[] VideoSceneParams { get; set; }

        public const int boss1Level = 5;
        public const int boss2Level = 19;
        public const int boss3Level = 34;

        public const int boss1LevelEnd = 15;
        public const int boss2LevelEnd = 31;
        public const int boss3LevelEnd = 47;

        public const int bonusLevelUnlock = 16;
        public const int trialMaxLevel = 16;

        /// <summary>
        /// Write-only: nothing is stored, and the assigned count is only the payload of the event.
        /// </summary>
        public int CustomersGenerationDone
        {
            set
            {
                DispatchEvent(new ERespond("Level:CustomersGenerationDone", value));
            }
        }

        /// <summary>
        /// true sends Level:CustomerLeaveHappy and false sends Level:CustomerLeaveUnpleased;
        /// neither carries data.
        /// </summary>
        public bool CustomerLeaveHappy
        {
            set
            {
                DispatchEvent(new ERespond(value ? "Level:CustomerLeaveHappy" : "Level:CustomerLeaveUnpleased", null));
            }
        }

        /// <summary>
        /// Readable only inside this class, where CollectionPieceCatch sends it as the event
        /// payload, so set it before raising that event.
        /// </summary>
        public CollectionByLevel CollectionByLevel { private get; set; }

        /// <summary>
        /// The assigned bool is ignored: any assignment, true or false, dispatches
        /// Level:CollectionCatch with the current CollectionByLevel.
        /// </summary>
        public bool CollectionPieceCatch
        {
            set { DispatchEvent(new ERespond("Level:CollectionCatch", CollectionByLevel)); }
        }

        /// <summary>
        /// Write-only; the assigned amount travels as the payload of Level:CarnivalGold+.
        /// </summary>
        public int CarnivalGold
        {
            set
            {
                DispatchEvent(new ERespond("Level:CarnivalGold+", value));
            }
        }

        /// <summary>
        /// Fires FullScreenChanged only on a real change, so setting true twice in a row dispatches
        /// once. The setter records the flag and notifies listeners; it does not touch Screen
        /// itself.
        /// </summary>
        public bool FullScreenOn
        {
            get { return _fullScreen; }
            set 
            {
                if (_fullScreen == value)
                    return;

                _fullScreen = value;
                DispatchEvent(new ERespond("FullScreenChanged", _fullScreen));
            }
        }
        public bool WaitingZoneNoSpace { get; set; }

        public int CustomersCountOnMusicStart { get; set; }

        /// <summary>
        /// Keyed by room type: 0 eatery, 1 barrel house, 2 tavern, matching the ticket IDs handled
        /// in OnXmlDone. Each value stays null until that room's XML has loaded.
        /// </summary>
        public Dictionary<int, TavernaProtocol> RoomTypeContent;
        public CustomersBundleProtocol CustomersData { get; private set; }

        /// <summary>
        /// Maps room type to bonus type (1 to 5) to a list of { UpgradableObjects, percent } pairs,
        /// filled by SetUpgradableBonus.
        /// </summary>
        public Dictionary<int, Dictionary<int, List<object[]>>> Bonuses;

        public void Initialize()
        {
            // Pre-filled with null so that all three keys exist; a read by index before loading
            // finishes gets null instead of KeyNotFoundException.
            RoomTypeContent = new Dictionary<int, TavernaProtocol>
                {
                    { 0, null }, 
                    { 1, null },
                    { 2, null }
                };
            
            // Recreated on each call, because SetUpgradableBonus uses Add and would throw if a
            // room type key were already present.
            Bonuses = new Dictionary<int, Dictionary<int, List<object[]>>>(3);
            
            // TaskManager's queue runs the four loads one at a time in this order, so callbacks
            // arrive eatery, barrel, tavern, customers. The ticket string is how OnXmlDone tells
            // the results apart.
            LoadData(Settings.AppDataPath, "GameResources/XMLs/RoomProprietes/Eatery.xml", new TavernaProtocol(), new TaskTicket("eatery"), OnXmlDone);
            LoadData(Settings.AppDataPath, "GameResources/XMLs/RoomProprietes/BarrelHouse.xml", new TavernaProtocol(), new TaskTicket("barrel"), OnXmlDone);
            LoadData(Settings.AppDataPath, "GameResources/XMLs/RoomProprietes/Tavern.xml", new TavernaProtocol(), new TaskTicket("tavern"), OnXmlDone);
            LoadData(Settings.AppDataPath, "GameResources/XMLs/Customers/Customers.xml", new CustomersBundleProtocol(), new TaskTicket("customers"), OnXmlDone);
        }

        /// <summary>
        /// Builds the path and packs it as { path, protocol, ticket }, the order XmlTask.Configure
        /// reads them in. For internal builds only the relative xmlPath is kept, and XmlWorker
        /// loads it through Unity Resources. Otherwise dataPath is prepended and XmlReader opens
        /// the result.
        /// </summary>
        private void LoadData(string dataPath, string xmlPath, IProtocol protocol, TaskTicket ticket, ChangedEventHandler onDone)
        {
            var sb = new System.Text.StringBuilder();
            
            if (!Settings.isInternal)
                sb.Append(dataPath);

            sb.Append(xmlPath);

            // The StringBuilder itself is passed; XmlTask turns it into the path with ToString.
            var parameters = new object[] { sb, protocol, ticket };
            TaskManager.Instance.CreateTask(new TaskDescription(TaskType.Xml, parameters), onDone);
        }

        /// <summary>
        /// data.Data is the finished task as TaskManager sends it, and its DataHolding is the
        /// ticket the worker filled with the deserialized object.
        /// </summary>
        private void OnXmlDone(object sender, ERespond data)
        {
            var task = (ATask)data.Data;

            if (task.Status == TaskStatus.Success)
            {
                var outTicket = (TaskTicket)task.DataHolding;

                // An ID not listed here is ignored without error.
                switch (outTicket.ID)
                {
                    case "eatery" :
                        RoomTypeContent[0] = (TavernaProtocol)outTicket.Data;
                        SetUpgradableBonus(RoomTypeContent[0], 0);
                        break;

                    case "barrel" :
                        RoomTypeContent[1] = (TavernaProtocol)outTicket.Data;
                        SetUpgradableBonus(RoomTypeContent[1], 1);
                        break;

                    case "tavern" :
                        RoomTypeContent[2] = (TavernaProtocol)outTicket.Data;
                        SetUpgradableBonus(RoomTypeContent[2], 2);
                        break;

                    case "customers" :

                        CustomersData = (CustomersBundleProtocol)outTicket.Data;
                        break;
                }
            }
            else
            {
                // A failed load throws from inside TaskManager's completion handler and propagates
                // out of it.
                throw new System.Exception("Failed xml!!!");
            }
        }

        /// <summary>
        /// Groups the room's six upgradable pieces by bonus type. For each type 1 to 5 it lists
        /// every piece whose Upgrade.Bonus.Type matches, as { piece, Percent }; a piece with a type
        /// outside 1 to 5 appears under no key. Example: Chair type 2 at 10 and Table type 2 at 5
        /// give bonuses[2] = [{Chair,10},{Table,5}], while keys 1, 3, 4 and 5 hold empty lists.
        /// </summary>
        private void SetUpgradableBonus(TavernaProtocol protocol, int roomType)
        { 
            var bonuses = new Dictionary<int, List<object[]>>();

            for (var i = 1; i <= 5; i ++)
            {
                var objects = new List<object[]>();

                if (protocol.Chair.Upgrade.Bonus.Type == i)
                    objects.Add(new object[] { UpgradableObjects.Chair, protocol.Chair.Upgrade.Bonus.Percent });

                if (protocol.Table.Upgrade.Bonus.Type == i)
                    objects.Add(new object[] { UpgradableObjects.Table, protocol.Table.Upgrade.Bonus.Percent });
                
                if (protocol.BarCounter.Upgrade.Bonus.Type == i)
                    objects.Add(new object[] { UpgradableObjects.Bar, protocol.BarCounter.Upgrade.Bonus.Percent });

                if (protocol.Windows.Upgrade.Bonus.Type == i)
                    objects.Add(new object[] { UpgradableObjects.Window, protocol.Windows.Upgrade.Bonus.Percent });

                if (protocol.WallDecoration.Upgrade.Bonus.Type == i)
                    objects.Add(new object[] { UpgradableObjects.WallDecor, protocol.WallDecoration.Upgrade.Bonus.Percent });

                if (protocol.Entrance.Upgrade.Bonus.Type == i)
                    objects.Add(new object[] { UpgradableObjects.Entrance, protocol.Entrance.Upgrade.Bonus.Percent });
                
                bonuses.Add(i, objects);
            }
            Bonuses.Add(roomType, bonuses);
        }

        /// <summary>
        /// Events sent to this object are ignored.
        /// </summary>
        protected override void OnEventHandler(object sender, ERespond e)
        {
        }
    }
}
