/*
 * Shows the resource cost of entering a level and lets the player confirm or cancel. Initialize
 * reads an array of required counts indexed by resource type and creates an item for each positive
 * count. It lays out one to three items, hides the popup and dispatches ResoursesLevelEnter on the
 * profile manager. Launch scales the popup in from the mouse position toward its parent's origin,
 * then listens to both buttons. OK dispatches OnOk; cancel dispatches OnCancel and
 * ResoursesNormal.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using static TavernGame.Main;
using Tavern.Collections;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using Tavern.Core.Localizator;
using Tavern.Core.Profiler;
using UnityEngine;

namespace TavernGame.Notifications.NotificationTypes.LevelEnterCost
{
	internal class LevelCost : _ANotification
	{
		#region FIELDS
		[SerializeField]
		private ThreeStates_Button _btnOk, _btnCancel;
		[SerializeField]
		private TextMesh _titleMess;
		[SerializeField]
		private LevelCostItem _itemPrefab;
		[SerializeField]
		private GameObject _tomatoPrefab, _cornPrefab, _carrotsPrefab, _eggPrefab, _cheesePrefab, _meatPrefab;
		private Action _callOnOk;

		/// <summary>
		/// Filled in Initialize; the number of items picks one of the layouts below.
		/// </summary>
		private List<LevelCostItem> _items = new List<LevelCostItem>();
		#endregion

		#region CONSTRUCTORS
		#endregion

		#region METHODS
		public override void Initialize(eSavca.Observer.Pack dataPack, Action callOnOk)
		{
			_callOnOk = callOnOk;

			_titleMess.GetComponent<MeshRenderer>().sortingLayerName = "Notification";
			_titleMess.GetComponent<MeshRenderer>().sortingOrder = 3;

			_titleMess.text = LocalizatorManager.Instance.GetString(36);

			// Parameters {0, 5, 0, 2} create a corn item needing 5 and a cheese item needing 2.
			// Zero or negative counts are skipped.
			for (var i = 0; i < ((object[])dataPack.Parameters).Length; i++)
			{
				if ((int)((object[])dataPack.Parameters)[i] > 0)
					_items.Add(CreateItem(i, (int)((object[])dataPack.Parameters)[i]));
			}

			// Layouts exist only for one, two or three items. Any other count leaves the items
			// where they were placed on creation.
			if (_items.Count == 1)
				_items[0].transform.localPosition = new Vector3(0, 0.25f, 0);

			if (_items.Count == 3)
				for (var i = 0; i < _items.Count; i++)
				{
					// Three items sit at x = -3, 0 and 3.
					_items[i].transform.localPosition = new Vector3(-3 + 3 * i, 0.25f, 0);
				}

			if (_items.Count == 2)
			{
				_items[0].transform.localPosition = new Vector3(-1.75f, 0.25f, 0f);
				_items[1].transform.localPosition = new Vector3(1.75f, 0.25f, 0f);
			}

			gameObject.SetActive(false);

			ProfileManager.Instance.DispatchEvent(new eSavca.Observer.ERespond("ResoursesLevelEnter"));
		}

		public override void Launch()
		{
			base.Launch();

			gameObject.SetActive(true);
			transform.localScale = Vector3.zero;
			iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack, "oncomplete",
				new Action<object>(delegate
				{
					if (_btnOk != null)
						_btnOk.AddEventListener(OnEventHandler);

					if (_btnCancel != null)
						_btnCancel.AddEventListener(OnEventHandler);
				})));

			var worldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			worldPoint.z = 0;
			transform.position = worldPoint;

			iTween.MoveTo(gameObject, iTween.Hash("position", Vector3.zero, "time", 0.4f, "easetype", iTween.EaseType.easeOutSine, "islocal", true, "ignoretimescale", false));
		}

		public override Action OnCloseAction
		{
			get { return _callOnOk; }
		}

		protected override void OnEventHandler(object sender, eSavca.Observer.ERespond e)
		{
			switch (e.Type)
			{
				case "Clicked":
					// Both listeners are removed on any click, so only the first click is handled.
					_btnOk.RemoveEventListener(OnEventHandler);

					_btnCancel.RemoveEventListener(OnEventHandler);

					if (sender == _btnOk)
					{
						DispatchEvent(new eSavca.Observer.ERespond("OnOk"));
					}
					else if (sender == _btnCancel)
					{
						DispatchEvent(new eSavca.Observer.ERespond("OnCancel"));
						// Only cancel sends ResoursesNormal. OK leaves the state raised in
						// Initialize in place.
						ProfileManager.Instance.DispatchEvent(new eSavca.Observer.ERespond("ResoursesNormal"));
					}
					break;
			}
		}

		private LevelCostItem CreateItem(int resourceType, int resourceCount)
		{
			GameObject goResource = null;

			var levelCostItem = Instantiate(_itemPrefab);
			
			bool hasCount = true;

			// The invariant culture keeps the digits independent of the device culture.
			var sb = new StringBuilder(resourceCount.ToString(CultureInfo.InvariantCulture));

			// Index 0 is tomato, 1 corn, 2 carrots, 3 cheese, 4 egg and 5 meat. hasCount compares
			// the profile's stock, so needing 5 with 4 tomatoes gives false.
			switch (resourceType)
			{
				case 0:
					goResource = Instantiate(_tomatoPrefab);
					hasCount = ProfileManager.Instance.CurrentProfile.Tomato >= resourceCount;
					break;
				case 1:
					goResource = Instantiate(_cornPrefab);
					hasCount = ProfileManager.Instance.CurrentProfile.Corn >= resourceCount;
					break;
				case 2:
					goResource = Instantiate(_carrotsPrefab);
					hasCount = ProfileManager.Instance.CurrentProfile.Carrots >= resourceCount;
					break;
				case 3:
					goResource = Instantiate(_cheesePrefab);
					hasCount = ProfileManager.Instance.CurrentProfile.Cheese >= resourceCount;
					break;
				case 4:
					goResource = Instantiate(_eggPrefab);
					hasCount = ProfileManager.Instance.CurrentProfile.Egg >= resourceCount;
					break;
				case 5:
					goResource = Instantiate(_meatPrefab);
					hasCount = ProfileManager.Instance.CurrentProfile.Meat >= resourceCount;
					break;
			}

			var pack = new eSavca.Observer.Pack {Parameters = new object[]{goResource, sb.ToString(), hasCount}};
			levelCostItem.Initialize(pack);
			levelCostItem.transform.parent = transform;

			// One unaffordable resource is enough to block OK for the whole popup, while cancel
			// stays usable.
			if (!hasCount)
				_btnOk.BlockBtn(true);

			return levelCostItem;
		}
		#endregion
	}
}
