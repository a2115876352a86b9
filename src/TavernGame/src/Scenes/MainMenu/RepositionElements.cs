/*
 * Sets the bonus transform's x position from the screen aspect ratio when the object starts and
 * again on every OnScreenResize event from GameStream. Only x changes; y and z are kept.
 */
using Tavern.Common.EventSystem;
using Tavern.Common.EventSystem.Streams;
using UnityEngine;

namespace TavernGame.src.Scenes.MainMenu
{
    internal class RepositionElements : MonoBehaviour
    {
        [SerializeField]
        private Transform _bonus;
        
        private void Start()
        {
            Reposition();
            GameStream.AddEventListener(GameStreamEvent.OnScreenResize, OnStreamEvent);
        }

        private void OnStreamEvent(BaseEvent e)
        {
            GameStreamEvent t = (GameStreamEvent)e.Type;
            switch (t)
            {
                case GameStreamEvent.OnScreenResize:
                    Reposition();
                    break;
            }
        }

        private void Reposition()
        {
            // Multiplying by 1f forces floating-point division. For example, 1024x768 gives 1.33
            // and x -8, 1920x1080 gives 1.78 and x -9.73, and 1440x900 gives 1.6 and also x -9.73.
            float aspectRatio = Screen.width * 1f / Screen.height;

            if (aspectRatio < 1.5f) //4/3
            {
                Vector3 pos = _bonus.position;
                pos.x = -8f;
                _bonus.position = pos;
            }
            else if (aspectRatio > 1.7f) // 16/9 
            {
                Vector3 pos = _bonus.position;
                pos.x = -9.73f;
                _bonus.position = pos;
            }
            else { // 3/2 и 16/10
                Vector3 pos = _bonus.position;
                pos.x = -9.73f;
                _bonus.position = pos;
            }
        }
    }
}
