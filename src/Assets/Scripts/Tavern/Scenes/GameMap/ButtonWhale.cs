using Tavern.Collections;
using UnityEngine;
using Tavern.Common.Unity.Utils;
using eSavca.Observer;
using Tavern.Core.Localizator;
using TavernGame.Notifications;
using TavernGame.Scenes;

namespace Assets.Scripts.Tavern.Scenes.GameMap
{
    /// <summary>
    /// Decorative whale. It only raises "OnClick" on press, and listeners react to it.
    /// </summary>
    class ButtonWhale : global::Tavern.Core.HighlightingSystem.View3D._AButton3D
    {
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
            DispatchEvent(new ERespond("OnClick"));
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
