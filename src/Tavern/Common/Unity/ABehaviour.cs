/*
 * Two abstract IBehaviour bases, each leaving one hook abstract: ABehaviour requires Update and
 * AguiBehaviour requires OnGUI. Both implement their other two hooks as empty methods.
 */
namespace Tavern.Common.Unity
{
    public abstract class ABehaviour : IBehaviour
    {
        public void OnGUI()
        {
            
        }

        public abstract void Update();

        public void OnLevelWasLoaded(int levelCount)
        {

        }
    }

    abstract class AguiBehaviour : IBehaviour
    {
        public void Update()
        {

        }

        public abstract void OnGUI();

        public void OnLevelWasLoaded(int levelCount)
        {

        }
    }
}
