/*
 * Shows the carrot count in the resource panel. Awake puts the text on the GuiElements layer and
 * subscribes to profile events. On each carrot change the number is squeezed to zero width,
 * swapped for the new value and grown back. Two panel events move the text and both sprites
 * between the Notification and GuiElements layers.
 */
using Tavern.Core.Profiler;
using UnityEngine;

namespace TavernGame.Scenes.GuiElements.ResourcePanel.Vegetables
{
    class CarrotsView : MonoBehaviour
    {
        [SerializeField]
        TextMesh _textMesh;

        [SerializeField]
        SpriteRenderer _bg;

        [SerializeField]
        SpriteRenderer _countImg;

        void Awake()
        {
            _textMesh.GetComponent<Renderer>().sortingLayerName = "GuiElements";
            _textMesh.GetComponent<Renderer>().sortingOrder = 2;

            ProfileManager.Instance.AddEventListener(OnEventHandler);
        }

        void OnDestroy()
        {
            ProfileManager.Instance.RemoveEventListener(OnEventHandler);
        }

        void OnEventHandler(object sender, eSavca.Observer.ERespond e)
        {
            switch (e.Type)
            {
                case "ProfileLoaded":
                    // Replays the loaded profile's carrots as a CarrotsChange, so the first value
                    // gets the same animation.
                    OnEventHandler(null, new eSavca.Observer.ERespond("CarrotsChange", ProfileManager.Instance.CurrentProfile.Carrots));
                    break;
                case "CarrotsChange":
                    // The text is replaced only in the completion callback, while it is at zero
                    // width. The callback captures e, so each one shows its own event's value.
                    iTween.ScaleTo(_textMesh.gameObject, iTween.Hash("x", 0, "time", 0.25f, "oncomplete", new System.Action<object>((xxx) =>
                    {
                        _textMesh.text = e.Data.ToString();
                        // Counts of three digits or more are drawn at 0.85: 100 gives 0.85, 99
                        // stays at 1.
                        bool l = (int)e.Data > 99;
                        // x starts at 0 so the next tween grows the text back out from nothing.
                        _textMesh.transform.localScale = new Vector3(0f, l ? 0.85f : 1f, 1f);
                        iTween.ScaleTo(_textMesh.gameObject, iTween.Hash("x", l ? 0.85f : 1f, "time", 0.25f));
                    })));
                    break;

                case "ResoursesLevelEnter":
                    // Keeps the same stacking on the Notification layer: background 1, count image
                    // 2, text 3.
                    _textMesh.GetComponent<Renderer>().sortingLayerName = "Notification";
                    _textMesh.GetComponent<Renderer>().sortingOrder = 3;

                    _bg.sortingLayerName = "Notification";
                    _bg.sortingOrder = 1;

                    _countImg.sortingLayerName = "Notification";
                    _countImg.sortingOrder = 2;
                    break;

                case "ResoursesNormal":
                    // Restores the GuiElements orders; the text order matches the one Awake sets.
                    _textMesh.GetComponent<Renderer>().sortingLayerName = "GuiElements";
                    _textMesh.GetComponent<Renderer>().sortingOrder = 2;

                    _bg.sortingLayerName = "GuiElements";
                    _bg.sortingOrder = 0;

                    _countImg.sortingLayerName = "GuiElements";
                    _countImg.sortingOrder = 1;
                    break;
            }
        }
    }
}
