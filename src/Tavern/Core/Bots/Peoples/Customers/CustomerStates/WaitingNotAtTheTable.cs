/*
 * Keeps a customer waiting in a standing, bench or chair zone until SitAtTheTable moves it to
 * StateReadingMenu. It switches to StateAnger whenever the patience counter reaches _timeOfPeace,
 * which is fixed at construction.
 */
using eSavca.Observer;
using Tavern.Core.Bots.Peoples.Customers.CustomerStates.Intefaces;
using TavernGame.Scenes.Room.Customers;

namespace Tavern.Core.Bots.Peoples.Customers.CustomerStates
{
	public class WaitingNotAtTheTable : AState, IWish
	{
		#region Fields

		private readonly float _timeOfPeace;
		private float _tickCounter;

		#endregion

		#region Constructors

		public WaitingNotAtTheTable(CustomerBehaviour customer, float timePiece)
			: base(customer) { this._timeOfPeace = timePiece; }

        #endregion

        #region Methods

        #region Public

        public override void OnEnable(bool resetLifeTime = true)
		{
			// Only a return from anger replays an idle clip, chosen by the zone reported through
			// the ERespond callback; on other entries the current animation is left as is.
			if (this.Customer.PreviousState == this.Customer.StateAnger)
			{
				var zoneID = string.Empty;
				this.Customer.DispatchEvent(new ERespond(obj => { zoneID = (string) obj; }, "GetWaitingZoneTypeTempOrCurrent"));
				switch (zoneID)
				{
					case "waitingzone":
						this.Customer.PlayAnimation(CustomerAnimationTypes.StandingIdle.ToString());
						break;
					case "benchzone":
						this.Customer.PlayAnimation(CustomerAnimationTypes.BenchIdle.ToString());
						break;
					case "chairzone":
						this.Customer.PlayAnimation(CustomerAnimationTypes.SittingAtTheTableTemp.ToString());
						break;
				}
			}
		}

		public override void Update()
		{
			this._tickCounter += UnityEngine.Time.deltaTime;
			if (this._tickCounter >= this._timeOfPeace)
			{
				// Zeroing before the switch means the wait after an anger spell starts a full
				// patience period.
				this._tickCounter = 0f;
				this.Customer.SetState(this.Customer.StateAnger);
			}

			base.Update();
		}

		public override void SitAtTheTable()
		{
            this.Customer.SetState(this.Customer.StateReadingMenu);
		}

		#endregion

		#endregion
    }
}
