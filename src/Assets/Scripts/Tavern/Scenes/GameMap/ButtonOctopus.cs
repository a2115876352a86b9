/*
 * Plays a press animation on a map sprite and its two tentacle sprites. A press tints all three
 * from white to red, then tweens them back to white. The collider stays off until that second
 * tween ends, so a new press cannot restart the animation midway. The other button callbacks do
 * nothing.
 */
using Tavern.Collections;
using UnityEngine;
using Tavern.Common.Unity.Utils;
using eSavca.Observer;
using Tavern.Core.Localizator;
using TavernGame.Notifications;
using TavernGame.Scenes;

namespace Assets.Scripts.Tavern.Scenes.GameMap
{
    class ButtonOctopus : global::Tavern.Core.HighlightingSystem.View3D._AButton3D
    {
        /// <summary>
        /// Seconds for each half of the tint animation, so one press takes twice this long. Both
        /// tweens ignore time scale, so the animation still plays when Time.timeScale is zero.
        /// </summary>
        [SerializeField]
        private float _time;

        /// <summary>
        /// Tinted in step with the octopus sprite. Both tentacle renderers are dereferenced on
        /// every tween update, so both must be assigned in the inspector.
        /// </summary>
        [SerializeField]
        private SpriteRenderer _tentacle1;

        [SerializeField]
        private SpriteRenderer _tentacle2;

        /// <summary>
        /// Инициализация 
        /// </summary>
        public override void Init_AButton3D()
        {
        }

        /// <summary>
        /// клик
        /// </summary>
        public override void OnMouseButtonClick()
        {
        }

        /// <summary>
        /// Нажание на кнопку
        /// </summary>
        public override void OnMouseButtonDown()
        {
            SpriteRenderer octopus = GetComponent<SpriteRenderer>();
            // One Color is captured by both tween callbacks. Red and alpha stay 1 while green and
            // blue follow the tweened value, so 1 gives white and 0 gives pure red; for example,
            // 0.5 gives (1, 0.5, 0.5, 1).
            Color rgb = Color.white;
            // Disabled before the tween starts, so further presses are ignored until the return
            // tween's completion re-enables it.
            GetComponent<Collider>().enabled = false;
            iTween.ValueTo(gameObject,
                iTween.Hash("from", 1f,
                "to", 0f,
                "time", _time,
                "ignoretimescale", true,
                "onupdate", new System.Action<object>((newVal) =>
                {
                    rgb.g = (float)newVal;
                    rgb.b = (float)newVal;
                    octopus.color = rgb;
                    _tentacle1.color = rgb;
                    _tentacle2.color = rgb;
                })
                ,"oncomplete", new System.Action<object>((newVal) =>
                {
                    // Started from the first tween's completion, so the fade back to white begins
                    // only after full red is reached.
                    iTween.ValueTo(gameObject,
                      iTween.Hash("from", 0f,
                      "to", 1f,
                      "time", _time,
                      "ignoretimescale", true,
                      "onupdate", new System.Action<object>((newVal2) =>
                      {
                          rgb.g = (float)newVal2;
                          rgb.b = (float)newVal2;
                          octopus.color = rgb;
                          _tentacle1.color = rgb;
                          _tentacle2.color = rgb;
                      })
                      ,"oncomplete", new System.Action<object>((newVal3) =>
                      {
                          GetComponent<Collider>().enabled = true;
                      })
                      ));
                })
                ));
        }

        /// <summary>
        /// реакция на входа в область кнопки
        /// </summary>
        public override void OnMouseEnterObject()
        {
        }

        /// <summary>
        /// реакция на выход из области кнопки
        /// </summary>
        public override void OnMouseExitObject()
        {
        }

        /// <summary>
        /// ховер
        /// </summary>
        public override void OnMouseOverObject()
        {
        }

        /// <summary>
        /// Обработка событий
        /// </summary>
        protected override void OnEventHandler(object sender, ERespond e)
        {
        }
    }
}
