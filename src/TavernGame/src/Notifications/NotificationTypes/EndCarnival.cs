/*
 * Shows the carnival result window and records the result in the player profile. Initialize reads
 * the per-heart prizes and the missed count from the pack and sets up the texts with the gold
 * total at 0; Launch shows hearts already earned and scales the window in. When that ends,
 * LevelEnds saves the best heart count, unlocks the next level and queues any newly earned hearts.
 * AnimateHeart and HeartAnimation then play those hearts one after another while the gold counts
 * up. The gold is credited only when the action from OnCloseAction runs, and that action then
 * loads the main menu.
 */
using System;
using Tavern.Common.Unity.Utils;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using Tavern.Core.Localizator;
using Tavern.Core.Profiler;
using Tavern.Core.Resources;
using Tavern.Collections;
using TavernGame.Notifications;
using UnityEngine;

namespace TavernGame.src.Notifications.NotificationTypes
{
    class EndCarnival : _ANotification
    {
        [SerializeField] private ThreeStates_Button _btnOk;
        /// <summary>
        /// Three heart transforms, indexed in step with _heartsTxt and _prize; Initialize sets them
        /// all to zero scale.
        /// </summary>
        [SerializeField] private Transform[] _hearts;
        [SerializeField] private TextMesh _levelNameTxt;
        [SerializeField] private TextMesh _congratulationTxt;
        [SerializeField] private TextMesh[] _heartsTxt;
        [SerializeField] private TextMesh _servedCustomersTxt;
        [SerializeField] private TextMesh _customersLoosedTxt;
        [SerializeField] private TextMesh _totalGoldTxt;

        private Action _callOnOk;
        /// <summary>
        /// Hearts still waiting to play; AnimateHeart clears each flag as it starts that heart.
        /// </summary>
        private bool[] _heartsToAnimate = new bool[3];

        private int[] _prize;
        private int _missed;

        /// <summary>
        /// Running gold total shown so far, so each heart's count-up starts where the previous one
        /// ended.
        /// </summary>
        private int _currentGold;
        /// <summary>
        /// Sum of the prizes for newly earned hearts, added to the profile's gold when the close
        /// action runs.
        /// </summary>
        private int _goldPrize;

