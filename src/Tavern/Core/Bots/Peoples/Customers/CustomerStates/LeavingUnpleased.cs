/*
 * Handles a customer leaving unhappy. Customers in a waiting or bench zone vanish at once: the
 * global happy-leave flag is cleared and "Die" is dispatched without sound or animation. For any
 * other zone reply, including a seated customer, a type-specific sound and leaving animation play,
 * the dish is thrown away, and the chair may be destroyed. Update then dispatches "Die" when the
 * animation time has run out.
 */
using System;
using eSavca.Observer;
using Tavern.Collections;
using Tavern.Common.EventSystem.Streams;
using Tavern.Common.Links;
using Tavern.Core.Resources;
using UnityEngine;

namespace Tavern.Core.Bots.Peoples.Customers.CustomerStates
{
	public class LeavingUnpleased : AState
	{
		#region Fields

		private float _animationTime;
        /// <summary>
        /// Set by the constructor; when true, leaving from a table also dispatches
        /// "ChairDestroyerLeavingUnpleased".
        /// </summary>
        private bool _destroyChair;

		#endregion

		#region Constructors

		public LeavingUnpleased(CustomerBehaviour customer, bool destroyChair)
			: base(customer) { this._destroyChair = destroyChair; }

        #endregion
        #region Methods

        #region Public

        public override void OnEnable(bool resetLifeTime = true)
		{
			Customer.DispatchEvent(new ERespond("Customer:LeavingUnpleased", null));
			var zoneID = string.Empty;
			// The zone ID arrives through the ERespond callback; an empty or unknown reply falls
			// to the default branch like a seated customer.
			this.Customer.DispatchEvent(new ERespond(obj => { zoneID = (string) obj; }, "GetWaitingZoneTypeTempOrCurrent"));
			switch (zoneID)
			{
				case "waitingzone":
					GlobalParameters.Instance.CustomerLeaveHappy = false;
					Customer.DispatchEvent(new ERespond("Die", null));
					return;
				case "benchzone":
					GlobalParameters.Instance.CustomerLeaveHappy = false;
					Customer.DispatchEvent(new ERespond("Die", null));
					return;
				default:
                    switch (Customer.CustomerType)
                    {
                        case "Peasant":
                            Links.Instance.Main.PlaySound(RoomSoundsCollection.PeasantLeaveUnpleased);
                            break;
                        case "Kid":
                            Links.Instance.Main.PlaySound(RoomSoundsCollection.KidLeaveUnpleased);
                            break;
                        case "Elite":
                            Links.Instance.Main.PlaySound(RoomSoundsCollection.EliteLeaveUnpleased);
                            break;
                        case "Knight":
                            Links.Instance.Main.PlaySound(RoomSoundsCollection.KnightLeaveUnpleased);
                            break;
                    }
                    // On the Carnival level, knights use the happy leaving clip even though they
                    // leave unpleased.
                    if (Application.loadedLevelName.Equals("Carnival") && Customer.CustomerType.Equals("Knight"))
                    {
                        // The clip length comes back through the ref argument and drives the
                        // countdown in Update.
                        this.Customer.PlayAnimation(CustomerAnimationTypes.LeavingHappy.ToString(), ref _animationTime);
                    }
                    else
                    {
                        this.Customer.PlayAnimation(CustomerAnimationTypes.LeavingUnpleased.ToString(), ref _animationTime);
                    }
					this.Customer.DeactivateCollider();
					// The dish is activated before DishToGarbage acts on it.
					this.Customer.ActivateDish();
					this.Customer.DishToGarbage();
                    if (_destroyChair)
                    {
                        Customer.DispatchEvent(new ERespond("ChairDestroyerLeavingUnpleased", null));
                    }
					break;
			}
		}

		public override void Update()
		{
			this._animationTime -= Time.deltaTime;
			if (this._animationTime <= 0)
			{
				// Clears the same global flag that LeavingHappy sets to true.
				GlobalParameters.Instance.CustomerLeaveHappy = false;
				Customer.DispatchEvent(new ERespond("Die", null));
			}
		}

        public override void OnTableNoise()
        {
        }

        public override void RequestCleanTable()
        {
        }

		public override void OnTableClear()
		{
		}

		#endregion

		#endregion
    }
}
