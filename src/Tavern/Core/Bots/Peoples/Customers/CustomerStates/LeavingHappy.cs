/*
 * Plays a satisfied customer's exit. On entry it announces the departure, starts the leaving
 * animation, disables the collider, calls LeaveHappy, shows hearts and plays a type-specific
 * sound. Update counts down the animation length reported by PlayAnimation, then sets the global
 * happy-leave flag and dispatches "Die".
 */
using eSavca.Observer;
using Tavern.Collections;
using Tavern.Common.EventSystem.Streams;
using Tavern.Common.Links;
using Tavern.Core.Resources;
using UnityEngine;

namespace Tavern.Core.Bots.Peoples.Customers.CustomerStates
{
	public class LeavingHappy : AState
	{
		#region Fields

		private float _animationTime;

		#endregion
		
		#region Constructors

		public LeavingHappy(CustomerBehaviour customer)
			: base(customer)
		{ }

		#endregion
		
		#region Methods
		

		#region Public

		public override void OnEnable(bool resetLifeTime = true)
		{
			Customer.DispatchEvent(new ERespond("Customer:LeavingHappy", null));
			// PlayAnimation writes the clip length into _animationTime through the ref argument.
			this.Customer.PlayAnimation(CustomerAnimationTypes.LeavingHappy.ToString(), ref _animationTime);
			this.Customer.DeactivateCollider();
			this.Customer.LeaveHappy();
            Customer.SetHeartsFX();
            switch (this.Customer.CustomerType)
            {
                case "Peasant":
                    Links.Instance.Main.PlaySound(RoomSoundsCollection.PeasantLeaveHappy);
                    break;
                case "Kid":
                    Links.Instance.Main.PlaySound(RoomSoundsCollection.KidLeaveHappy);
                    break;
                case "Elite":
                    Links.Instance.Main.PlaySound(RoomSoundsCollection.EliteLeaveHappy);
                    break;
                case "Knight":
                    Links.Instance.Main.PlaySound(RoomSoundsCollection.KnightLeaveHappy);
                    break;
            }
		}

		public override void Update()
		{
			this._animationTime -= Time.deltaTime;
			if (this._animationTime <= 0)
			{
				// Set to true here; LeavingUnpleased sets the same global to false.
				GlobalParameters.Instance.CustomerLeaveHappy = true;
				Customer.DispatchEvent(new ERespond("Die", null));
			}
		}

        /// <summary>
        /// Table events are ignored, so a leaving customer is not pulled back into another state.
        /// </summary>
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
