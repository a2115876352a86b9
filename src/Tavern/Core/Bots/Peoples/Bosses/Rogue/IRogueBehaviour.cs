/*
 * Gives the Rogue boss four dish and mess methods that share their names with methods of
 * ICustomerBehaviour.
 */
using UnityEngine;

namespace Tavern.Core.Bots.Peoples.Bosses.Rogue
 {
    public interface IRogueBehaviour : IBotBehaviour
    {
        void GetDishWithFood(GameObject dish);
        
        void CurrentFoodDone();
        
        void OnTableMess(bool val);

        void ReleaseDish();
    }
}
