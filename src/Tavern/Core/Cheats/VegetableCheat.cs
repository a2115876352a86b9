/*
 * Typing vegetablesboom adds 50 to each of the six ingredient counters of the current profile:
 * tomato, carrots, corn, cheese, egg and meat.
 */
using Tavern.Core.Profiler;

namespace Tavern.Core.Cheats
{
    sealed class VegetableCheat : _ACheat
    {
        void Awake()
        {
            CheatWord = "vegetablesboom";
        }

        protected override void FireCheat()
        {
            ProfileManager.Instance.CurrentProfile.Tomato += 50;
            ProfileManager.Instance.CurrentProfile.Carrots += 50;
            ProfileManager.Instance.CurrentProfile.Corn += 50;
            ProfileManager.Instance.CurrentProfile.Cheese += 50;
            ProfileManager.Instance.CurrentProfile.Egg += 50;
            ProfileManager.Instance.CurrentProfile.Meat += 50;
        }
    }
}
