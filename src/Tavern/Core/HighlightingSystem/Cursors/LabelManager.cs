using Tavern.Core.HighlightingSystem.Cursors.Settings;
using UnityEngine;

namespace Tavern.Core.HighlightingSystem.Cursors
{
    /// <summary>
    /// The label drawn beside the cursor; a null text hides it. OneLine keeps it to the settings'
    /// height of one line.
    /// </summary>
    public class LabelManager : MonoBehaviour
    {
        [SerializeField]
        private LabelSettings _settings = new LabelSettings();

        private string _labelText;
        private bool _oneLine;

        public string LabelText { set { _labelText = value; } }

        public bool OneLine { set { _oneLine = value; } }

        private void OnGUI()
        {
            if (string.IsNullOrEmpty(_labelText)) return;
            Vector3 mouse = Input.mousePosition;
            float height = _oneLine ? 24 : (_settings.MaxHeight > 0 ? _settings.MaxHeight : 72);
            GUI.Label(new Rect(mouse.x + _settings.CursorMargin.x, Screen.height - mouse.y + _settings.CursorMargin.y, _settings.MaxWidth, height), _labelText);
        }
    }
}
