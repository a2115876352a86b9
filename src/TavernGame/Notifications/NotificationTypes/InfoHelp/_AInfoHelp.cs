/*
 * Base for multi-page help popups that pause the game. Initialize stores the close callback,
 * resets to the first page and hides the popup. Launch shows the popup, renders the current page,
 * freezes time and scales in, attaching the three button listeners only afterwards. The left and
 * right buttons move the page index by one and redraw. Close restores time, detaches all listeners
 * and dispatches OnOk. Each redraw replaces the container's content with a fresh copy of the page
 * prefab.
 */
using System;
using System.Collections.Generic;
using static TavernGame.Main;
using Tavern.Collections;
using Tavern.Common.Unity.Utils;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using Tavern.Core.Localizator;
using UnityEngine;
using Utils = Tavern.Common.Unity.Utils.Utils;
using Object = System.Object;

namespace TavernGame.Notifications.NotificationTypes.InfoHelp
{
	public abstract class _AInfoHelp : _ANotification
	{
		#region FIELDS
		[SerializeField] private TextMesh _pageCounter;
		[SerializeField] private ThreeStates_Button _btnClose, _btnLeft, _btnRight;
		[SerializeField] private Transform _pageContainer;
		[SerializeField] private List<InfoHelpPage> _pages;
		private System.Action _callOnOk;
		private int _currentPageNr;
		#endregion 

		#region CONSTRUCTORS

		#endregion 

		#region METHODS
		protected override void OnEventHandler(object sender, eSavca.Observer.ERespond e)
		{
			switch (e.Type)
			{
				case "Clicked":
					if (sender == _btnClose)
					{
						Time.timeScale = 1;
						// All three listeners are removed before OnOk, so no button stays attached
						// after the popup closes.
						if (_btnClose != null) _btnClose.RemoveEventListener(OnEventHandler);
						if (_btnLeft != null) _btnLeft.RemoveEventListener(OnEventHandler);
						if (_btnRight != null) _btnRight.RemoveEventListener(OnEventHandler);
						DispatchEvent(new eSavca.Observer.ERespond("OnOk"));
					}
					else if (sender == _btnLeft)
					{
						ShowPrevPage();
					}
					else if (sender == _btnRight)
					{
						ShowNextPage();
					}
					break;
			}
		}

		public override void Initialize(eSavca.Observer.Pack dataPack, System.Action callOnOk)
		{
			_callOnOk = callOnOk;
			_currentPageNr = 0;

			_pageCounter.GetComponent<MeshRenderer>().sortingLayerName = "Notification";
			_pageCounter.GetComponent<MeshRenderer>().sortingOrder = 5;

			transform.position = Vector3.zero;

			gameObject.SetActive(false);
		}

		public override void Launch()
		{
			base.Launch();

			gameObject.SetActive(true);
			ShowPage();
			Time.timeScale = 0;
			transform.localScale = Vector3.zero;
			iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(1.5f, 1.5f, 1.5f), "time", 0.5f, "easetype", iTween.EaseType.easeOutBack, "ignoretimescale", true, "oncomplete",
				new System.Action<object>(delegate(object xxx)
				{
					if (_btnClose != null) _btnClose.AddEventListener(OnEventHandler);
					if (_btnLeft != null) _btnLeft.AddEventListener(OnEventHandler);
					if (_btnRight != null) _btnRight.AddEventListener(OnEventHandler);
				})));
		}

		public override System.Action OnCloseAction
		{
			get { return _callOnOk; }
		}

		private void ShowNextPage()
		{
			// The index stays within the page list because DecideButtonsActivity blocks the right
			// button on the last page and the left button on the first.
			_currentPageNr++;
			ShowPage();
		}

		private void ShowPrevPage()
		{
			_currentPageNr--;
			ShowPage();
		}

		private void ShowPage()
		{
			DecideButtonsActivity();
			Utils.ClearContainer(_pageContainer);
			// Unity runs Start on this copy, which localizes its texts. _pages must hold at least
			// one entry for index 0 to exist.
			var pageGO = (GameObject)Instantiate(_pages[_currentPageNr].gameObject);
			pageGO.transform.parent = _pageContainer;
			pageGO.transform.localPosition = Vector3.zero;
			pageGO.transform.localScale = Vector3.one;
			// The counter is one-based, so index 1 of three pages reads 2/3.
			_pageCounter.text = (_currentPageNr + 1) + "/" + _pages.Count;
		}

		private void DecideButtonsActivity()
		{
			// With three pages, index 2 blocks right and index 0 blocks left. A single page blocks
			// both buttons.
			_btnRight.BlockBtn(_currentPageNr >= _pages.Count - 1);
			_btnLeft.BlockBtn(_currentPageNr <= 0);
		}
		#endregion 
	}
}
