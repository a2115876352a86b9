/*
 * A clickable achievement icon. Hovering shows an optional highlight, plays a sound and dispatches
 * "AchBtn:MouseOver" or "AchBtn:MouseOut", which the Achiv scene handler matches by string to show
 * the description; Closed dims the icon for locked achievements.
 */
using eSavca.Observer;
using eSavca.Observer.Unity;
using Tavern.Collections;
using Tavern.Core.Profiler.Data;
using UnityEngine;

namespace TavernGame.Scenes.Ach
{
    /// <summary>
    /// Объекты ачивок, по которым можно кликнуть.
    /// </summary>
    internal class AchObjButton : EMonoObject
    {
        /// <summary>
        /// Тип ачивки.
        /// </summary>
        [HideInInspector] public AchTypes AchType;
        [SerializeField]
        private SpriteRenderer _bg;
        [SerializeField]
        private GameObject _highLight;

        private void Start()
        {
            // The highlight is optional, and every access to it checks for null.
            if (_highLight != null)
            {
                _highLight.SetActive(false);
            }
        }

        protected override void OnEventHandler(object sender, ERespond e)
        {
        }

        /// <summary>
        /// Делает ачивку заблокированной.
        /// </summary>
        public void Closed()
        {
            // Dimming keeps the sprite's colours and sets alpha to 0.35; nothing in this class
            // restores full opacity.
            _bg.color = new Color(1, 1, 1, 0.35f);
        }

        private void OnMouseEnter()
        {
            Main.SoundManager.PlaySound(SystemSoundsCollection.MouseOnAchObject, true, false, false);
            if (_highLight != null)
            {
                _highLight.SetActive(true);
            }
            DispatchEvent(new ERespond("AchBtn:MouseOver"));
        }

        private void OnMouseExit()
        {
            if (_highLight != null)
            {
                _highLight.SetActive(false);
            }
            DispatchEvent(new ERespond("AchBtn:MouseOut"));

        }
    }
}
