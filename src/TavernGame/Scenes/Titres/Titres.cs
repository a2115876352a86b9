/*
 * Scrolls a localized credits text from below _fromY to above _toY at constant speed over _time
 * seconds, then loads the main menu. A click on the object or Escape leaves early with a click
 * sound.
 */
using UnityEngine;
using Tavern.Core.Localizator;

namespace TavernGame.Scenes.Titres
{
    class Titres : MonoBehaviour
    {
        [SerializeField]
        private float _fromY = -9;
        [SerializeField]
        private float _toY = 11;
        [SerializeField]
        private float _time = 10;
        [SerializeField]
        private TextMesh _titres;

        private int _textId = 294;

        private void Start()
        {
            _titres.text = LocalizatorManager.Instance.GetString(_textId);
            _titres.GetComponent<Renderer>().sortingLayerName = "Default";
            _titres.GetComponent<Renderer>().sortingOrder = 2;
            // Subtracts half the rendered text height so the block starts wholly below _fromY. For
            // example, height 4 with _fromY -9 centres it at -11.
            _titres.transform.position = new Vector3(0, _fromY - _titres.GetComponent<Renderer>().bounds.size.y / 2, 0);
            // Adds half the height so the text ends wholly above _toY. Completing the move loads
            // the menu.
            iTween.MoveTo(_titres.gameObject, iTween.Hash("y", _toY + _titres.GetComponent<Renderer>().bounds.size.y / 2, "time", _time, "easetype", iTween.EaseType.linear, "islocal", true, "oncomplete", (System.Action<System.Object>)((xxx) =>
                {
                    Main.ScenesManager.LoadScene("MainMenu", false);
                }
            )));
        }

        private void Update()
        {
            // Escape uses the same handler as a click on the object's collider.
            if (Input.GetKeyDown(KeyCode.Escape))
                OnMouseDown();
        }

        private void OnMouseDown()
        {
            Tavern.Common.Links.Links.Instance.Main.PlaySound(Tavern.Collections.SystemSoundsCollection.BtnMouseClickDefault);
            Main.ScenesManager.LoadScene("MainMenu", false);
        }

    }
}
