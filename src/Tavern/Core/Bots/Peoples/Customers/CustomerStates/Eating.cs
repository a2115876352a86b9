/*
 * Runs a seated customer's meal as two countdowns driven by Update: the eating time, and a
 * randomly placed moment at which the customer messes the table. When the meal timer ends, the
 * food is marked done. The customer then goes to StateWishingSnacks (once, if the snack roll
 * succeeded outside the tutorial) or otherwise to StateReadyToPay. The static isMessed flag is
 * shared by all Eating instances: while it is set, no instance makes a new mess, and each
 * not-yet-messed instance re-rolls its mess point every frame.
 */
using eSavca.Observer;
using Tavern.Collections;
using Tavern.Common.Links;
using Tavern.Common.Notifications;
using Tavern.Core.Profiler;
using UnityEngine;

namespace Tavern.Core.Bots.Peoples.Customers.CustomerStates
{
	public class Eating : AState
	{
		#region Fields

		private float _eatingTime;
		private float _messPoint;
		private float _orderSnacksChance;
		/// <summary>
		/// 0 means no snack order, 1 means snacks will be requested when the meal ends, and 2 means
		/// they already were, so no further roll happens.
		/// </summary>
		private int _orderSnakes;

		private float _countEatingTime;
		private float _countMessPoint;
		private float _messChance;
		private bool _flagMessedOnce;
		private bool _trigger;

		#endregion

		#region Constructors

		public Eating(CustomerBehaviour customer, float eatingTime, float messChance, float orderSnakesChance)
			: base(customer)
		{
			_eatingTime = _countEatingTime = eatingTime;
			_orderSnacksChance = orderSnakesChance;
			_messChance = messChance;
			CalculateOrderSnacksPoint();
            CalculateMessPoint();
		}
		#endregion

		#region Methods

		#region Public

        public static bool isMessed = false;
		public override void OnEnable(bool resetLifeTime = true)
		{
			bool tableMessed = false;

			// The reply is read right after dispatch, so the callback has to run before
			// DispatchEvent returns; a messed table sends the customer to
			// StateWishingToCleanTheTable instead of eating.
			Customer.DispatchEvent(new ERespond(isTableMessed => { tableMessed = (bool)isTableMessed; }, "IsTableMessed"));

			if (!tableMessed)
			{
				Customer.PlayAnimation(CustomerAnimationTypes.SittingAtTheTableEating.ToString());
				if (Links.Instance.TutorialManager.GetRealIndex == 8)
				{
					Links.Instance.TutorialManager.ShowNext();
				}
			}
			else
			{
				RequestCleanTable();
			}
		}

		public override void Update()
		{
			// While a tutorial window is open the meal is paused; once it closes, the eating timer
			// is zeroed so the meal finishes on that frame.
			if (Links.Instance.TutorialManager.TutorialWindowOn)
			{
				_trigger = true;
				return;
			}

			if (_trigger)
			{
				_countEatingTime = 0;
				_trigger = false;
			}

			_countEatingTime -= Time.deltaTime;

			if (_countEatingTime <= 0)
			{
				Customer.CurrentFoodDone();
				// Going to snacks rewinds the eating timer and, if no mess has happened yet, the
				// mess countdown, so the second course replays the meal with the same mess point.
				if (_orderSnakes == 1 && ProfileManager.Instance.CurrentProfile.TutorialCurrentIndex == -1)
				{
					_countEatingTime = _eatingTime;
                    if (!_flagMessedOnce)
                    {
                        _countMessPoint = _messPoint;
                    }
					_orderSnakes = 2;
					Customer.SetState(Customer.StateWishingSnacks);
				}
                else
                {
                    Customer.SetState(Customer.StateReadyToPay);
                }
			}

			// The mess countdown still runs on the frame a state switch was requested above.
			_countMessPoint -= Time.deltaTime;
            if (isMessed)
            {
                CalculateMessPoint();
            }
            if (_countMessPoint <= 0 && !_flagMessedOnce && !isMessed)
			{
                // Pushing the countdown 100 s ahead and setting the flag lets this block fire at
                // most once per customer; during the tutorial the flag is set without any mess.
                _countMessPoint += 100.0f;
				_flagMessedOnce = true;
				if (ProfileManager.Instance.CurrentProfile.TutorialCurrentIndex == -1)
				{
					if (!ProfileManager.Instance.CurrentProfile.InfoMess)
					{
						// The explanatory notification is shown only while the profile's InfoMess
						// is unset; its callback sets it and saves the profile.
						Links.Instance.Main.ShowNotification(NotificationType.InfoMess, default(Pack), () => {
							ProfileManager.Instance.CurrentProfile.InfoMess = true;
							ProfileManager.Instance.SaveProfile();
						});
					}
					Customer.DispatchEvent(new ERespond("MessTable", Customer));
					isMessed = true;
				}
			}

			base.Update();
		}

		public sealed override void RequestCleanTable()
		{
			this.Customer.SetState(this.Customer.StateWishingToCleanTheTable);
		}

		public override void OnTableNoise()
		{
			this.Customer.SetState(this.Customer.StateAnger);
		}

		public override void CallSecondObjects()
		{
		}

		public override void UpdateOrderSnacks(float percent)
		{
			// Raises the chance by a percentage of itself, e.g. 40 with percent 25 gives 50, then
			// re-rolls.
			var increment = (_orderSnacksChance * percent) / 100;
			_orderSnacksChance += increment;
			CalculateOrderSnacksPoint();
		}

		public override void UpdateMessTable(float percent)
		{
			var increment = (_messChance * percent) / 100;
			_messChance += increment;
			CalculateMessPoint();
		}

        /// <summary>
        /// Delays the pending mess by time seconds.
        /// </summary>
        public void AddMessTime(float time)
        {
            _countMessPoint += time;
        }

		#endregion

		#region Private

		private void CalculateOrderSnacksPoint()
		{
			if (_orderSnakes == 2)
			{
				return;
			}
			// Unity's integer Random.Range excludes the upper bound, so result is 1 to 99, and a
			// chance of 99 or more always succeeds.
			var result = Random.Range(1, 100);
			_orderSnakes = result <= _orderSnacksChance ? 1 : 0;
		}

		private void CalculateMessPoint()
		{
			if (_flagMessedOnce)
			{
				return;
			}
			var result = Random.Range(1, 100);
			if (result <= _messChance)
			{
                // On a hit the mess lands between 5% and 90% of the remaining eating time: with 20
                // s left, percent is 0.2 and the point falls between 1 and 18 s.
                float percent = _countEatingTime / 100.0f;
				_messPoint = _countMessPoint = Random.Range(5.0f * percent, 90.0f * percent);
			}
			else
            {
				// On a miss the point is set past the full meal, so the countdown cannot reach
				// zero before eating ends.
				_messPoint = _countMessPoint = _eatingTime + 100.0f;
			}
		}

		#endregion

		#endregion
    }
}
