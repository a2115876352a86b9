/*
 * Drives a three-stage level progress bar. InitContainer1–3 each set up one item container and
 * store that container's gold threshold. Initialize empties the green bar and slides the panel
 * into view, UpdateBar widens the bar piecewise as gold grows, and TurnToStar turns one container
 * into a star with a sound. Start records the resting height and hides the panel at once, so only
 * Initialize brings it back.
 */
using Tavern.Collections;
using UnityEngine;

namespace TavernGame.Scenes.GuiElements.LevelProgressBar
{
    class LevelProgress : MonoBehaviour
    {
        [SerializeField]
        ItemProgressContainer _container1;
        [SerializeField]
        ItemProgressContainer _container2;
        [SerializeField]
        ItemProgressContainer _container3;
        [SerializeField]
        Transform _greenBar;

        /// <summary>
        /// Resting y taken in Start; Initialize tweens back to it after Hide has moved the panel to
        /// y 10.
        /// </summary>
        float _currentY;
        bool _hided;
        /// <summary>
        /// Thresholds stored by InitContainer1–3; UpdateBar assumes they rise, _gold1 &lt; _gold2
        /// &lt; _gold3.
        /// </summary>
        int _gold1, _gold2, _gold3;

        public bool Hided { get { return _hided; } }

        void Start()
        {
            _currentY = transform.localPosition.y;
            Hide(true);
        }

        public void InitContainer1(string itemToAdd, int goldToCollect)
        {
            _container1.Initialize(itemToAdd, _gold1 = goldToCollect);
        }

        public void InitContainer2(string itemToAdd, int goldToCollect)
        {
            _container2.Initialize(itemToAdd, _gold2 = goldToCollect);
        }

        public void InitContainer3(string itemToAdd, int goldToCollect)
        {
            _container3.Initialize(itemToAdd, _gold3 = goldToCollect);
        }

        /// <summary>
        /// Clears _hided without checking it, so a later Hide animates again; the move starts after
        /// a 0.5 s delay.
        /// </summary>
        public void Initialize()
        {
            _hided = false;
            _greenBar.localScale = new Vector3(0, 1, 1);
            iTween.MoveTo(gameObject, iTween.Hash("y", _currentY, "delay", 0.5f, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));

            Main.SoundManager.PlaySound(SystemSoundsCollection.GuiElementAppear);
        }

        public void Show()
        {
        }

        public void Hide(bool noAnimation = false)
        {
            if (_hided)
                return;

            _hided = true;

            // With noAnimation the time is 0, so the call from Start snaps the panel away at once.
            iTween.MoveTo(gameObject, iTween.Hash("y", 10f, "time", noAnimation ? 0 : 0.5f, "easetype", iTween.EaseType.easeInBack));
        }

        public void UpdateBar(int gold)
        {
            // Each branch maps its gold span onto its own slice of bar width: 0–0.24, 0.33–0.59,
            // 0.68–0.95, then full width. The width jumps at each threshold, for example from
            // nearly 0.24 to 0.33 when gold reaches _gold1.
            if (gold < _gold1)
            {
                _greenBar.localScale = new Vector3(gold * 0.24f / _gold1, 1, 1);
            }
            else if (gold < _gold2)
            {
                // Reached only when _gold1 <= gold < _gold2, so space is positive. Example:
                // thresholds 100 and 200 with gold 150 give 0.33 + 0.26 * 50 / 100 = 0.46.
                float r = 0.25999996f;
                int space = _gold2-_gold1;
                int progress = gold - _gold1;
                float fract = r * progress / space;
                _greenBar.localScale = new Vector3(0.33f + fract, 1, 1);
            }
            else if (gold < _gold3)
            {
                float r = 0.26999998f;
                int space = _gold3 - _gold2;
                int progress = gold - _gold2;
                float fract = r * progress / space;
                _greenBar.localScale = new Vector3(0.68f + fract, 1, 1);
            }
            else
            {
                _greenBar.localScale = Vector3.one;
            }
        }

        public void TurnToStar(int p)
        {
            // Any p outside 1–3 does nothing; the sound plays only when the container's TurnToStar
            // returns true.
            switch(p)
            {
                case 1:
                    if(_container1.TurnToStar())
                        Main.SoundManager.PlaySound(RoomSoundsCollection.GetStar1);

                    break;
                case 2:
                    if (_container2.TurnToStar())
                        Main.SoundManager.PlaySound(RoomSoundsCollection.GetStar2);

                    break;
                case 3:
                    if (_container3.TurnToStar())
                        Main.SoundManager.PlaySound(RoomSoundsCollection.GetStar3);

                    break;
            }
        }
    }
}
