/*
 * Pet states. Idle plays the idle animation, ticks the mixer each frame and switches to burning on
 * BurnAll. Burn plays the burning animation, which fills _animationTime through the ref argument,
 * and plays the dragon sound. It returns to idle once that time has passed and ignores further
 * BurnAll calls. The base class logs an exception for unsupported Idle or BurnAll calls instead of
 * throwing.
 */
using System;
using System.Reflection;
using Tavern.Core.Bots.Garcon;
using Tavern.Core.Bots.Garcon.GarconStates;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Tavern.Core.Bots.Pet.PetStates
{
    public class Burn : _APetState
    {
        private float _animationTime;

        public Burn(PetBehaviour pet)
            : base(pet)
        {
        }

        public override void OnEnable(bool resetLifeTime = true)
        {
            Pet.PlayAnimation(PetAnimationTypes.Burning.ToString(), ref _animationTime);
            Common.Links.Links.Instance.Main.PlaySound(Tavern.Collections.RoomSoundsCollection.DragonAction);
        }

        public override void Update()
        {
            // For example, if PlayAnimation writes 1.5, idle is entered after 1.5 seconds of frame
            // time. Burn does not tick the animation mixer.
            _animationTime -= Time.deltaTime;

            if (_animationTime <= 0)
            {
                Pet.SetState(Pet.StateIdle);
            }
        }

        public override void BurnAll()
        {
        }
    }

    public class Idle : _APetState
    {
        public Idle(PetBehaviour pet) : base(pet)
        {
        }

        public override void OnEnable(bool resetLifeTime = true)
        {
            Pet.PlayAnimation(PetAnimationTypes.Idle.ToString());
        }

        public override void Update()
        {
            Pet.AnimationMixerTick();
        }

        public override void BurnAll()
        {
            Pet.SetState(Pet.StateBurn);
        }
    }


    public abstract class _APetState : IActions, IPetActions
    {
        protected readonly PetBehaviour Pet;

        protected _APetState(PetBehaviour pet)
        {
            Pet = pet;
        }

        private string ProtocolCorruptedMess(string methodName)
        {
            // For example, calling Idle() on Burn logs ">> STATES COOK PROTOCOL: is forbiden to
            // call Idle from Burn state".
            return ">> STATES COOK PROTOCOL: is forbiden to call " + methodName + " from " + GetType().Name + " state";
        }

        #region Overrides

        public virtual void OnEnable(bool resetLifeTime = true)
        {
        }

        public virtual void OnDisable()
        {
        }

        public virtual void Update()
        {
        }

        public virtual void OnDestoy()
        {
        }

        #endregion


        public virtual void Idle()
        {
            Debug.LogException(new Exception(ProtocolCorruptedMess(MethodBase.GetCurrentMethod().Name)));
        }

        public virtual void BurnAll()
        {
            Debug.LogException(new Exception(ProtocolCorruptedMess(MethodBase.GetCurrentMethod().Name)));
        }
    }
}
