/*
 * Shows the player's gold in a slide-in panel. It subscribes to profile events in Awake and hides
 * itself instantly in Start. On each gold change it redraws the figure, and after the first value
 * it counts up or down to the new amount. Show and Hide slide between the recorded height and y 9,
 * and _hided makes repeated calls do nothing.
 */
using Tavern.Collections;
using Tavern.Core.Profiler;
using UnityEngine;

namespace TavernGame.Scenes.GuiElements.ResourcePanel
{
    class GoldView : MonoBehaviour
    {
        [SerializeField]
        TextMesh _textMesh;

        /// <summary>
        /// -1 marks that no amount has been shown yet, so the first change is written directly
        /// without a tween.
        /// </summary>
        int _currentGold = -1; 
        float _currentY;
        bool _hided;
        public bool Hided { get { return _hided; } }

        void Awake()
        {
            ProfileManager.Instance.AddEventListener(OnEventHandler);
        }

        void Start()
        {
            _textMesh.GetComponent<Renderer>().sortingLayerName = "GuiElements";
            _textMesh.GetComponent<Renderer>().sortingOrder = 2;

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

            iTween.MoveTo(gameObject, iTween.Hash("y", 9f, "time", noAnimation?0:0.5f, "easetype", iTween.EaseType.easeInBack));
        }

        void OnEventHandler(object sender, eSavca.Observer.ERespond e)
        {
            switch (e.Type)
            {
                case "ProfileLoaded":
                    // Replays the loaded profile's gold as an ordinary GoldChange, so both paths
                    // use one formatter.
                    OnEventHandler(null, new eSavca.Observer.ERespond("GoldChange", ProfileManager.Instance.CurrentProfile.Gold));
                    break;
                case "GoldChange":
                    int gold = (int)e.Data; 
                    if (_currentGold == -1)
                    {    
                        // Amounts above 999999 are shown in thousands by integer division, for
                        // example 1234567 becomes "1234 k".
                        _textMesh.text = gold > 999999 ? Mathf.Floor(gold / 1000) + " k" : gold.ToString();
                        _currentGold = gold;
                    }
                    else
                    {
                        int start = _currentGold;
                        _currentGold = gold;
                        // _currentGold jumps to the target at once, so a change that arrives
                        // mid-tween starts counting from the previous target, not from the figure
                        // on screen.
                        iTween.ValueTo(gameObject, iTween.Hash("from", start, "to", _currentGold, "time", 1.5f, "easetype", iTween.EaseType.easeOutSine, "onupdate", new System.Action<object>((xxx) =>
                        {
                            // Floors each interpolated value so the text passes only through whole
                            // numbers and uses the same "k" rule.
                            gold = Mathf.FloorToInt((float)xxx);
                            _textMesh.text = gold > 999999 ? Mathf.Floor(gold / 1000) + " k" : gold.ToString();
                        })));
                    }
                    
                    break;
            }
        }

        void OnDestroy()
        {
            ProfileManager.Instance.RemoveEventListener(OnEventHandler);
        }
    }
}
