/*
 * Keeps a customer who has finished eating calling the garcon to pay. On entry it plays the
 * calling animation. Unless the customer is returning from StateAnger, it also dispatches
 * "Customer:ReadyToPay" and plays a type-specific sound. At tutorial step 9 it points the tutorial
 * at the customer's button. Update counts up toward _timeOfPeace and switches to StateAnger when
 * that is reached, while Pay sends the customer to StateLeavingHappy.
 */
using eSavca.Observer;
using eSavca.Observer.Unity;
using Tavern.Collections;
using Tavern.Common.EventSystem.Streams;
using Tavern.Core.Bots.Peoples.Customers.CustomerStates.Intefaces;
using Tavern.Common.Links;
using TavernGame.Scenes.Room.Customers;
using UnityEngine;
using System.Linq;

namespace Tavern.Core.Bots.Peoples.Customers.CustomerStates
{
	public class ReadyToPay : AState, IWish
	{
		#region Fields

		private float _timeOfPeace;
		/// <summary>
		/// Unlike ReadyToOrder, OnEnable does not zero this; it is reset only when it triggers
		/// anger.
		/// </summary>
		private float _tickCounter;

		#endregion

		#region Constructors

		public ReadyToPay(CustomerBehaviour customer, float timePiece)
			: base(customer) { this._timeOfPeace = timePiece; }

        #endregion

        #region Methods

        #region Public

        public override void OnEnable(bool resetLifeTime = true)
        {
            this.Customer.PlayAnimation(CustomerAnimationTypes.SittingAtTheTableCallingGarcon.ToString());
            // Both the ready-to-pay event and the sound are skipped when coming back from an anger
            // spell, so they are not repeated after anger.
            if (Customer.PreviousState != Customer.StateAnger)
            {
                Customer.DispatchEvent(new ERespond("Customer:ReadyToPay", null));
                switch (Customer.CustomerType)
                {
                    case "Peasant":
                        Links.Instance.Main.PlaySound(RoomSoundsCollection.PeasantReadyToPay);
                        break;
                    case "Kid":
                        Links.Instance.Main.PlaySound(RoomSoundsCollection.KidReadyToPay);
                        break;
                    case "Elite":
                        Links.Instance.Main.PlaySound(RoomSoundsCollection.EliteReadyToPay);
                        break;
                    case "Knight":
                        Links.Instance.Main.PlaySound(RoomSoundsCollection.KnightReadyToPay);
                        break;
                }
            }
            if(Tavern.Common.Links.Links.Instance.TutorialManager.GetRealIndex == 9 && !Tavern.Common.Links.Links.Instance.TutorialManager.TutorialWindowOn)
			{
                // The CustomerButton component is found on the parent by full type name, and each
                // match becomes a tutorial target.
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


        public override bool IsReadyForIteration()
        {
            return true;
        }

		/// <summary>
		/// Reached directly or, during anger, through Anger.Pay, which forwards to the previous
		/// state.
		/// </summary>
		public override void Pay()
		{
			this.Customer.SetState(this.Customer.StateLeavingHappy);
		}

		public override void OnTableNoise()
		{
            this.Customer.SetState(this.Customer.StateAnger);
		}

        public override void CallSecondObjects()
        {
        }

        public override void RequestCleanTable()
        {
        }

        public override void OnTableClear()
        {
        }

		public override void UpdatePieceTime(float percent)
		{
			// Raises patience by a percentage of itself, e.g. 8 s with percent 50 gives 12 s.
			var increment = (this._timeOfPeace * percent) / 100;
			this._timeOfPeace += increment;
		}

		#endregion

		#endregion
    }
}
