/*
 * Spawns tavern customers on a timer. Awake registers for the initialize event and starts
 * LoadBundles, which preloads customer bundles one at a time, so GenerateNewCustomer can read
 * bundles without loading them. Initialize unpacks five positional parameters and starts
 * StartBuild. StartBuild delays each customer by its entry time, holds back while the waiting zone
 * is full or the tutorial blocks, and finally publishes how many customers it created.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using eSavca.Observer;
using Tavern.Collections;
using Tavern.Common.EventSystem;
using Tavern.Common.EventSystem.Streams;
using Tavern.Core;
using Tavern.Core.Bots.Garcon;
using Tavern.Core.Resources;
using Tavern.Core.Resources.Tasks;
using Tavern.Core.Resources.XmlProtocols;
using TavernGame.Scenes.Room.Customers;
using TavernGame.SystemManagers.Tutorial;
using UnityEngine;
using Object = UnityEngine.Object;

namespace TavernGame.Scenes.Room.Builders {
	internal class CustomersBuilder : _ABuilder {
		bool _bundleIsLoading;

		int _customersCount;

		[SerializeField] CustomerController _customerHeadPrefab;

		[SerializeField] Camera _roomCamera;

		[SerializeField] LayerMask _layerDrag = -1;

		void Awake() {
			GameStream.AddEventListener(GameStreamEvent.InitializeCustomersBuilder, Initialize);
			StartCoroutine(LoadBundles());
		}

		IEnumerator LoadBundles() {
			Customer customerInfo = null;
			// Preloads only the first four customer entries: entries 0 and 2 load both sexes,
			// entry 1 only female and entry 3 only male. Bundles already present are skipped, and
			// each load is awaited before the next one starts.
			for (var i = 0; i < 4; i++) {
				customerInfo = GlobalParameters.Instance.CustomersData.Customers[i];
				var linkBundleMale = string.Empty;
				var linkBundleFemale = string.Empty;
				if (i == 0 || i == 2) {
					linkBundleMale = customerInfo.Male;
					linkBundleFemale = customerInfo.Female;
				}

				if (i == 1) {
					linkBundleFemale = customerInfo.Female;
				}

				if (i == 3) {
					linkBundleMale = customerInfo.Male;
				}

				// An empty link means that sex is not preloaded for this entry.
				if (linkBundleMale != string.Empty && !BundleExist(linkBundleMale)) {
					_bundleIsLoading = true;
					var parameters = new object[] {Settings.AppDataPath + linkBundleMale, new TaskTicket(linkBundleMale)};
					TaskManager.Instance.CreateTask(new TaskDescription(TaskType.Bundle, parameters), TaskRespondHandle);
					while (_bundleIsLoading) {
						yield return new WaitForEndOfFrame();
					}
				}

				if (linkBundleFemale != string.Empty && !BundleExist(linkBundleFemale)) {
					_bundleIsLoading = true;
					var parameters = new object[] {Settings.AppDataPath + linkBundleFemale, new TaskTicket(linkBundleFemale)};
					TaskManager.Instance.CreateTask(new TaskDescription(TaskType.Bundle, parameters), TaskRespondHandle);
					while (_bundleIsLoading) {
						yield return new WaitForEndOfFrame();
					}
				}
			}
		}

		protected override void OnDestroy() {
			base.OnDestroy();
			GameStream.RemoveEventListener(GameStreamEvent.InitializeCustomersBuilder, Initialize);
		}

		/// <summary>
		/// Parameter positions: 0 is the CustomerProps sequence, 1 the TavernaProtocol, 2 the room
		/// type as int, 3 the GarconBehaviour and 4 the FXCollection; any other order fails the
		/// casts.
		/// </summary>
		void Initialize(BaseEvent e) {
			var pack = (Pack) ((StreamEvent) e).Data;
			var customerHeadsInfo = (IEnumerable<CustomerProps>) ((object[]) pack.Parameters)[0];
			StartCoroutine(StartBuild(new CustomersIterator<CustomerProps>(customerHeadsInfo).GetEnumerator(),
				(TavernaProtocol) ((object[]) pack.Parameters)[1], (int) ((object[]) pack.Parameters)[2],
				(GarconBehaviour) ((object[]) pack.Parameters)[3], (FXCollection) ((object[]) pack.Parameters)[4]));
		}

		IEnumerator StartBuild(IEnumerator<CustomerProps> iterator, TavernaProtocol taverna, int roomType, GarconBehaviour garcon,
			FXCollection fxCollection) {
			while (iterator.MoveNext()) {
				yield return new WaitForSeconds(iterator.Current.TimeEnter);

				// Polls every second while the waiting zone is full, a tutorial window is open, or
				// the tutorial real index is from 4 to 11 inclusive.
				while (GlobalParameters.Instance.WaitingZoneNoSpace ||
				       (TutorialManager.Instance.TutorialWindowOn ||
				        TutorialManager.Instance.GetRealIndex > 3 && TutorialManager.Instance.GetRealIndex < 12)) {
					yield return new WaitForSeconds(1f);
				}

				GenerateNewCustomer(iterator.Current, taverna, roomType, garcon, fxCollection);
			}

			// Set only after the iterator is exhausted, so it holds the total number of generated
			// customers.
			GlobalParameters.Instance.CustomersGenerationDone = _customersCount;
		}

		/// <summary>
		/// No bundle is loaded here; GetGameObjectFromBundle is called directly with the link, so
		/// only bundles already pushed, such as those from LoadBundles, are read.
		/// </summary>
		void GenerateNewCustomer(CustomerProps customerProps, TavernaProtocol taverna, int roomType, GarconBehaviour garcon,
			FXCollection fxCollection) {
			Customer customerInfo = null;
			// The last matching type wins; with no match, customerInfo stays null.
			foreach (Customer customer in from customer in GlobalParameters.Instance.CustomersData.Customers
			         where customer.Type == customerProps.Type
			         select customer) {
				customerInfo = customer;
			}

			var customerController = Instantiate(_customerHeadPrefab);
			customerController.Garcon = garcon;

			customerController.name = "CustomerObject";

			var linkBundle = string.Empty;
			var sex = customerProps.Sex;
			switch (sex) {
			case "male":
				linkBundle = customerInfo.Male;
				break;

			case "female":
				linkBundle = customerInfo.Female;
				break;
			}

			customerController.RoomCamera = _roomCamera;
			customerController.LayerDrag = _layerDrag;
			customerController.Add(Instantiate(GetGameObjectFromBundle(linkBundle)),
				(GameObject) Instantiate(Resources.Load("CustomerComponents/LifeViewer")), customerInfo, taverna, roomType,
				fxCollection);
			// Customers are numbered from 1, and the same counter feeds CustomersGenerationDone.
			customerController.Ready(++_customersCount);
		}

		/// <summary>
		/// A failure is logged and _bundleIsLoading is cleared, so LoadBundles moves on.
		/// </summary>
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
