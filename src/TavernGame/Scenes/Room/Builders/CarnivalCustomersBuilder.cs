/*
 * Spawns carnival customers one after another once CarnivalBuilder sends its initialize event.
 * Initialize unpacks the customer list and garcon from the event pack and starts StartBuild.
 * StartBuild waits for each entry's delay and for room in the waiting zone, then runs
 * GenerateNewCustomer to completion. GenerateNewCustomer loads a customer's bundle on demand,
 * waiting on _bundleIsLoading, which TaskRespondHandle clears on success or failure.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using eSavca.Observer;
using Tavern.Common.EventSystem;
using Tavern.Common.EventSystem.Streams;
using Tavern.Core;
using Tavern.Core.Bots.Garcon;
using Tavern.Core.Resources;
using Tavern.Core.Resources.Tasks;
using Tavern.Core.Resources.XmlProtocols;
using TavernGame.Scenes.Room.Customers;
using UnityEngine;
using Object = UnityEngine.Object;

namespace TavernGame.Scenes.Room.Builders {
	internal class CarnivalCustomersBuilder : _ABuilder {
		struct CustomerObjectProps {
			public int Type;
			public string Sex;
		}

		/// <summary>
		/// True while one bundle load is pending; only one load runs at a time.
		/// </summary>
		bool _bundleIsLoading;

		int _customersCount;

		readonly List<CustomerObjectProps> _carnivalCustomers = new List<CustomerObjectProps>();

		int _remLastCustomerEnterPos = -1;

		[SerializeField] CustomerController _customerHeadPrefab;

		[SerializeField] Camera _roomCamera;

		[SerializeField] LayerMask _layerDrag = -1;

		void Awake() {
			GameStream.AddEventListener(GameStreamEvent.InitializeCarnivalCustomersBuilder, Initialize);
		}

		protected override void OnDestroy() {
			base.OnDestroy();
			GameStream.RemoveEventListener(GameStreamEvent.InitializeCarnivalCustomersBuilder, Initialize);
		}

		/// <summary>
		/// Parameters position 0 must be the CustomerProps sequence and position 1 the
		/// GarconBehaviour.
		/// </summary>
		void Initialize(BaseEvent e) {
			var pack = (Pack) ((StreamEvent) e).Data;
			var customerHeadsInfo = (IEnumerable<CustomerProps>) ((object[]) pack.Parameters)[0];
			StartCoroutine(StartBuild(new CustomersIterator<CustomerProps>(customerHeadsInfo).GetEnumerator(),
				(GarconBehaviour) ((object[]) pack.Parameters)[1]));
		}

		IEnumerator StartBuild(IEnumerator<CustomerProps> iterator, GarconBehaviour garcon) {
			while (iterator.MoveNext()) {
				// TimeEnter counts from when the previous customer finished spawning, since the
				// nested coroutine below is awaited.
				yield return new WaitForSeconds(iterator.Current.TimeEnter);

				while (GlobalParameters.Instance.WaitingZoneNoSpace) {
					yield return new WaitForSeconds(1f);
				}

				yield return StartCoroutine(GenerateNewCustomer(iterator.Current, garcon));
			}
		}

		IEnumerator GenerateNewCustomer(CustomerProps customerProps, GarconBehaviour garcon) {
			Customer customerInfo = null;
			// If several entries share the type, the last match wins; with no match, customerInfo
			// stays null.
			foreach (var customer in from customer in GlobalParameters.Instance.CustomersData.Customers
			         where customer.Type == customerProps.Type
			         select customer) {
				customerInfo = customer;
			}

			var customerController = Instantiate(_customerHeadPrefab);
			customerController.Garcon = garcon;

			customerController.name = "CustomerObject";

			var linkBundle = string.Empty;
			var sex = customerProps.Sex;
			// Any sex other than male or female leaves linkBundle empty.
			switch (sex) {
			case "male":
				linkBundle = customerInfo.Male;
				break;

			case "female":
				linkBundle = customerInfo.Female;
				break;
			}

			if (!BundleExist(linkBundle)) {
				_bundleIsLoading = true;

				var parameters = new object[] {Settings.AppDataPath + linkBundle, new TaskTicket(linkBundle)};
				TaskManager.Instance.CreateTask(new TaskDescription(TaskType.Bundle, parameters), TaskRespondHandle);
				// A failed load also clears _bundleIsLoading; this customer is then dropped.
				while (_bundleIsLoading) {
					yield return new WaitForEndOfFrame();
				}
				if (!BundleExist(linkBundle)) {
					Destroy(customerController.gameObject);
					yield break;
				}
			}

			customerController.RoomCamera = _roomCamera;
			customerController.LayerDrag = _layerDrag;
			customerController.Add(Instantiate(GetGameObjectFromBundle(linkBundle)),
				(GameObject) Instantiate(Resources.Load("CustomerComponents/LifeViewer")), customerInfo, null, -1,
				null);
			// The pre-increment numbers customers from 1.
			customerController.Ready(++_customersCount);
		}

		void TaskRespondHandle(object sender, eSavca.Observer.ERespond data) {
			var task = (ATask) data.Data;
			if (task.Status == TaskStatus.Success) {
				var taskTicket = (TaskTicket) task.DataHolding;
				var assetBundle = (AssetBundle) taskTicket.Data;
				PushBundle(taskTicket.ID, assetBundle);
				_bundleIsLoading = false;
			} else {
				Debug.LogException(new System.Exception(
					"CustomerBuilder провал текущего таска (возможно неправильная ссылка бандла)"));
				_bundleIsLoading = false;
			}
		}
	}
}
