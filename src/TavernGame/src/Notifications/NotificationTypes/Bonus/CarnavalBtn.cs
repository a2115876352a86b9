/*
 * Drives one carnival level button. Init hides all hearts and decides from the current profile
 * whether the level is open. If the level's trigger is set, it plays a one-time unlock fade, then
 * reveals the level's earned hearts. A locked level gets its collider disabled and an inactive
 * overlay. The profile's per-level and per-heart trigger flags are cleared as their animations
 * start, so each animation plays once.
 */
using System;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using Tavern.Core.Profiler;
using UnityEngine;

namespace TavernGame.src.Notifications.NotificationTypes.Bonus
{
    internal class CarnavalBtn : ThreeStates_Button
    {
        [SerializeField] private SpriteRenderer[] _hearts;
        [SerializeField] private SpriteRenderer _inactiveState;
        [SerializeField] private TextMesh _levelText;
        [SerializeField] private GameObject _prefabUnlock;
        public int _level;

        public void Init(int level)
        {
            // Hearts start at zero scale so AnimateHeart can either snap them to full size or grow
            // them.
            foreach (var item in _hearts)
            {
                item.transform.localScale = Vector3.zero;
            }
            _level = level;
            Unlock();
            AnimateHeart();

            _levelText.text = _level.ToString();
        }

        public void Unlock()
        {
            bool unlock = _level <= ProfileManager.Instance.CurrentProfile.CarnavalLevelUnlocked;
            GetComponent<Collider2D>().enabled = unlock;
            // CarnavalUnlockTriggers is indexed by level number, so it must have an entry for
            // _level.
            if (ProfileManager.Instance.CurrentProfile.CarnavalUnlockTriggers[_level] && unlock)
            {
                ProfileManager.Instance.CurrentProfile.CarnavalUnlockTriggers[_level] = false;
                UnlockAnimation();
            }
            else
                _inactiveState.enabled = !unlock;
        }

        private void UnlockAnimation()
        {
            var pref = Instantiate(_prefabUnlock);
            pref.transform.position = transform.position;
            float x = 0;
            Color color = new Color(1, 1, 1, 1);
            // Fades the inactive overlay from alpha 1 to 0 over 2 seconds, then disables it so it
            // no longer draws.
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", 1,
                "to", 0,
                "time", 2f,
                "easetype", iTween.EaseType.easeOutSine,
                "onupdate", (Action<object>)(xxx =>
                {
                    x = (float)xxx;
                    color.a = x;
                    _inactiveState.color = color;
                }),
                "oncomplete", (Action<object>)(xxx =>
                {
                    _inactiveState.enabled = false;
                })
                ));
        }

        private void HeartAnimation(SpriteRenderer heart)
        {
            float time = 0.5f;
            float delay = 0f;
            iTween.ScaleTo(heart.gameObject, iTween.Hash(
                "scale", Vector3.one,
                "time", time,
                "delay", delay,
                "easetype", iTween.EaseType.easeOutBack,
                "oncomplete", (Action<object>)(xxx =>
                {
                    // Running AnimateHeart again after each grow makes triggered hearts appear one
                    // at a time.
                    AnimateHeart();
                })
                ));
        }

        private void AnimateHeart()
        {
            // Earned hearts up to CarnavalLevelHearts[_level] are walked in order; the first one
            // still triggered is animated and the loop stops. Example with 3 hearts and triggers
            // false, true, true: heart 0 snaps to full and heart 1 grows. When that finishes,
            // hearts 0 and 1 snap and heart 2 grows, and the third pass snaps all three.
            for (int i = 0; i < ProfileManager.Instance.CurrentProfile.CarnavalLevelHearts[_level]; i++)
            {
                if (ProfileManager.Instance.CurrentProfile.CarnavalHeartsUnlockTriggers[_level][i])
                {
                    HeartAnimation(_hearts[i]);
                    ProfileManager.Instance.CurrentProfile.CarnavalHeartsUnlockTriggers[_level][i] = false;
                    break;
                }
                else
                    _hearts[i].transform.localScale = Vector3.one;
            }
        }
    }
}
