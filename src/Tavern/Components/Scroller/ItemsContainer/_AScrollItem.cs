/*
 * Base for scroll list entries. Subclasses set Name and their visuals in Initialize, and every
 * event the item receives is re-dispatched to its own listeners, which is how the container learns
 * of presses.
 */
using eSavca.Observer;
using eSavca.Observer.Unity;

namespace Tavern.Components.Scroller.ItemsContainer
{
    public abstract class _AScrollItem : EMonoObject
    {
        public string Name { get; protected set; }

        public abstract void Initialize(Pack pack);

        public virtual void SetItemSelected()
        {
        }

        public virtual void UnSelect()
        {
        }

        protected override void OnEventHandler(object sender, ERespond e)
        {
            DispatchEvent(e);
        }
    }
}