        public override void Initialize(eSavca.Observer.Pack dataPack, Action callOnOk)
        {
            _callOnOk = callOnOk;
            // Index 0 must be an int array holding at least three prizes, one per heart; index 1
            // is the number of customers missed.
            _prize = (int[]) dataPack.Parameters[0];
            _missed = (int)dataPack.Parameters[1];

            foreach (var item in _hearts)
            {
                item.localScale = Vector3.zero;
            }

            SetTextMeshDepth(_levelNameTxt);
            SetTextMeshDepth(_congratulationTxt);
            foreach (var item in _heartsTxt)
	        {
                SetTextMeshDepth(item);
	        }
            SetTextMeshDepth(_servedCustomersTxt);
            SetTextMeshDepth(_customersLoosedTxt);
            SetTextMeshDepth(_totalGoldTxt);

            _levelNameTxt.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(8), new int[] { GlobalParameters.Instance.CarnivalLevel });
            _congratulationTxt.text = LocalizatorManager.Instance.GetString(9);
            for (int i = 0; i < 3; i++)
			{
                _heartsTxt[i].text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(344), new int[] { _prize[i] }, 15);
			}
            _servedCustomersTxt.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(13), new int[] { GlobalParameters.Instance.CarnivalClientsServed });
            _customersLoosedTxt.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(14), new int[] { _missed });
            // The gold text starts at 0 and HeartAnimation counts it up.
            _totalGoldTxt.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(15), new int[] { 0 });
            gameObject.SetActive(false);
        }

        public override void Launch()
        {
            Main.SoundManager.PlaySound(SystemSoundsCollection.BadEndLevel, false, false, false);
            for (int i = 0; i < 3; i++)
            {
                // Hearts already held from earlier runs show at full size, with string 345 in
                // place of their prize.
                if (ProfileManager.Instance.CurrentProfile.CarnavalLevelHearts[GlobalParameters.Instance.CarnivalLevel] > i)
                {
                    _hearts[i].localScale = Vector3.one;
                    _heartsTxt[i].text = LocalizatorManager.Instance.GetString(345);
                }
            }
            gameObject.SetActive(true);
            transform.localScale = Vector3.zero;
            iTween.ScaleTo(gameObject, iTween.Hash(
                "scale", Vector3.one,
                "time", 0.5f,
                "easetype", iTween.EaseType.easeOutBack,
                "oncomplete", new Action<object>(
                    xxx =>
                    {
                        _btnOk.AddEventListener(OnEventHandler);
                        LevelEnds();
                    }
                )
            ));
        }

        private void LevelEnds()
        {
            var lastLevelRes = ProfileManager.Instance.CurrentProfile.CarnavalLevelHearts[GlobalParameters.Instance.CarnivalLevel];
            // Each miss costs one heart: 0 missed gives 3 hearts and 2 missed gives 1.
            var curLevelRes = 3 - _missed;
            // The stored heart count is replaced only by a better result.
            ProfileManager.Instance.CurrentProfile.CarnavalLevelHearts[GlobalParameters.Instance.CarnivalLevel] = curLevelRes > lastLevelRes ? curLevelRes : lastLevelRes;
            ProfileManager.Instance.CurrentProfile.Ach15_Carnival = true;
            // Fewer than three misses unlocks the next carnival level; an unlock that is already
            // higher is never lowered.
            if (_missed < 3 && ProfileManager.Instance.CurrentProfile.CarnavalLevelUnlocked < GlobalParameters.Instance.CarnivalLevel + 1)
            {
                ProfileManager.Instance.CurrentProfile.CarnavalLevelUnlocked = GlobalParameters.Instance.CarnivalLevel + 1;
            }
            ProfileManager.Instance.SaveProfile();

            if (curLevelRes > lastLevelRes)
            {
                // Only hearts between the old and new counts animate. For example, with
                // lastLevelRes 1 and 0 missed, curLevelRes is 3, so hearts 1 and 2 animate and
                // _goldPrize becomes _prize[1] + _prize[2].
                _heartsToAnimate[0] = lastLevelRes == 0;
                _heartsToAnimate[1] = lastLevelRes < 2 && curLevelRes > 1;
                _heartsToAnimate[2] = curLevelRes > 2;

                for (int i = 0; i < 3; i++)
                {
                    if (_heartsToAnimate[i])
                    {
                        _goldPrize += _prize[i];
                    }
                }
                // Starts the chain. Without a better result nothing animates and _goldPrize stays
                // 0.
                AnimateHeart();
            }
        }

        private void HeartAnimation(Transform heart, int prize, TextMesh txt)
        {
            var time = 0.75f;
            var delay = 0.0f;
            // Counts from the previous running total up to that total plus this prize. With prizes
            // 10 then 20, the text shows 0 to 10, then 10 to 30.
            int lastGold = _currentGold;
            var playerGoldPrize = _currentGold += prize;
            int goldPrize = 0;
            iTween.ScaleTo(heart.gameObject, iTween.Hash("scale", Vector3.one, "time", time, "delay", delay, "easetype", iTween.EaseType.easeOutBack,
                "oncomplete", new Action<object>(
                (xxx) =>
                {
                    // When the heart finishes growing, its text switches and the next queued heart
                    // starts.
                    txt.text = LocalizatorManager.Instance.GetString(345);
                    AnimateHeart();
                }
            )));

            iTween.ValueTo(gameObject, iTween.Hash("from", lastGold, "to", playerGoldPrize, "time", time, "delay", delay, "easetype", iTween.EaseType.easeOutSine,
                "onupdate",
                 new Action<object>(
                     xxx =>
                     {
                         // Tween values are floats, so they are floored before being written into
                         // the gold text.
                         goldPrize = Mathf.FloorToInt((float)xxx);
                         _totalGoldTxt.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(15), new int[] { goldPrize });
                     }
                     )
            ));
        }

        private void AnimateHeart()
        {
            // Plays only the first pending heart and clears its flag; the completion of
            // HeartAnimation calls back here for the next one.
            for (int i = 0; i < 3; i++)
            {
                if (_heartsToAnimate[i])
                {
                    HeartAnimation(_hearts[i], _prize[i], _heartsTxt[i]);
                    _heartsToAnimate[i] = false;
                    break;
                }
            }
        }

        public override Action OnCloseAction
        {
            get
            {
                // Reading the property unhooks the OK button.
                _btnOk.RemoveEventListener(OnEventHandler);

                return () =>
                {
                    // The gold is credited and the profile saved here, so running the close action
                    // is what pays out the prize.
                    ProfileManager.Instance.CurrentProfile.Gold += _goldPrize;
                    ProfileManager.Instance.SaveProfile();
                    ProfileManager.Instance.CurrentProfile.CarnivalTabTrigger = true;
                    Main.ScenesManager.LoadScene("MainMenu", false);
                };
            }
        }

        protected override void OnEventHandler(object sender, eSavca.Observer.ERespond e)
        {
            switch (e.Type)
            {
                case "Clicked":
                    // Only OK clicks are forwarded, as "OnOk".
                    if ((ThreeStates_Button)sender == _btnOk)
                    {
                        DispatchEvent(new eSavca.Observer.ERespond("OnOk", null));
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Same sorting setup as EndLevel: the "Notification" layer at order 2.
        /// </summary>
        private void SetTextMeshDepth(TextMesh textMesh)
        {
            textMesh.GetComponent<Renderer>().sortingLayerName = "Notification";
            textMesh.GetComponent<Renderer>().sortingOrder = 2;
        }
    }
}
