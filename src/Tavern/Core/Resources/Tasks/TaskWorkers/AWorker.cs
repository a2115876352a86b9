/*
 * Base for workers: ATask waits for one success or failed event after StartWork, and on success it
 * copies Data.
 */
using eSavca.Observer;

namespace Tavern.Core.Resources.Tasks.TaskWorkers
{
    public abstract class AWorker : EObject
    {
        public object Data { get; protected set; }

        protected AWorker()
        {
        }

        internal abstract void StartWork();
        internal abstract void Die();

        public override void OnEventHandler(object sender, ERespond e)
        {
        }
    }
}
