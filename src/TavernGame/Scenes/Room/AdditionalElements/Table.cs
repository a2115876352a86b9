/*
 * Coordinates the chairs around one table and its mess. Initialize stores the mess prefab, creates
 * a mess container child and subscribes to the garcon and to GreatNoise. Add registers each chair
 * together with its dish container and a bouncing flag at the same index. OnEventHandler takes
 * events from the garcon, the chairs and the spawned TableMess and passes most of them on to every
 * chair. A mess is spawned at most once until TableCleaned clears the flag, and each spawn makes
 * the MessKiller accessible. Table hits bounce the dishes, and OnDestroy detaches the listeners.
 */
using eSavca.Observer;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Tavern;
using Tavern.Collections;
using Tavern.Common.EventSystem;
using Tavern.Core.Bots.Garcon;
using TavernGame.Scenes.Room.RoomContainers.Chair;
using Tavern.Common.EventSystem.Streams;

namespace TavernGame.Scenes.Room.AdditionalElements {

	internal class Table
		: MonoBehaviour {

		/// <summary>
		/// Kept in Add order; DestroyCurrentChair removes a chair here but not from the dish lists.
		/// </summary>
		private readonly List<ChairSittingZone> _chairs = new List<ChairSittingZone>();

		private GameObject _tableMessPrefab;

		/// <summary>
		/// Only one mess may exist until TableCleaned resets this flag.
		/// </summary>
		private bool _tableMessed;
		private GameObject _tableMessContainer;

		private GarconBehaviour _garcon;

		/// <summary>
		/// Parallel to _tablesDishBouncing, both indexed in Add order: each dish container and
		/// whether its dish is bouncing.
		/// </summary>
		private List<GameObject> _tableDishContainers = new List<GameObject>();
		private List<bool> _tablesDishBouncing = new List<bool>();

		private MessKiller _messKiller;

		private TableMess _mess;


		public void Initialize(GameObject
			messPrefab, GarconBehaviour garcon, MessKiller messKiller) {

			_tableMessPrefab = messPrefab;

			// Each spawned mess sits at the origin of this container.
			_tableMessContainer = new GameObject("_MessContainer");
			_tableMessContainer.transform.parent = transform;
			_tableMessContainer.transform.localPosition = new Vector3(0f, 1.825f, 0f);
			_tableMessContainer.transform.localEulerAngles = Vector3.zero;

			_garcon = garcon;
			_garcon.AddEventListener(OnEventHandler);

			_messKiller = messKiller;

			GameStream.AddEventListener(GameStreamEvent.GreatNoise, OnGameStream);
		}

		public void Add(ChairSittingZone chair) {

			_chairs.Add(chair);

			chair.AddEventListener(OnEventHandler);
			_tableDishContainers.Add(chair.DishContainer);
			_tablesDishBouncing.Add(false);
		}


		private void OnEventHandler(object sender, ERespond e) {

			switch (e.Type) {

				case ("OnCustomerSit"):
					OnPersonSit((int)e.Data);
					break;

				// Repeated requests while the table is messed are ignored.
				case ("MessTable"):

					if (_tableMessed)
						break;

					_tableMessed = true;

					GameObject mess = (GameObject)Instantiate(_tableMessPrefab);
					mess.transform.parent = _tableMessContainer.transform;

					// The chained assignment zeroes both position and rotation.
					mess.transform.localPosition = mess.transform.localEulerAngles = Vector3.zero;

					_mess = mess.AddComponent<TableMess>();
					_mess.Garcon = _garcon;

					_mess.AddEventListener(OnEventHandler);
					// The mess subscribes to its own handler; the Table listens as well so it
					// hears TableCleaned.
					_mess.Init_AButton3D();

					foreach (ChairSittingZone chair in _chairs) {

						chair.SetTableMess(_mess);
						chair.OnTableMess(_tableMessed);
						chair.OnChairTurnsFull();
					}

					// Each mess adds one to the MessKiller's pending count.
					_messKiller.Accessible = true;

					Main.SoundManager.PlaySound(RoomSoundsCollection.TableMess);
					break;

				// Same as MessTable, except the mess is not kept in _mess and the MessKiller is
				// opened before the chairs are told.
				case ("RogueMessTable"):

					if (_tableMessed)
						break;

					_tableMessed = true;

					GameObject rogueMess = (GameObject)Instantiate(_tableMessPrefab);
					rogueMess.transform.parent = _tableMessContainer.transform;

					rogueMess.transform.localPosition = rogueMess.transform.localEulerAngles = Vector3.zero;

					TableMess mes = rogueMess.AddComponent<TableMess>();
					mes.Garcon = _garcon;
					mes.AddEventListener(OnEventHandler);
					mes.Init_AButton3D();

					_messKiller.Accessible = true;

					foreach (ChairSittingZone chair in _chairs) {

						chair.SetTableMess(mes);
						chair.OnTableMess(_tableMessed);
						chair.OnChairTurnsFull();
					}

					Main.SoundManager.PlaySound(RoomSoundsCollection.TableMess);
					break;

				case ("TableCleaned"):

					((TableMess)sender).RemoveEventListener(OnEventHandler);
					_tableMessed = false;

					foreach (ChairSittingZone chair in _chairs) {

						chair.OnTableMess(_tableMessed);
					}
					break;

				case ("IsTableMessed"):
					e.MethOut(_tableMessed);
					break;

				case ("MakeNoise"):

					foreach (ChairSittingZone chair in _chairs)
						chair.OnTableNoise();
					break;

				case ("AnimationTalk:HitTable"):
					BounceDish((float)e.Data);
					break;

				case ("GetAllCustomerTypesAtTheTable"):

					// Keys 0 to 3, each true when any chair's MatchingType accepts that index. For
					// example, one chair matching 2 gives {0:false, 1:false, 2:true, 3:false}.
					Dictionary<int, bool> chairTypes = new Dictionary<int, bool>(4);
					for (int index = 0; index < 4; index++)
						chairTypes.Add(index, _chairs.Any((ChairSittingZone chair) => chair.MatchingType(index)));

					e.MethOut(chairTypes);
					break;

				case ("BlockAllChairs"):

					foreach (ChairSittingZone chair in _chairs)
						chair.Block();
					break;

				case ("DestroyCurrentChair"):

					// A chair sends this with itself as the sender.
					ChairSittingZone destroyingChair = (ChairSittingZone)sender;
					destroyingChair.RemoveEventListener(OnEventHandler);
					_chairs.Remove(destroyingChair);
					break;



				case ("Garcon:OnDishTook"):

					foreach (ChairSittingZone chair in _chairs)
						chair.FlashGuy((int)e.Data);
					break;

				case ("Garcon:OnOtherTook"):

					foreach (ChairSittingZone chair in _chairs)
						chair.BubbleFlash((Type)e.Data, true);
					break;

				case ("Garcon:OnOtherDone"):

					foreach (ChairSittingZone chair in _chairs)
						chair.BubbleFlash((Type)e.Data, false);
					break;
			}
		}

		private void OnPersonSit(int customerType) {

			foreach (ChairSittingZone chairSittingZone in _chairs)
				chairSittingZone.NewCustomerSitTheTable(customerType);
		}

		private void OnGameStream(BaseEvent e) {

			object data = ((StreamEvent)e).Data;

			switch ((GameStreamEvent)(e.Type)) {

				case GameStreamEvent.GreatNoise:
					foreach (ChairSittingZone chair in _chairs)
						chair.OnTableNoise();
					break;
			}
		}

		/// <summary>
		/// timeRelation scales both the bounce height of 0.2 and its duration.
		/// </summary>
		private void BounceDish(float timeRelation) {

			for (int indexContainer = 0; indexContainer < _tableDishContainers.Count; indexContainer++) {

				if (_tablesDishBouncing[indexContainer])
					continue;

				float
					height = 0.2f;

				// Only the first child of a container bounces; an empty container gets no tween
				// and no sound.
				int
					childCount = _tableDishContainers[indexContainer].transform.childCount >= 1 ? 1 : 0;

				if (childCount > 0) Main.SoundManager.PlaySound(RoomSoundsCollection.CustomerHitTable);

				// Adds a random part of up to half the gap to 1, and carries over to later
				// containers: 0.5 becomes 0.5 to 0.75.
				timeRelation += UnityEngine.Random.Range(0f, (1f - timeRelation) * 0.5f);
				for (int dishIndex = 0; dishIndex < childCount; dishIndex++) {
					Transform

					child = _tableDishContainers[indexContainer].transform.GetChild(dishIndex);
					// Set before tweening, so further hits skip this container until the return
					// tween finishes.
					_tablesDishBouncing[indexContainer] = true;
					int cachedContainerIndex = indexContainer;
					// Rises to y = 0.2 × timeRelation over 0.1 × timeRelation s, then returns to
					// the local origin with a bounce ease, and the last callback clears the flag.
					iTween.MoveTo(child.gameObject, iTween.Hash("y", height * timeRelation, "time", 0.1f * timeRelation, "easetype", iTween.EaseType.easeOutSine, "islocal", true, "oncomplete", (Action<object>)((object xxx) => {
						if (child != null) {
							int cachedDishIndex = cachedContainerIndex;
							iTween.MoveTo(child.gameObject, iTween.Hash("position", Vector3.zero, "time", 0.1f * timeRelation, "easetype", iTween.EaseType.easeOutBounce, "islocal", true, "oncomplete", (Action<object>)((object xx) => {
								_tablesDishBouncing[cachedDishIndex] = false;
							})));
						}
					})));
				}
			}
		}

		/// <summary>
		/// The mess listener is removed separately, when TableCleaned arrives.
		/// </summary>
		private void OnDestroy() {

			GameStream.RemoveEventListener(GameStreamEvent.GreatNoise, OnGameStream);

			foreach (ChairSittingZone chair in _chairs)
				chair.RemoveEventListener(OnEventHandler);

			_garcon.RemoveEventListener(OnEventHandler);
		}
	}
}
