/*
 * Adds two integers synchronously and reports success at once. Data holds the sum itself rather
 * than a ticket: 2 and 3 give 5.
 */
namespace Tavern.Core.Resources.Tasks.TaskWorkers
{
    public class DemoWorker : AWorker
    {
        private readonly int _a;
        private readonly int _b;

        public DemoWorker(int a, int b)
        {
            _a = a;
            _b = b;
        }

        internal override void StartWork()
        {
            Data = _a + _b;
            DispatchEvent(new eSavca.Observer.ERespond("success", (object)null));
        }

        internal override void Die()
        {
        }
    }
}
