using UnityEngine;

namespace MiniGames.Dragons.Components.Dragon
{
    /// <summary>
    /// Splashing on the face of the dragon when it is hitted.
    /// </summary>
	class SplachOnFace : MonoBehaviour
    {
        /// <summary>
        /// Splat #1 hierarhical component.
        /// </summary>
        [SerializeField]
        private GameObject _splash1;

        /// <summary>
        /// Splat #2 hierarhical component.
        /// </summary>
        [SerializeField]
        private GameObject _splash2;

        void Start()
        {
            // Both splashes start hidden; only one is shown per ViewSplash call.
            _splash1.SetActive(false);
            _splash2.SetActive(false);
        }

        /// <summary>
        /// Shows random splash.
        /// </summary>
        public void ViewSplash()
        {
            // Integer Range excludes 2, so each splash has an even chance.
            int select = UnityEngine.Random.Range(0, 2);

            if (select == 0)
                _splash1.SetActive(true);
            else
                _splash2.SetActive(true);
        }
    }
}
