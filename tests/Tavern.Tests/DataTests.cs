/*
 * Checks the data that the start scene and the XML task queue read: the global rules, texts and
 * achievement values, the word-wrap helper, a map level's room layout, and a missing file that
 * fails only its own task. XML files are read through the Load helper, which queues a TaskManager
 * task and hands back the task its callback received.
 */
using System.Linq;
using eSavca.Observer;
using Tavern.Common.Links;
using Tavern.Common.Unity.Utils;
using Tavern.Core;
using Tavern.Core.Localizator;
using Tavern.Core.Resources;
using Tavern.Core.Resources.Tasks;
using Tavern.Core.Resources.XmlProtocols;
using TavernGame;
using Tavern.Core.Profiler.Data;
using Xunit;

namespace Tavern.Tests
{
    public class DataTests
    {
        [Fact]
        public void TheInitSceneReadsTheRulesTheTextsAndTheAchievements()
        {
            Game.Start(5);

            var parameters = GlobalParameters.Instance;
            // The room types, the customer types and the bonus keys must come out as these exact
            // runs. An unknown text id such as -7 gives the string "error".
            Assert.Equal(new[] { 0, 1, 2 }, parameters.RoomTypeContent.Keys);
            Assert.All(parameters.RoomTypeContent.Values, Assert.NotNull);
            Assert.Equal(new[] { 0, 1, 2, 3 }, parameters.CustomersData.Customers.Select(c => c.Type).OrderBy(t => t));
            Assert.Equal(new[] { 0, 1, 2 }, parameters.Bonuses.Keys);
            Assert.Equal("Players", LocalizatorManager.Instance.GetString(2));
            Assert.Equal("error", LocalizatorManager.Instance.GetString(-7));
            Assert.Equal(44, Main.AchManager.GetWinValue(AchTypes.Ach4));
            Assert.Equal(Main.AchManager.GetWinValue(AchTypes.Ach15), Links.Instance.Main.GetWinValueOfAch(15));
        }

        [Fact]
        public void TheTextsTakeTheirValuesInOrderAndWrapAtTheWidthAtAWordBoundary()
        {
            Game.Start(5);

            Assert.Equal(WrapType.Normal, LocalizatorManager.Instance.GetWrapType()); // id 124 is not the Korean "Level"
            // Each #INT# takes the next value from the array, first 3 and then 7, and the leading
            // space stays. With a width of 16, the first line is "Collect 4 parts" (15
            // characters), since adding " of" makes 18. Every line, the last one too, ends in
            // \r\n.
            Assert.Equal(" 3 gold, 7 stars", StringUtil.WordWrap("#INT# gold, #INT# stars", new[] { 3, 7 }));
            // Each line breaks at the last space within the width.
            Assert.Equal("Collect 4 parts\r\nof the lucky\r\nticket.\r\n", StringUtil.WordWrap(LocalizatorManager.Instance.GetString(58), new[] { 4 }, 16));
        }

        [Fact]
        public void ALevelLayoutNamedByTheMapLoadsIntoARoom()
        {
            Game.Start(1);
            var map = (MapProtocol)((TaskTicket)Load("GameResources/XMLs/Map.xml", new MapProtocol()).DataHolding).Data;
            string link = map.Buildings[0].Levels[0].XmlLink;

            var room = (RoomProtocol)((TaskTicket)Load(link, new RoomProtocol()).DataHolding).Data;

            Assert.NotEmpty(room.Table);
            Assert.NotEmpty(room.CustomerProps);
        }

        [Fact]
        public void AMissingFileFailsItsTaskAndTheQueueGoesOn()
        {
            Game.Start(1);

            ATask missing = Load("GameResources/XMLs/NoSuchFile.xml", new MapProtocol());
            ATask next = Load("GameResources/XMLs/Ach.xml", new AchProtocol());

            // The missing file marks only its own task Failed. The Ach.xml task queued after it
            // still ends in Success.
            Assert.Equal(TaskStatus.Failed, missing.Status);
            Assert.Equal(TaskStatus.Success, next.Status);
        }

        /// <summary>
        /// It returns the task that the callback received, so a non-null result relies on
        /// CreateTask having run the task and its callback before it returns. The tests rely on
        /// that.
        /// </summary>
        private static ATask Load(string path, IProtocol protocol)
        {
            ATask done = null;
            TaskManager.Instance.CreateTask(new TaskDescription(TaskType.Xml, new object[] { Settings.AppDataPath + path, protocol, new TaskTicket("test") }),
                (sender, e) => done = (ATask)e.Data);
            return done;
        }
    }
}
