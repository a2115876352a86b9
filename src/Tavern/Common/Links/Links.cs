/*
 * Process-wide singleton with public, writable main and tutorial link fields, which stay null
 * until some code assigns them.
 */
namespace Tavern.Common.Links
{
    public class Links
    {
        public IMainLink Main;
        public ITutorialLink TutorialManager;
        private static readonly Links _instance = new Links();
        public static Links Instance { get { return _instance; } }
    }
}
