/*
 * Thief state for a single robbery. On entry it takes the target customer from the previous state,
 * places the thief one unit off on x and z from that customer, faces them and marks them robbed.
 * It then plays the action sound and scales the thief up from zero in a quarter-second tween.
 * Update counts down the action animation time and then returns to idle. Leaving spawns an
 * enlarged teleport effect at the thief's position.
 */
using System;
using Tavern.Collections;
using Tavern.Common.EventSystem;
using Tavern.Common.Links;
using Tavern.Core.Bots.Peoples.Customers;
using eSavca.Observer;
using UnityEngine;

namespace Tavern.Core.Bots.Peoples.Bosses.Thief.ThiefStates
{
    public class ThiefAction: _AThiefStates
    {
        private float _animationTime;

        private GameObject _teleportFx;

        public ThiefAction(ThiefBehaviour boss, GameObject teleportFX) : base(boss)
        {
            _teleportFx = teleportFX;
        }

        #region IActions impl

        public override void OnDisable()
        {
            var teleportParticles = UnityEngine.Object.Instantiate(_teleportFx) as GameObject;

            teleportParticles.name = "Teleport(fromAction)";
            teleportParticles.GetComponent<ParticleSystem>().startSize *= 1.3f;
            // The effect is placed 1.3 units above and 1 unit forward of the thief, at 1.3 times
            // the prefab's start size.
            teleportParticles.transform.position = Boss.transform.position + new Vector3(0, 1.3f, 1);
        }

        public override void OnEnable(bool resetLifeTime = true)
        {
            // Relies on SetState storing the previous state before enabling this one. The idle
            // state sets CustomerToRob just before switching here.
            var customer = ((_AThiefStates)Boss.PreviousState).CustomerToRob;

            Boss.transform.position = customer.transform.position + new Vector3(1, 0, 1);
            // Starting from zero scale lets the tween below pop the thief into view.
            Boss.transform.localScale = Vector3.zero;
            Boss.transform.LookAt(customer.transform);
            customer.RobbedByAThief();

            Links.Instance.Main.PlaySound(RoomSoundsCollection.Boss3Action);

            iTween.ScaleTo(Boss.gameObject,
                           iTween.Hash(
                                       "scale", Vector3.one,
                                       "time", .25f,
                                       "easetype", iTween.EaseType.easeOutBack));

            // Update counts _animationTime down to zero, so its starting value comes from this
            // call by ref.
            Boss.PlayAnimation(ThiefAnimationTypes.Action.ToString(), ref _animationTime);
        }


        public override void Update()
        {
            _animationTime -= Time.deltaTime;

            if (_animationTime <= 0)
            {
                Boss.SetState(Boss.StateIdle);
            }
        }
        #endregion

    }
}
