/*
 * Cook state for preparing an order: it shows the tool, plays the working animation and room
 * sound, and counts down the preparing time for the order's food type. It then sends
 * "CookFoodPrepared" with the order and returns to idle.
 */
using eSavca;
using eSavca.Observer;

using Tavern.Common.EventSystem.Streams;
using Tavern.Common.Links;
using Tavern.Core.Profiler;
using UnityEngine;
using Tavern.Collections;

namespace Tavern.Core.Bots.Peoples.Cook.CookStates
{
    public class Work : _ACookState
    {
        private float _timeToWork;
        GameObject _soundWork;
        bool _trigger;

        public Work(CookBehaviour cook) : base(cook) { }

        public override void OnEnable(bool resetLifeTime = true)
        {
            Cook.HideTool(false);
            Cook.PlayAnimation(CookAnimationTypes.Working.ToString(), true);
            // Needs an order set before entering; reading Value on an empty order throws.
            _timeToWork = Cook.FoodPreparingTime[Cook.CurrentCustomerOrder.Value.FoodType];

            // A sound still alive from an earlier enable is kept rather than started twice.
            if (_soundWork == null)
            {
                _soundWork = Links.Instance.Main.PlaySpecialRoomSound(RoomSoundsCollection.CookWorking);
            }
        }

        public override void Update()
        {
            Cook.AnimationMixerTick();

            // While a tutorial window is open the countdown is paused; once it closes the timer is
            // zeroed, so the food is finished in that same update.
            if (Links.Instance.TutorialManager.TutorialWindowOn)
            {
                _trigger = true;
                return;
            }
            else if (_trigger)
            {
                _timeToWork = 0;
                _trigger = false;
            }

            _timeToWork -= Time.deltaTime;
            if (_timeToWork <= 0)
            {
                StopWorkingSound();
                Cook.DispatchEvent(new ERespond("CookFoodPrepared", Cook.CurrentCustomerOrder));
               
                Cook.SetState(Cook.StateIdle);
            }
        }

        public override void ForceStopWork()
        {
            StopWorkingSound();
            Cook.SetState(Cook.StateIdle);
        }

        void StopWorkingSound()
        {
            // Any error from destroying the sound is swallowed; the reference is cleared either
            // way so the next enable starts a new sound.
            try
            {
                GameObject.Destroy(_soundWork);
            }
            catch (System.Exception)
            {

            }

            _soundWork = null;
        }
    }
}
