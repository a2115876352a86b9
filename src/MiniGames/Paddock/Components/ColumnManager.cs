/*
 * Keeps one column of up to five ItemFieldButton items, stacked upward by Pos at local Y = 1.35 +
 * 2.75 × Pos. It learns what to build through events whose callbacks fill local values:
 * "ColumnManager:GetColumnValues" gives a slot-to-type map, "ColumnManager:InstantiateItem" a
 * prefab, and "ColumnManager:ConcreteItemCollect" a target point. Items report their removal with
 * "Item:Die". FillEmptyFields then compacts the survivors, drops new items in from above and sends
 * "ItemsFallDone" once the 0.25 s fall has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using eSavca.Observer;
using eSavca.Observer.Unity;
using Tavern.Collections;
using Tavern.Common.Links;
using Tavern.Common.Unity.Utils;
using UnityEngine;

namespace MiniGames.Paddock.Components {
	internal class ColumnManager : EMonoObject {
		#region Constants
		#endregion
		#region SerializeProperties
		#endregion
		#region Properties
		/// <summary>
		/// Column index sent with every data request and stamped on each item as ColumnId.
		/// </summary>
		private int _id = 0;
		private float _yBottom = 1.35F;
		/// <summary>
		/// Vertical step between slots; slot 2 sits at 1.35 + 2.75 × 2 = 6.85.
		/// </summary>
		private float _yDelta = 2.75F;

		private List<ItemFieldButton> _items = new List<ItemFieldButton>();
		#endregion
		#region Initialization
		internal void Initialize(int id) {
			this._id = id;

			// dic is read right after the dispatch, so it only holds data if a listener calls the
			// callback during DispatchEvent.
			Dictionary<int, int> dic = new Dictionary<int, int>();

			//получить энамы по колонкам
			this.DispatchEvent(new ERespond(delegate(System.Object dicColumn) {
				foreach(KeyValuePair<int, int> kvp in (Dictionary<int, int>)dicColumn) {
					dic.Add(kvp.Key, kvp.Value);
				}
			}, this._id, "ColumnManager:GetColumnValues"));

			//сгенерировать предметы
			foreach(KeyValuePair<int, int> kvp in dic) {
				this.GenerateItem(kvp.Key, kvp.Value);
			}
		}
		#endregion
		#region Implement and Override methods
		protected override void OnEventHandler(System.Object sender, ERespond e) {
			ItemFieldButton item = (ItemFieldButton)sender;

			switch (e.Type) {
				case "Item:Die":
					// The removal inside the loop is followed at once by break, so the enumerator
					// is not advanced after the list changes.
					foreach(ItemFieldButton ifb in this._items) {
						if(ifb == item) {
							this._items.Remove(ifb);
							break;
						}
					}
					break;
			}
		}
		#endregion
		#region ExternalCalls

		internal void BlockItems(bool val = true) {
			foreach(ItemFieldButton ifb in this._items) {
				// Passing true disables every item's collider; false enables them again.
				ifb.GetComponent<Collider>().enabled = !val;
			}
		}

		/// <summary>
		/// Заполняет пустые поля
		/// </summary>
		internal void FillEmptyFields() {
			// Runs only after items have been removed; a full column of five is left as it is.
			if(this._items.Count < 5) {
				//получить энамы по колонкам
				Dictionary<int, int> refreshedDic = new Dictionary<int, int>();
				this.DispatchEvent(new ERespond(delegate(System.Object newDic) {
					foreach(KeyValuePair<int, int> kvp in (Dictionary<int, int>)newDic) {
						refreshedDic.Add(kvp.Key, kvp.Value);
					}
				}, this._id, "ColumnManager:GetColumnValues"));

				// Sorting by Pos and then renumbering from 0 to Count-1 closes the gaps: survivors
				// at 0, 2 and 4 become 0, 1 and 2.
				this._items.Sort(delegate(ItemFieldButton item1, ItemFieldButton item2) {
					if(item1.Pos > item2.Pos)
						return 1;
					return -1;
				});

				for(int i = 0; i < this._items.Count; i++) {
					this._items[i].Pos = i;
				}

				int c = this._items.Count;
				int j = 0;
				// Each empty slot from Count to 4 gets the type that the refreshed map lists for
				// it; a slot missing from the map stays empty.
				for(int i = c; i < 5; i++) {
					foreach(KeyValuePair<int, int> kvp in refreshedDic) {
						if(kvp.Key == i) {
							// j counts the new items so they start stacked above the column. With
							// two new items they begin 5 and 6 steps up (14.1 and 17.85) and fall
							// to slots 3 and 4.
							this.GenerateItem(kvp.Key, kvp.Value);
							//начальная инициализация вне колонки
							this._items[this._items.Count - 1].transform.localPosition = new Vector3(0F, this._yBottom + this._yDelta * (5 + j++), 0F);

							break;
						}
					}
				}

				foreach(ItemFieldButton ifb in this._items) {
					iTween.MoveTo(ifb.gameObject, iTween.Hash("y", this._yBottom + this._yDelta * ifb.Pos, "time", 0.25F, "islocal", true, "easetype", iTween.EaseType.easeInOutSine));
				}

				// Waits as long as the tweens run before reporting the settled list.
				StartCoroutine(Utils.SecondsMethod(0.25F, delegate {
					this.DispatchEvent(new ERespond("ItemsFallDone", this._items));
				}));
			}
		}
		#endregion
		// методы
		// --------------------------------------------------------------
		#region Implement and Override Methods
		/// <summary>
		/// Генерация предмета на поле
		/// </summary>
		private void GenerateItem(int i, int type) {
			// itemGO is only set inside the callback, so the InstantiateItem listener has to
			// answer during the dispatch.
			GameObject itemGO = null;
			this.DispatchEvent(new ERespond(delegate(System.Object prefab) {
				itemGO = (GameObject)UnityEngine.Object.Instantiate((GameObject)prefab);
			}, type, "ColumnManager:InstantiateItem"));

			itemGO.transform.parent = this.transform;
			itemGO.transform.localPosition = new Vector3(0F, this._yBottom + this._yDelta * i, 0F);

			ItemFieldButton comItem = itemGO.GetComponent<ItemFieldButton>();
			comItem.Id = type;
			comItem.Pos = i;
			comItem.ColumnId = this._id;

			// Id, Pos and ColumnId are set before Init_AButton3D and the listener wiring, and
			// ItemCreated is sent only after the item joins _items.
			comItem.Init_AButton3D();
			comItem.AddEventListener(this.OnEventHandler);

			this._items.Add(comItem);
			this.DispatchEvent(new ERespond("ColumnManager:ItemCreated", comItem));
		}

		/// <summary>
		/// Собрать предмет(получить)
		/// </summary>
		internal void CollectItem(int p) {
			// Because of the break at the end, only the first item at slot p is collected.
			foreach(ItemFieldButton comItem in this._items.Where(item => item.Pos == p)) {
				UnityEngine.Vector3 destination = Vector3.zero;
				bool fly = false;

				// Получить координаты цели, удаляемого объекта
				// И летит ли объект по координатам к цели
				this.DispatchEvent(new ERespond(delegate(System.Object pack) {
					object[] param = ((Pack)pack).Parameters;
					destination = (UnityEngine.Vector3)param[0];
					fly = (bool)param[1];
				}, comItem.Id, "ColumnManager:ConcreteItemCollect"));

				// Удалить объект
				comItem.Collected( destination, fly );

				// Collected raises "Item:Die", which this manager's handler uses to drop the item
				// from _items, so FillEmptyFields later sees the gap. Id 4 and Id 5 each have
				// their own sound, and every other Id shares one.
				switch(comItem.Id) {
					case 4:
						Links.Instance.Main.PlaySound(MiniGamesSoundCollection.PaddockDogBlow, true, false, false);
						break;
					case 5:
						Links.Instance.Main.PlaySound(MiniGamesSoundCollection.PaddockCatBlow, true, false, false);
						break;
					default:
						Links.Instance.Main.PlaySound(MiniGamesSoundCollection.PaddockCattleBlow, true, false, false);
						break;
				}
				break;
			}
		}

		/// <summary>
		/// Puts the other item into the list index held by whichever of the two items this column
		/// owns, and moves the Item:Die listener and ColumnId with it. Pos values and transforms
		/// are not touched here.
		/// </summary>
		internal void SwitchItems(Pack packTracert) {
			object[] param = packTracert.Parameters;
			ItemFieldButton item1 = (ItemFieldButton)param[0];
			ItemFieldButton item2 = (ItemFieldButton)param[1];

			List<ItemFieldButton> _copyItems = new List<ItemFieldButton>();
			int index = 0;
			if(this._items.Contains(item1)) {
				item1.RemoveEventListener(this.OnEventHandler);
				_copyItems.AddRange(this._items);
				index = this._items.IndexOf(item1);
				this._items.Clear();
				for(int i = 0; i < _copyItems.Count; i++) {
					if(i == index)
						this._items.Add(item2);
					else
						this._items.Add(_copyItems[i]);
				}
				item2.AddEventListener(this.OnEventHandler);
				item2.ColumnId = this._id;
				return;
			}

			if(this._items.Contains(item2)) {
				item2.RemoveEventListener(this.OnEventHandler);

				_copyItems.AddRange(this._items);
				index = this._items.IndexOf(item2);
				this._items.Clear();
				for(int i = 0; i < _copyItems.Count; i++) {
					if(i == index)
						this._items.Add(item1);
					else
						this._items.Add(_copyItems[i]);
				}
				item1.AddEventListener(this.OnEventHandler);
				item1.ColumnId = this._id;
				return;
			}
		}

		/// <summary>
		/// Returns the world position of the first item at slot p, boxed as object, or Vector3.zero
		/// when the slot is empty.
		/// </summary>
		internal object GetItemGlobalPosition(int p) {
			foreach(ItemFieldButton item in this._items.Where(i => i.Pos == p)) {
				return item.transform.position;
			}

			return Vector3.zero;
		}
		#endregion
	}
}
