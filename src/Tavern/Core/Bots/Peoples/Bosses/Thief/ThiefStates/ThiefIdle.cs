/*
 * Thief state in which it sits on a free chair, waits for a customer's robbery countdown to
 * expire, and periodically teleports to another chair. Chair handling goes through events on the
 * boss. Thief:EchoChair collects candidate chair ids through a callback, Thief:ChooseChair hands
 * back the chair transform to parent to, and Thief:FreeChair releases the remembered id. On enable
 * the state picks a chair other than the last one when it can, then seats and shows the thief. On
 * disable it releases the chair and leaves a teleport effect. Update switches to the action state
 * for the first due customer, or re-enters idle once the teleport interval passes and a chair
 * answers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tavern.Collections;
using Tavern.Common.EventSystem;
using Tavern.Common.Links;
using Tavern.Core.Bots.Peoples.Customers;
using eSavca.Observer;
using UnityEngine;

namespace Tavern.Core.Bots.Peoples.Bosses.Thief.ThiefStates
{
    public class ThiefIdle : _AThiefStates
    {
        #region Properties

        /// <summary>
        /// Seconds between teleports; zero or less turns teleporting off.
        /// </summary>
        private int _teleportFrq;

        #endregion


        #region Fields
        /// <summary>
        /// Id of the chair last chosen; -1 before the first pick.
        /// </summary>
        private int _remChairId = -1;

        /// <summary>
        /// Whether any chair answered at the last disable. When false, the chair was not freed, and
        /// the next enable skips choosing and keeps _remChairId.
        /// </summary>
        private bool _chairFlag = true;

        /// <summary>
        /// Lets the entry sound and piece show fire only on the first qualifying enable.
        /// </summary>
        private bool _enterTrigger = true;

        private float _teleportDelayCount;

        private GameObject _teleportFx;
        #endregion


        public ThiefIdle(ThiefBehaviour boss, int teleportFrq, GameObject teleportFX) : base(boss)
        {
            _teleportFrq = teleportFrq;
            _teleportFx = teleportFX;
        }

        /// <summary>
        /// Releases the remembered chair. Called on disable and from the behaviour's OnDestroy
        /// while idle.
        /// </summary>
        public void FreeChair()
        {
            Boss.DispatchEvent(new ERespond("Thief:FreeChair", _remChairId));
        }


        #region IActions impl

        public override void OnDisable()
        {
            // Echoing before freeing means that, if no chair answers, the remembered chair stays
            // held and is reused on the next enable.
            var chairIds = new List<int>(2);
            Boss.DispatchEvent(new ERespond(
                                            (chairId) =>
                                            {
                                                chairIds.Add((int)chairId);
                                            },
                                            "Thief:EchoChair"));

            _chairFlag = chairIds.Count > 0;

            if(_chairFlag)
                FreeChair();

            if (_teleportFx != null)
            {
                var teleportParticles = UnityEngine.Object.Instantiate(_teleportFx) as GameObject;

                teleportParticles.name = "Teleport(fromIdle)";
                teleportParticles.GetComponent<ParticleSystem>().startSize *= 1.3f;
                // Parented to the thief's parent, which OnEnable set to the chair, so the effect
                // appears 1 unit above the seat being left.
                teleportParticles.transform.parent = Boss.transform.parent;
                teleportParticles.transform.localPosition = new Vector3(0, 1, 0);
            }
        }


        public override void OnEnable(bool resetLifeTime = false)
        {
            //Find all chairs (without table)
            var chairIds = new List<int>();
            Boss.DispatchEvent(new ERespond(
                                            (chairId) =>
                                            {
                                                chairIds.Add((int)chairId);
                                            },
                                            "Thief:EchoChair"));

            // Proceeds when chairs answered, or when the last disable found none and the
            // remembered chair is kept. Otherwise this enable does nothing and the thief stays
            // where it was.
            if (chairIds.Count > 0 || !_chairFlag)
            {
                if (_chairFlag)
                {
                    //Find new chair id different from _remChairId
                    var chairId = _remChairId;

                    // If every candidate equals _remChairId, the thief keeps that chair.
                    while (chairId == _remChairId && chairIds.Any(id => id != _remChairId))
                    {
                        // Example: candidates [4, 7] with 4 remembered redraw until 7 comes up,
                        // while [4] alone skips the loop and keeps 4. On the first pick -1 differs
                        // from every id, so any candidate may be drawn. Integer Random.Range
                        // excludes Count, so each index is valid.
                        chairId = chairIds[UnityEngine.Random.Range(0, chairIds.Count)];
                    }

                    _remChairId = chairId;
                }

                // The sound and piece show happen only on the first enable that passes
                // resetLifeTime as true.
                if (resetLifeTime && _enterTrigger)
                {
                    _enterTrigger = false;

                    Links.Instance.Main.PlaySound(RoomSoundsCollection.Boss3Teleport);
                    TavernGame.Main.CPieceManager.ShowPiece("boss3");
                }


                //Move Thief to chair
                Boss.DispatchEvent(new ERespond((chair) =>
                                               {
                                                   Boss.transform.parent = (Transform)chair;
                                                   // Seats the thief slightly below and forward of the
                                                   // chair origin, facing along the chair's rotation.
                                                   Boss.transform.localPosition = new Vector3(0, -.18f, .5f);
                                                   Boss.transform.localEulerAngles = Vector3.zero;
                                               },
                                               _remChairId, "Thief:ChooseChair"));

                //Show Thief
                iTween.ScaleTo(Boss.gameObject,
                               iTween.Hash(
                                           "scale", Vector3.one,
                                           "time", .25f,
                                           "easetype", iTween.EaseType.easeOutBack));
                Boss.PlayAnimation(ThiefAnimationTypes.Idle.ToString());

                // Each completed seating restarts the teleport interval.
                _teleportDelayCount = 0;
            }
        }


        public override void Update()
        {
            //Count delay of Thief attack
            foreach (var item in Boss.CustomersListToRob)
            {
                // Lowers the DelayRob objects in place; the dictionary itself is not changed while
                // it is being enumerated.
                item.Value.Seconds -= Time.deltaTime;
            }

            var customersReadyToRob =
                Boss.CustomersListToRob.Where(
                                              (customer) =>
                                              {
                                                  return customer.Value.Seconds <= 0;
                                              });

            // Only the first due customer is taken, and Update returns at once. CustomerToRob must
            // be set before SetState, because the action state reads it from the previous state on
            // enable.
            foreach (var item in customersReadyToRob)
            {
                CustomerToRob = item.Key;
                Boss.SetState(Boss.StateAction);
                return;
            }

            if (_teleportFrq > 0)
            {
                _teleportDelayCount += Time.deltaTime;

                // Example: with a frequency of 5, after 5 seconds idle re-enters itself if any
                // chair answers, moving the thief and resetting the count. With no chair, the
                // count is not reset, so this check repeats every frame until one answers.
                if (_teleportDelayCount >= _teleportFrq)
                {
                    //Find all chairs (including with table)
                    var chairs = 0;
                   Boss.DispatchEvent(new ERespond((chairId) =>
                                                   {
                                                       chairs++;
                                                   },
                                                   "Thief:EchoChair"));

                    if (chairs > 0)
                    {
                        Boss.SetState(Boss.StateIdle);
                    }
                }
            }
        }
        #endregion
    }
}
