/*
 * Keeps a customer who has ordered waiting for the dish. The customer grows angry each time
 * _timeOfPeace passes and moves to StateEating when StartEat is called. A candy request is rolled
 * in the constructor as a count of entries to wait through. Each OnEnable decrements that count,
 * and when it reaches zero the customer switches to StateWishingCandies instead. CallSecondObjects
 * highlights the dish and, outside regular rooms, the machine that makes the expected food type.
 */
using eSavca.Observer;
using System;
using Tavern.Collections;
using Tavern.Common.EventSystem.Streams;
using Tavern.Common.Links;
using Tavern.Core.Bots.Garcon;
using Tavern.Core.Bots.Peoples.Customers.CustomerStates.Intefaces;
using UnityEngine;
using System.Linq;

namespace Tavern.Core.Bots.Peoples.Customers.CustomerStates
{
	public class WaitingForFood : AState, IWish
	{
		#region Fields

		private float _timeOfPeace;
		private float _tickCounter;
		private float _callForCandiesChance;
		/// <summary>
		/// -1 means no candy request is pending; a positive value counts further entries before the
		/// request, and zero triggers it.
		/// </summary>
		private int _countAngerToCallCandies = -1;

		#endregion
		
		#region Constructors

		public WaitingForFood(CustomerBehaviour customer, float timePiece, float callCandiesChance)
			: base(customer)
		{
			_timeOfPeace = timePiece;
			_callForCandiesChance = callCandiesChance;
			CalculateCandiesCall();
		}

		#endregion

		#region Methods

		#region Public

		public override void OnEnable(bool resetLifeTime = true)
		{
			// Trace with count 2: the first entry leaves 1, re-entry after anger leaves 0, and the
			// next entry switches to StateWishingCandies and sets -1. A negative count only keeps
			// falling here, so it does not trigger.
			if (this._countAngerToCallCandies == 0)
			{
				this._countAngerToCallCandies = -1;
				Customer.SetState(this.Customer.StateWishingCandies);
			}
			else
			{
				this._countAngerToCallCandies--;
				Customer.PlayAnimation(CustomerAnimationTypes.SittingAtTheTableWaitingOrder.ToString());
			}
		}

		public override void Update()
		{
			_tickCounter += Time.deltaTime;
			if (_tickCounter >= _timeOfPeace)
			{
				_tickCounter = 0;
				Customer.SetState(Customer.StateAnger);
			}
			base.Update();
		}

		public override void StartEat()
		{
			Customer.SetState(Customer.StateEating);
		}

        public override bool IsReadyForIteration()
        {
            return true;
        }

		public override void CallSecondObjects()
		{
            // Nothing is highlighted unless the customer lists the dish iterator among its
            // secondary iterations.
            if (!Customer.SecondaryIterations.Contains(typeof(IGDishIterator)))
			{
                return;
			}

            GameStream.DispatchEvent(GameStreamEvent.HighlightSecondaryObjects, new Pack { Parameters = new object[] { typeof(IGDishIterator), typeof(IGCustomerIterator), Customer.ID } });

			// Food types 0, 1 and 2 map to the meat, honey and popcorn machines; each is
			// highlighted only if it is listed in SecondaryIterations.
			if (!Customer.RegularRoom)
			{
                if (this.Customer.FoodTypeExpected == 0)
				{
                    if (!Customer.SecondaryIterations.Contains(typeof(IGMeatMachineIterator)))
					{
						return;
					}
				
					GameStream.DispatchEvent(GameStreamEvent.HighlightSecondaryObjects, new Pack { Parameters = new object[] { typeof(IGMeatMachineIterator) } });
				}
                else if (this.Customer.FoodTypeExpected == 1)
				{
                    if (!Customer.SecondaryIterations.Contains(typeof(IGHoneyMachineIterator)))
					{
						return;
					}
				
					GameStream.DispatchEvent(GameStreamEvent.HighlightSecondaryObjects, new Pack { Parameters = new object[] { typeof(IGHoneyMachineIterator) } });
				}
                else if (this.Customer.FoodTypeExpected == 2)
				{
                    if (!Customer.SecondaryIterations.Contains(typeof(IGPopcornMachineIterator)))
					{
						return;
					}
				
					GameStream.DispatchEvent(GameStreamEvent.HighlightSecondaryObjects, new Pack { Parameters = new object[] { typeof(IGPopcornMachineIterator) } });
				}
			}
		}

        public override void OnTableNoise()
        {
            this.Customer.SetState(this.Customer.StateAnger);
        }

        public override void RequestCleanTable()
        {
        }

        public override void OnTableClear()
        {
        }


		public override void UpdatePieceTime(float percent)
		{
			// Patience grows by a percentage of itself: 15 s with percent 20 gives 18 s.
			var increment = (_timeOfPeace * percent) / 100;
			_timeOfPeace += increment;
		}

		public override void UpdateOrderCandy(float percent)
		{
			// With the count at -1 the chance is left unchanged and nothing is re-rolled.
			if (this._countAngerToCallCandies == -1)
			{
				return;
			}

			var increment = (_callForCandiesChance * percent) / 100;
			_callForCandiesChance += increment;
			CalculateCandiesCall();
		}

		#endregion

		#region Private

		private void CalculateCandiesCall()
		{
			// Result is 1 to 99 because Unity's integer Random.Range excludes the upper bound; on
			// a hit the count becomes 1 or 2, and on a miss the current count is kept.
			var result = UnityEngine.Random.Range(1, 100);
			if (result <= this._callForCandiesChance)
			{
				this._countAngerToCallCandies = UnityEngine.Random.Range(1, 3);
			}
		}

		#endregion

		#endregion
    }
}
