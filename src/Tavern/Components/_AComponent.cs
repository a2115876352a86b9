/*
 * Base contract for components that take a Pack on initialization and can select an item by name.
 * Incoming events are ignored by default.
 */
using eSavca.Observer;
using eSavca.Observer.Unity;

namespace Tavern.Components
{
    public abstract class _AComponent : EMonoObject
    {
        public abstract void Initialize(Pack pack);

        public abstract void SetSelectetItem(string nameTile);

        protected override void OnEventHandler(object sender, ERespond e)
        {
        }
    }
}
