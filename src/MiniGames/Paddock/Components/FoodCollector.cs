/*
 * Counts units added through AddToCollection and turns every full ten into one batch sent through
 * "FoodCollector:WinFood" with this collector's id and the batch count. The text shows how many
 * batches have been sent, and the bar's X scale shows the remainder out of ten; both refresh 0.4 s
 * after each add.
 */
using System;
using eSavca.Observer;
using eSavca.Observer.Unity;
using Tavern.Collections;
using Tavern.Common.Links;
using Tavern.Common.Unity.Utils;
using UnityEngine;

namespace MiniGames.Paddock.Components {
	internal class FoodCollector : EMonoObject {
		#region Constants
		#endregion
		#region SerializeProperties
		[SerializeField]
		private TextMesh
			_countViewer;

		[SerializeField]
		private GameObject
			_scallerBar;
		#endregion
		#region Properties
		private int _id;
		private int _count; //для формирования партии на сдачу clientmanager
		private int _countVegSended; //остаток вне партии после отправки на clientmanager
		#endregion
		#region Initialization
		internal void Initialize(int id) {
			this._id = id;

			this._countViewer.GetComponent<Renderer>().sortingLayerName = "Default";
			this._countViewer.GetComponent<Renderer>().sortingOrder = 3;

			this._countViewer.text = this._countVegSended.ToString();
			this._scallerBar.transform.localScale = new Vector3(0, 1, 1);
		}
		#endregion
		#region Implement and Override methods
		protected override void OnEventHandler(System.Object sender, ERespond e) {
		}
		#endregion
		#region ExternalCalls
		internal void AddToCollection(int p) {
			// Example: with 7 stored, adding 15 gives 22, so two batches go out, 2 stays, and the
			// sent total rises by 2.
			this._count += p;
			//reset _count
			if(this._count > 9) {
				//подсчет излишка
				int times = Mathf.FloorToInt(this._count / 10);
				this._count -= times * 10;

				//отосланный излишек
				this.DispatchEvent(new ERespond("FoodCollector:WinFood", new Pack {Parameters = new object[] {this._id, times}}));
				this._countVegSended += times;
				Links.Instance.Main.PlaySound(MiniGamesSoundCollection.PaddockUnitAdd, false, false, false);
			}
			StartCoroutine(Utils.SecondsMethod(0.4F, delegate {
				this._countViewer.text = this._countVegSended.ToString();
				this.RecalculateScaler();
			}));
		}

		private void RecalculateScaler() {
			float x = 1.87F;
			// A full ten would give the bar's full width of 1.87; a remainder of 2 gives 0.374.
			float p = (this._count * x) / 10;

			this._scallerBar.transform.localScale = new Vector3(p, 1, 1);
			Links.Instance.Main.PlaySound(MiniGamesSoundCollection.FarmVegetableCounterFill, true, false, false);
		}
		#endregion
		// методы
		// --------------------------------------------------------------
		#region Implement and Override Methods
		#endregion
	}
}
