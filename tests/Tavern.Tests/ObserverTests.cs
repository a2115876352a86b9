using eSavca.Observer;
using Tavern.Core.Resources;
using Xunit;

namespace Tavern.Tests
{
    public class ObserverTests
    {
        [Fact]
        public void FullScreenOnDispatchesOnlyWhenTheValueChanges()
        {
            var parameters = GlobalParameters.Instance;
            int changes = 0;
            ChangedEventHandler count = (sender, e) => { if (e.Type == "FullScreenChanged") changes++; };
            parameters.AddEventListener(count);
            bool start = parameters.FullScreenOn;

            parameters.FullScreenOn = start;
            parameters.FullScreenOn = !start;
            parameters.FullScreenOn = !start;
            parameters.RemoveEventListener(count);

            Assert.Equal(1, changes);
        }
    }
}
