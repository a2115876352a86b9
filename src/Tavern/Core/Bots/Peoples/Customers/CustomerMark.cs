/*
 * Relays its own destruction by dispatching CustomerMarkOnDestroy to listeners; events sent to it
 * are ignored.
 */
using eSavca.Observer;
using eSavca.Observer.Unity;

namespace Tavern.Core.Bots.Peoples.Customers
{
    public class CustomerMark : EMonoObject
    {
        protected override void OnEventHandler(object sender, ERespond e)
        {
        }

        void OnDestroy()
        {
            DispatchEvent(new ERespond("CustomerMarkOnDestroy"));
        }
    }
}
