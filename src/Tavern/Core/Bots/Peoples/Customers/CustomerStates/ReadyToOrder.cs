/*
 * Keeps a seated customer calling the garcon until an order is taken. OnEnable restarts the
 * patience counter and plays the calling animation. Unless the customer is coming back from
 * StateAnger, it also plays the type-specific sound, and at tutorial step 4 it points the tutorial
 * at the customer's button. If Update counts up to _timeOfPeace before MakeOrder is called, the
 * customer switches to StateAnger, which later returns here. This cycle of impatience repeats
 * until the order is made or patience runs out.
 */
using eSavca.Observer;
using System;
using Tavern.Collections;
using Tavern.Common.EventSystem.Streams;
using Tavern.Common.Links;
using Tavern.Core.Bots.Peoples.Customers.CustomerStates.Intefaces;
using TavernGame.Scenes.Room.Customers;
using UnityEngine;
using System.Linq;
using eSavca.Observer.Unity;

namespace Tavern.Core.Bots.Peoples.Customers.CustomerStates
{
	public class ReadyToOrder : AState, IWish
	{
		#region Fields

		/// <summary>
		/// Seconds of patience before anger; UpdatePieceTime can stretch or shrink it.
		/// </summary>
		private float _timeOfPeace;
		private float _tickCounter;

		#endregion

		#region Constructors

		public ReadyToOrder(CustomerBehaviour customer, float timePiece)
			: base(customer) { this._timeOfPeace = timePiece; }

        #endregion
        #region Methods

        #region Public

        public override void OnEnable(bool resetLifeTime = true)
        {
			this._tickCounter = 0f;
            this.Customer.PlayAnimation(CustomerAnimationTypes.SittingAtTheTableCallingGarcon.ToString());
            // The call sound is not replayed when the customer returns from an anger spell.
            if (Customer.PreviousState != Customer.StateAnger)
            {
                switch (Customer.CustomerType)
                {
                    case "Peasant":
                        Links.Instance.Main.PlaySound(RoomSoundsCollection.PeasantReadyToOrder);
                        break;
                    case "Kid":
                        Links.Instance.Main.PlaySound(RoomSoundsCollection.KidReadyToOrder);
                        break;
                    case "Elite":
                        Links.Instance.Main.PlaySound(RoomSoundsCollection.EliteReadyToOrder);
                        break;
                    case "Knight":
                        Links.Instance.Main.PlaySound(RoomSoundsCollection.KnightReadyToOrder);
                        break;
                }
            }
			if (Tavern.Common.Links.Links.Instance.TutorialManager.GetRealIndex == 4 && !Tavern.Common.Links.Links.Instance.TutorialManager.TutorialWindowOn)
			{
                // Components on the parent object are matched by full type name to find the
                // CustomerButton, and the tutorial advances with each match as its target.
                var components = this.Customer.transform.parent.GetComponents<EMonoObject>();
                foreach (var eMonoObject in components.Where(eMonoObject => eMonoObject.GetType().ToString() == "TavernGame.Scenes.Room.Customers.CustomerButton"))
				{
					Links.Instance.TutorialManager.ShowNext(eMonoObject.gameObject, eMonoObject);
				}
			}
        }

		public override void Update()
		{
			this._tickCounter += Time.deltaTime;
			if (this._tickCounter >= this._timeOfPeace)
			{
				this._tickCounter = 0f;
				this.Customer.SetState(this.Customer.StateAnger);
			}

			base.Update();
		}

		public override int MakeOrder()
		{
            // Integer Random.Range excludes 2, so the order is food type 0 or 1; the value is
            // stored on the customer and returned to the caller.
            Customer.FoodTypeExpected = UnityEngine.Random.Range(0, 2);
			this.Customer.SetState(this.Customer.StateWaitingForFood);
			return Customer.FoodTypeExpected;
		}

        public override bool IsReadyForIteration()
        {
            return true;
        }

		public override void OnTableClear()
		{
		}

        public override void CallSecondObjects()
        {
        }

        public override void RequestCleanTable()
        {
        }

		public override void OnTableNoise()
		{
            this.Customer.SetState(this.Customer.StateAnger);
		}


		public override void UpdatePieceTime(float percent)
		{
			// Changes patience by a percentage of itself: 10 s with percent 20 becomes 12 s, and a
			// negative percent shortens it.
			var increment = (this._timeOfPeace * percent) / 100;
			this._timeOfPeace += increment;
		}
		#endregion

		#endregion
    }
}
