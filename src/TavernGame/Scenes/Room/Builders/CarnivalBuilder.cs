/*
 * Builds the carnival level scene. Awake flags the profile as a carnival level and starts
 * BuildRoom. BuildRoom loads the level XML into _room, places tables and chairs, then loads three
 * asset bundles one at a time. TaskRespondHandle receives every task result and routes bundles to
 * OnBundleLoaded, which clears _ticketID when the ID matches so BuildRoom's wait loop can move on.
 * Once the dish and leftovers prefabs are stored, the food machines are initialized and events
 * hand the customer list and the garcon to the carnival customers builder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using eSavca.Observer;
using Tavern.Common.EventSystem.Streams;
using Tavern.Core;
using Tavern.Core.Bots.Garcon;
using Tavern.Core.Profiler;
using Tavern.Core.Resources;
using Tavern.Core.Resources.Tasks;
using Tavern.Core.Resources.XmlProtocols;
using TavernGame.Scenes.Room.AdditionalElements;
using TavernGame.Scenes.Room.AdditionalElements.Carnival;
using TavernGame.Scenes.Room.AdditionalElements.Carnival.FoodMachines;
using TavernGame.Scenes.Room.RoomContainers.Chair;
using UnityEngine;
using Object = UnityEngine.Object;

namespace TavernGame.Scenes.Room.Builders {
	internal class CarnivalBuilder : _ABuilder {
		[SerializeField] GarconBehaviour _garconCharacter;

		[SerializeField] MeatMachine _meatMachine;

		[SerializeField] HoneyMachine _honeyMachine;

		[SerializeField] PopcornMachine _popcornMachine;

		[SerializeField] CarnivalLevelEndManager _endManager;

		/// <summary>
		/// ID of the bundle BuildRoom is waiting for; empty means no load is pending. BuildRoom
		/// sets it inside each TaskTicket constructor call, and OnBundleLoaded resets it.
		/// </summary>
		string _ticketID = string.Empty;

		CarnivalProtocol _room;

		/// <summary>
		/// Set by OnBundleLoaded from the Dish bundle; like _leftOversPrefab, it has to be loaded
		/// before the food machines are initialized.
		/// </summary>
		GameObject _dishPrefab;

		GameObject _leftOversPrefab;

		void Awake() {
			_garconCharacter.OrdinalRoom = false;
			ProfileManager.Instance.CurrentProfile.isCarnivalLevel = true;
			// The served counter starts at zero for each carnival level.
			GlobalParameters.Instance.CarnivalClientsServed = 0;
			StartCoroutine(BuildRoom());
		}

		IEnumerator BuildRoom() {
			// For level 3 the path ends in Carnival/Level3.xml; AppDataPath is prefixed only when
			// Settings.isInternal is false.
			var levelXmlPath = (!Settings.isInternal ? Settings.AppDataPath : string.Empty) +
			                   "GameResources/XMLs/RoomProprietes/Carnival/Level" + GlobalParameters.Instance.CarnivalLevel +
			                   ".xml";
			var parameters = new object[] {levelXmlPath, new CarnivalProtocol(), new TaskTicket("levelXml")};
			TaskManager.Instance.CreateTask(new TaskDescription(TaskType.Xml, parameters), TaskRespondHandle);

			// _room is checked right after CreateTask returns, with no wait, so the room is built
			// only if TaskRespondHandle has already stored it; otherwise the coroutine ends
			// without building anything.
			if (_room != null) {
				_endManager.Initialize(_room.Lifes, _room.GoldPrizeEndLevel, _room.CustomerProps.Length);
				AddTablesAndChairs(Settings.AppDataPath);

				// The ticket ID is assigned inside the array initializer, before the task is
				// created, so OnBundleLoaded can match it against the ID returned with the bundle.
				parameters = new object[] {
					Settings.AppDataPath + _room.GarbageCollector.BundleLink, new TaskTicket(_ticketID = "GarbageCollector")
				};
				TaskManager.Instance.CreateTask(new TaskDescription(TaskType.Bundle, parameters), TaskRespondHandle);

				// Polls once per frame until OnBundleLoaded clears _ticketID for this bundle.
				while (_ticketID != string.Empty) {
					yield return new WaitForEndOfFrame();
				}

				parameters = new object[] {
					Settings.AppDataPath + _room.Dish.BundleLink, new TaskTicket(_ticketID = "Dish")
				};
				TaskManager.Instance.CreateTask(new TaskDescription(TaskType.Bundle, parameters), TaskRespondHandle);

				while (_ticketID != string.Empty) {
					yield return new WaitForEndOfFrame();
				}

				parameters = new object[] {
					Settings.AppDataPath + _room.FoodLeftOvers.BundleLink, new TaskTicket(_ticketID = "FoodLeftovers")
				};
				TaskManager.Instance.CreateTask(new TaskDescription(TaskType.Bundle, parameters), TaskRespondHandle);

				while (_ticketID != string.Empty) {
					yield return new WaitForEndOfFrame();
				}

				// Runs only after the Dish and FoodLeftovers loads have finished, since both
				// prefabs are passed to every machine.
				_meatMachine.Initialize(_room.Meat.CookTime, _dishPrefab, _leftOversPrefab);
				_honeyMachine.Initialize(_room.Beer.CookTime, _dishPrefab, _leftOversPrefab);
				_popcornMachine.Initialize(_room.Popcorn.CookTime, _dishPrefab, _leftOversPrefab);

				// The path scan runs after the tables, chairs and garbage collector are placed;
				// the second event carries the customer list and garcon, which the carnival
				// customers builder unpacks by position.
				GameStream.DispatchEvent(GameStreamEvent.APathScan, null);
				GameStream.DispatchEvent(GameStreamEvent.InitializeCarnivalCustomersBuilder,
					new Pack {Parameters = new object[] {_room.CustomerProps, _garconCharacter}});

				Main.ScenesManager.Unwrap();
			}
		}

		/// <summary>
		/// Seat IDs run on across tables from 0: two tables of four chairs give 0 to 3 and 4 to 7.
		/// Each table's Y coordinate goes to the local Z axis, and each chair gets a DishContainer
		/// child at a fixed offset.
		/// </summary>
		void AddTablesAndChairs(string appData) {
			var seatCounter = 0;
			foreach (var tavernTable in _room.Table) {
				var table = (GameObject) Instantiate(Resources.Load("CarnivalPrefabs/Table"));
				table.transform.parent = transform;
				table.transform.localPosition = new Vector3(tavernTable.Coords.X, 0f, tavernTable.Coords.Y);
				table.transform.localEulerAngles = new Vector3(0f, tavernTable.Angle, 0f);

				var tavernTableComponentMain = table.AddComponent<Table>();
				tavernTableComponentMain.Initialize(null, _garconCharacter, null);

				var componentsInChildren = table.GetComponentsInChildren<ChairSittingZone>();
				foreach (var chairSittingZone in componentsInChildren) {
					chairSittingZone.ID = seatCounter++;
					var gameObject = new GameObject("DishContainer");
					gameObject.transform.parent = chairSittingZone.transform;
					gameObject.transform.localPosition = new Vector3(0f, 1.85f, 1.45f);
					gameObject.transform.localEulerAngles = Vector3.zero;
					chairSittingZone.DishContainer = gameObject;
					tavernTableComponentMain.Add(chairSittingZone);
				}
			}
		}

		/// <summary>
		/// An XML result only sets _room. A bundle result is passed to PushBundle under its ticket
		/// ID, and its first asset in GetAllAssetNames order is loaded as a GameObject for
		/// OnBundleLoaded. Failures are only logged.
		/// </summary>
		void TaskRespondHandle(object sender, eSavca.Observer.ERespond data) {
			var task = (ATask) data.Data;
			if (task.Status == TaskStatus.Success) {
				var taskTicket = (TaskTicket) task.DataHolding;
				switch (task.Type) {
				case TaskType.Xml:
					_room = (CarnivalProtocol) taskTicket.Data;
					break;

				case TaskType.Bundle:
					var taskTicket2 = (TaskTicket) task.DataHolding;
					var assetBundle = (AssetBundle) taskTicket2.Data;
					PushBundle(taskTicket2.ID, assetBundle);
					OnBundleLoaded((GameObject) assetBundle.LoadAsset(assetBundle.GetAllAssetNames()[0]), taskTicket2.ID);
					break;
				}
			} else {
				Debug.Log("task failed");
			}
		}

		/// <summary>
		/// A mismatched ID is logged and _ticketID is left as it is. The prefab is instantiated for
		/// every ID. For Dish and FoodLeftovers the instance is destroyed at once and only the
		/// prefab is kept. The garbage collector instance stays in the scene, parented here and
		/// placed by world position.
		/// </summary>
		void OnBundleLoaded(GameObject prefab, string id) {
			if (_ticketID != id) {
				Debug.LogException(new Exception("CarnivalBuilder:OnBundeleLoaded => " + _ticketID + " != " + id));
			} else {
				_ticketID = string.Empty;
			}

			var gameObject = Object.Instantiate(prefab);
			switch (id) {
			case "Dish":
				Destroy(gameObject);
				_dishPrefab = prefab;
				break;

			case "FoodLeftovers":
				Destroy(gameObject);
				_leftOversPrefab = prefab;
				break;

			case "GarbageCollector":
				gameObject.transform.parent = transform;
				gameObject.transform.position = new Vector3(_room.GarbageCollector.Coords.X, 0f,
					_room.GarbageCollector.Coords.Y);
				var garbageCollector = gameObject.AddComponent<GarbageCollector>();
				garbageCollector.Garcon = _garconCharacter;
				break;
			}
		}
	}
}
