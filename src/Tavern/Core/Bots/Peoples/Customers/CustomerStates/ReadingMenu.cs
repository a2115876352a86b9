/*
 * Shows a seated customer reading a menu for a fixed time, with a menu prop spawned in the
 * customer's hand on entry and destroyed on exit. When the reading timer runs out, customers in a
 * regular room move to StateReadyToOrder. Elsewhere, a random food type is chosen and the customer
 * skips straight to StateWaitingForFood.
 */
using eSavca.Observer;
using UnityEngine;

namespace Tavern.Core.Bots.Peoples.Customers.CustomerStates
{
	public class ReadingMenu : AState
	{
		#region Fields

		private float _readingMenuTime;
		private GameObject _menu;

		#endregion

		#region Constructors

		public ReadingMenu(CustomerBehaviour customer, int readingTime)
			: base(customer) { this._readingMenuTime = readingTime; }

		#endregion

		#region Methods

		#region Public

		public override void OnEnable(bool resetLifeTime = true)
		{
            Customer.PlayAnimation(CustomerAnimationTypes.SittingAtTheTableReadingMenu.ToString());
            // The prefab is loaded from Resources and parented to the hand container, then its
            // scale, position and rotation are reset so it sits at the container's origin.
            _menu = (GameObject)GameObject.Instantiate(UnityEngine.Resources.Load("CustomerComponents/FoodMenu"));
            _menu.transform.parent = Customer.HandMenuContainer.transform;
            _menu.transform.localScale = Vector3.one;
            _menu.transform.localPosition = _menu.transform.localEulerAngles = Vector3.zero;
            // Dispatches APathScan on the game stream after the prop is placed.
            Common.EventSystem.Streams.GameStream.DispatchEvent(Common.EventSystem.Streams.GameStreamEvent.APathScan, null);
		}

		public override void OnDisable()
		{
            GameObject.Destroy(_menu);
			// Also asks the customer to refresh its material.
			Customer.DispatchEvent(new ERespond("RefreshMaterial", null));
		}

		public override void Update()
		{
			// The timer pauses while a tutorial window is open.
			if(!Tavern.Common.Links.Links.Instance.TutorialManager.TutorialWindowOn)
                this._readingMenuTime -= Time.deltaTime;
			if (this._readingMenuTime <= 0)
			{
				if (Customer.RegularRoom)
				{
					this.Customer.SetState(this.Customer.StateReadyToOrder);
				}
				else
				{
					// Unity's integer Random.Range excludes 3, so the food type is 0, 1 or 2.
					this.Customer.FoodTypeExpected = Random.Range(0, 3);
					this.Customer.SetState(this.Customer.StateWaitingForFood);
				}
			}
			base.Update();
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

		#endregion

		#endregion
    }
}
