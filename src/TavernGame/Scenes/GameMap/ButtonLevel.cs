using Tavern.Core.HighlightingSystem.View2D;
using Tavern.Core.Resources;

namespace TavernGame.Scenes.GameMap
{
    /// <summary>
    /// Кнопки уровня, на которые можно кликнуть и уровни загрузятся.
    /// </summary>
    internal class ButtonLevel : _AButton2D
    {
        /// <summary>
        /// Ссылка на файл с данными этого уровня.
        /// </summary>
        public string LevelXmlLink = string.Empty;
        /// <summary>
        /// Событие - нажали на кнопку.
        /// </summary>
        public override void OnMouseButtonDown()
        {
        }
        /// <summary>
        /// Событие - отпустили кнопку.
        /// </summary>
        public override void OnMouseButtonClick()
        {
            // The level file link is passed to the "Room" scene through the global parameters, as
            // the first and only element.
            GlobalParameters.Instance.Parameters = new object[] { LevelXmlLink };
            Main.ScenesManager.LoadScene("Room");
        }
        /// <summary>
        /// Событие - курсор наведён на кнопку.
        /// </summary>
        public override void OnMouseOverObject()
        {
        }
        /// <summary>
        /// Событие - курсор только начал наводиться на кнопку.
        /// </summary>
        public override void OnMouseEnterObject()
        {
        }
        /// <summary>
        /// Событие - курсор перестал наводиться на кнопку.
        /// </summary>
        public override void OnMouseExitObject()
        {
        }

        protected override void OnEventHandler(object sender, eSavca.Observer.ERespond e)
        {
        }
    }
}
