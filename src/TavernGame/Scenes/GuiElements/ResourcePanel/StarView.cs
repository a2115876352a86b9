/*
 * Shows the player's star count in a slide-in panel. Profile events reach it through a listener
 * added in Awake, and Start hides the panel instantly. On each StarChange the text counts from its
 * current number to the new one over one second. Show and Hide are guarded by _hided, so repeated
 * calls are ignored.
 */
using Tavern.Collections;
using Tavern.Core.Profiler;
using UnityEngine;

namespace TavernGame.Scenes.GuiElements.ResourcePanel
{
    class StarView : MonoBehaviour
    {
        [SerializeField]
        TextMesh _textMesh;

        float _currentY;
        bool _hided;
        public bool Hided { get { return _hided; } }

        void Awake()
        {
            ProfileManager.Instance.AddEventListener(OnEventHandler);
        }

        void OnDestroy()
        {
            ProfileManager.Instance.RemoveEventListener(OnEventHandler);
        }

        void Start()
        {
            _textMesh.GetComponent<Renderer>().sortingLayerName = "GuiElements";
            _textMesh.GetComponent<Renderer>().sortingOrder = 3;

            // Height that Show returns to; Hide moves the panel to y 9.
            _currentY = transform.localPosition.y;
            Hide(true);
        }

        public void Show()
        {
            if (!_hided)
                return;

            _hided = false;

            iTween.MoveTo(gameObject, iTween.Hash("y", _currentY, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
            Main.SoundManager.PlaySound(SystemSoundsCollection.GuiElementAppear);
        }

        public void Hide(bool noAnimation = false)
        {
            if (_hided)
                return;

            _hided = true;

            iTween.MoveTo(gameObject, iTween.Hash("y", 9f, "time", noAnimation ? 0 : 0.5f, "easetype", iTween.EaseType.easeInBack));
        }

        void OnEventHandler(object sender, eSavca.Observer.ERespond e)
        {
            switch (e.Type)
            {
                case "ProfileLoaded":
                    // Turns a profile load into a StarChange that carries the profile's stars.
                    OnEventHandler(null, new eSavca.Observer.ERespond("StarChange", ProfileManager.Instance.CurrentProfile.Star));
                    break;
                case "StarChange":
                    int stars = (int)e.Data;
                    // The count starts from whatever number the text shows, so the mesh must hold
                    // a plain integer before the first change; otherwise int.Parse throws a
                    // FormatException.
                    int start = int.Parse(_textMesh.text);
                    int gold = 0;
                    iTween.ValueTo(gameObject, iTween.Hash("from", (float)start, "to", (float)stars, "time", 1f, "easetype", iTween.EaseType.easeOutSine, "onupdate", new System.Action<object>((xxx) =>
                    {
                        // Floors each interpolated value so only whole star counts appear.
                        gold = Mathf.FloorToInt((float)xxx);
                        _textMesh.text = gold.ToString();
                    })));

                    break;
            }
        }
    }
}
