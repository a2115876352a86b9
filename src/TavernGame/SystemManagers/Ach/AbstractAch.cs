/*
 * Base for the Ach types: it keeps the AchTypes value given at construction, and Destroy removes
 * OnEventHandler from ProfileManager's listeners.
 */
using Tavern.Core.Profiler.Data;
using Tavern.Core.Profiler;
using eSavca.Observer;

namespace TavernGame.SystemManagers.Ach
{
    abstract partial class AbstractAch : EObject
    {

        protected readonly AchTypes AchType;

        protected AbstractAch(AchTypes eId)
        {
            AchType = eId;
        }

        public void Destroy()
        {
            ProfileManager.Instance.RemoveEventListener(OnEventHandler);
        }

    }
}
