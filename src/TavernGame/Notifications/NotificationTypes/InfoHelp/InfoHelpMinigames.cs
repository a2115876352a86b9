/*
 * Shows a single-page minigame help popup that pauses the game. Initialize reads a three-element
 * object array from the pack: a title string id, a description string id and a minigame type,
 * where -1 hides both the frame and the animation. Launch freezes time and then either starts the
 * animator for that type or hides it and centres the description vertically. It then scales the
 * popup in while ignoring the time scale. Clicking close restores time, detaches the listener and
 * dispatches OnOk.
 */
using static TavernGame.Main;
using Tavern.Collections;
using Tavern.Common.Unity.Utils;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using Tavern.Core.Localizator;
using UnityEngine;

namespace TavernGame.Notifications.NotificationTypes.InfoHelp
{
	public class InfoHelpMinigames : _ANotification
	{
		#region FIELDS
		[SerializeField] private ThreeStates_Button _btnClose;
		[SerializeField] private TextMesh _pageTitle;
		[SerializeField] private TextMesh _pageDescription;
		[SerializeField] private Animator _animController;
		[SerializeField] private SpriteRenderer _frame;
		private System.Action _callOnOk;
		private int _type;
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
						_btnClose.RemoveEventListener(OnEventHandler);
						DispatchEvent(new eSavca.Observer.ERespond("OnOk"));
					}
					break;
			}
		}

		public override void Initialize(eSavca.Observer.Pack dataPack, System.Action callOnOk)
		{
			_callOnOk = callOnOk;

			const string SortingLayer = "Notification";

			_pageDescription.GetComponent<MeshRenderer>().sortingLayerName = SortingLayer;
			_pageTitle.GetComponent<MeshRenderer>().sortingLayerName = SortingLayer;

			_pageTitle.GetComponent<MeshRenderer>().sortingOrder = _pageDescription.GetComponent<MeshRenderer>().sortingOrder = 5;

			_pageTitle.text = LocalizatorManager.Instance.GetString((int)((object[])dataPack.Parameters)[0]);
			_pageDescription.text = StringUtil.ResolveTextSize(LocalizatorManager.Instance.GetString((int)((object[])dataPack.Parameters)[1]), 60);
			// The type is kept for Launch, which reads it again to choose between the animation
			// and the centred layout.
			_type = (int)((object[])dataPack.Parameters)[2];
			if (_type == -1)
				_frame.enabled = false;
			transform.position = Vector3.zero;

			gameObject.SetActive(false);
		}

		public override void Launch()
		{
			base.Launch();

			gameObject.SetActive(true);
			Time.timeScale = 0;

			if (_type != -1)
			{
				_animController.SetInteger("MgType", _type);
				_animController.SetTrigger("StartAnim");
			}
			else
			{
				_animController.gameObject.SetActive(false);
				// With no animation shown, the description moves to y = 0 in its parent while
				// keeping its x and z.
				var localPos = _pageDescription.transform.localPosition;

				localPos.y = 0;
				_pageDescription.transform.localPosition = localPos;
			}

			transform.localScale = Vector3.zero;
			iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(1.5f, 1.5f, 1.5f), "time", 0.5f, "easetype", iTween.EaseType.easeOutBack, "ignoretimescale", true, "oncomplete",
				new System.Action<object>(delegate(object xxx) { if (_btnClose != null) _btnClose.AddEventListener(OnEventHandler); })));
		}

		public override System.Action OnCloseAction
		{
			get { return _callOnOk; }
		}
		#endregion
	}
}
