/*
 * Holds a customer in a timed angry state that plays an anger sound and animation, drains
 * patience, and then hands control back to whichever state was active before. Entering sets a
 * countdown of seven seconds unless resetLifeTime is false. Each Update lowers that countdown and
 * also lowers Customer.LifeTime, and it switches to StateLeavingUnpleased once LifeTimeRemain
 * reaches zero. While the customer is angry, most garcon-driven calls are forwarded to
 * Customer.PreviousState, so orders, payment and eating go ahead as they would in the interrupted
 * state.
 */
using System;
using eSavca.Observer;
using eSavca.Observer.Unity;
using Tavern.Collections;
using Tavern.Common.EventSystem.Streams;
using Tavern.Common.Links;
using Tavern.Common.Notifications;
using Tavern.Core.Resources;
using Tavern.Core.Bots.Peoples.Customers.CustomerStates.Intefaces;
using UnityEngine;

namespace Tavern.Core.Bots.Peoples.Customers.CustomerStates
{
	public class Anger : AState, IWish
	{
		#region Fields

		GameObject _soundAnger;
		/// <summary>
		/// Patience lost per second while angry, multiplied by frame time: at 2 with a 0.5 s frame,
		/// LifeTime drops by 1.
		/// </summary>
		private readonly float _loosingPatienceSpeed;
		/// <summary>
		/// Seconds left in this anger spell; reaching zero returns the customer to PreviousState.
		/// </summary>
		private float _counter;

		#endregion

		#region Constructors

		public Anger(CustomerBehaviour customer, float loosingPatienceSpeed)
			: base(customer)
		{ 
			this._loosingPatienceSpeed = loosingPatienceSpeed;
		}

		#endregion

		#region Methods

		#region Public

		public override void OnEnable(bool resetLifeTime = true)
		{
			// During early tutorial steps (real index below 12) anger is cut short: a zero counter
			// makes the next Update return to the previous state, with no sound or animation.
			if(Profiler.ProfileManager.Instance.CurrentProfile.TutorialCurrentIndex != -1 && Links.Instance.TutorialManager.GetRealIndex < 12)
			{
				_counter = 0;
				return;
			}

			if (_soundAnger == null)
			{
				switch (Customer.CustomerType)
				{
					case "Peasant":
						Links.Instance.Main.PlaySound(RoomSoundsCollection.PeasantAnger);
						break;
					case "Kid":
						Links.Instance.Main.PlaySound(RoomSoundsCollection.KidAnger);
						break;
					case "Elite":
						Links.Instance.Main.PlaySound(RoomSoundsCollection.EliteAnger);
						break;
					case "Knight":
						Links.Instance.Main.PlaySound(RoomSoundsCollection.KnightAnger);
						break;
				}
			}

			// With resetLifeTime false the counter keeps its leftover value, so re-entering does
			// not extend the spell.
			if(resetLifeTime)
			{
				this._counter = 7;
			}

			// A customer waiting away from a table is asked, through an ERespond callback, which
			// zone it stands in; the reply picks the standing, bench or seated anger clip, and any
			// other reply plays no clip.
			if (this.Customer.PreviousState == this.Customer.StateWaitingNotAtTheTable)
			{
				var zoneID = string.Empty;
				this.Customer.DispatchEvent(new ERespond(obj => { zoneID = (string) obj; }, "GetWaitingZoneTypeTempOrCurrent"));
				switch (zoneID)
				{
					case "waitingzone":
						this.Customer.PlayAnimation(CustomerAnimationTypes.StandingAnger.ToString(), true);
						break;
					case "benchzone":
						this.Customer.PlayAnimation(CustomerAnimationTypes.BenchAnger.ToString(), true);
						break;
					case "chairzone":
						this.Customer.PlayAnimation(CustomerAnimationTypes.SittingAtTheTableAnger.ToString(), true);
						break;
				}
			}
			else
			{
				this.Customer.PlayAnimation(CustomerAnimationTypes.SittingAtTheTableAnger.ToString(), true);
			}
		}

		public override void OnDisable()
		{
			try
			{
				GameObject.Destroy(_soundAnger);
			}
			catch (Exception)
			{}
			_soundAnger = null;
		}

		public override void Update()
		{
			_counter -= Time.deltaTime;
			// Returning here skips the patience drain for this frame and does not call
			// base.Update.
			if (_counter <= 0)
			{
				this.Customer.SetState(this.Customer.PreviousState);
				return;
			}

			// The freeze flag suspends the patience drain but not the anger countdown above.
			if (!this.Customer._flag_FreezeTime)
			{
				this.Customer.LifeTime -= Time.deltaTime * _loosingPatienceSpeed;
			}
			
			if (this.Customer.LifeTimeRemain <= 0)
			{
				this.Customer.SetState(this.Customer.StateLeavingUnpleased);
			}

			base.Update();
		}

		/// <summary>
		/// Forwarding to PreviousState lets actions on an angry customer take effect as if it were
		/// not angry; the forwarded state decides any resulting SetState.
		/// </summary>
		public override void SitAtTheTable()
		{
			this.Customer.PreviousState.SitAtTheTable();
		}

		public override int MakeOrder()
		{
			return this.Customer.PreviousState.MakeOrder();
		}

		public override void Pay()
		{
			this.Customer.PreviousState.Pay();
		}

		public override void StartEat()
		{
			this.Customer.PreviousState.StartEat();
		}

		public override bool IsReadyForIteration()
		{
			return this.Customer.PreviousState.IsReadyForIteration();
		}

		/// <summary>
		/// Clearing the table ends the anger at once rather than waiting for the counter.
		/// </summary>
		public override void OnTableClear()
		{
			this.Customer.SetState(this.Customer.PreviousState);
		}

		public override void CallSecondObjects()
		{
			this.Customer.PreviousState.CallSecondObjects();
		}

		public override void OnGetSnacks()
		{
			this.Customer.PreviousState.OnGetSnacks();
		}

		/// <summary>
		/// Empty, so further noise neither restarts nor extends the anger.
		/// </summary>
		public override void OnTableNoise()
		{
		}

		public override void RequestCleanTable()
		{
		}

		public override void OnDestoy()
		{
			try
			{
				GameObject.Destroy(_soundAnger);
			}
			catch (Exception)
			{}
			_soundAnger = null;
		}

		#endregion

		#endregion
    }
}
