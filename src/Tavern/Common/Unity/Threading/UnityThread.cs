using UnityEngine;

namespace Tavern.Common.Unity.Threading
{
    /// <summary>
    /// Main-thread module of Main. MainMono (Main itself) runs coroutines and tweens that must
    /// outlive scene loads.
    /// </summary>
    public class UnityThread : ABehaviour
    {
        private static readonly UnityThread _instance = new UnityThread();
        public static UnityThread GetInstance { get { return _instance; } }

        public MonoBehaviour MainMono { get; set; }

        public override void Update()
        {
        }
    }
}
