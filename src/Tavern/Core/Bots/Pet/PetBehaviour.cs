/*
 * Pet bot with an idle state and a burning state, plus a serializable animation entry that pairs a
 * type with two clips. Initialize sets up the collector, builds both states and enters idle.
 * BurnGarbage passes the request to the current state, and only idle acts on it. Animation events
 * switch emission on or off for every particle system under FireObject. The done-burning event is
 * passed on as Pet:ClearGarbage to this behaviour's listeners.
 */
using Tavern.Common.EventSystem.Streams;
using Tavern.Common.Unity.AnimationMixer;
using Tavern.Common.Unity.Utils;
using Tavern.Core.Bots.Pet.PetStates;
using Tavern.Common.Links;
using Tavern.Core.Bots.Garcon;
using Tavern.Core.Resources;
using UnityEngine;

namespace Tavern.Core.Bots.Pet
{
    [System.Serializable]
    public struct PetAnimationCollector : IAnimationMixer
    {
        [SerializeField]
        private PetAnimationTypes AnimationType;
        [SerializeField]
        private AnimationClip AnimationClip1;
        [SerializeField]
        private AnimationClip AnimationClip2;
        System.Enum IAnimationMixer.Type
        {
            get
            {
                return AnimationType;
            }
        }
        AnimationClip IAnimationMixer.AnimClip1
        {
            get
            {
                return AnimationClip1;
            }
        }
        AnimationClip IAnimationMixer.AnimClip2
        {
            get
            {
                return AnimationClip2;
            }
        }
    }
    public class PetBehaviour : _AnimationCollector<PetAnimationCollector>, IBotBehaviour, IPetBehaviour
    {
        public GameObject FireObject;


        protected override void OnEventHandler(object sender, eSavca.Observer.ERespond e)
        {
            switch (e.Type)
            {
                case "AnimationTalk:PetFireOn":
                    // The true argument includes inactive children, so particle systems under
                    // disabled objects are switched too.
                    ParticleSystem[] syst = FireObject.GetComponentsInChildren<ParticleSystem>(true);
                    foreach (ParticleSystem system in syst)
                        system.enableEmission = true;

                    break;

                case "AnimationTalk:PetFireOff":
                    ParticleSystem[] syst2 = FireObject.GetComponentsInChildren<ParticleSystem>(true);
                    foreach (ParticleSystem system in syst2)
                        system.enableEmission = false;

                    break;

                // This only relays the end of the burn animation to listeners. The return to idle
                // is driven by Burn's own timer.
                case "AnimationTalk:PetDoneBurning":
                    DispatchEvent(new eSavca.Observer.ERespond("Pet:ClearGarbage", null));
                    break;
            }
        }

        #region IBotBehaviour

        public IActions CurrentState { get; private set; }

        public IActions PreviousState { get; set; }

        #endregion

        #region IPetBehaviour

        public Idle StateIdle { get; private set; }
        public Burn StateBurn { get; private set; }

        public void Initialize()
        {
            base.Initialize();
            StateIdle = new Idle(this);
            StateBurn = new Burn(this);
            SetState(StateIdle);
        }

        /// <summary>
        /// The cast requires the current state to be an _APetState. While burning, the call is
        /// ignored.
        /// </summary>
        public void BurnGarbage()
        {
            ((_APetState)CurrentState).BurnAll();
        }

        #endregion

        /// <summary>
        /// Enters the new state through OnEnable without calling OnDisable on the old state.
        /// </summary>
        protected internal void SetState(_APetState state)
        {
            CurrentState = state;
            CurrentState.OnEnable();
        }

        private void Update()
        {
            // The null check covers frames that run before Initialize.
            if (CurrentState != null) CurrentState.Update();
        }

        private void OnDestroy()
        {
            if (CurrentState != null) CurrentState.OnDestoy();
        }
    }
}
