/*
 * Base for single-button info popups that freeze the game while shown. Subclasses set their text
 * first and then call Initialize, which stores the close callback, moves both text meshes onto the
 * notification layer and hides the popup. Launch shows the popup, sets the time scale to zero and
 * scales it in. A click on OK restores the time scale and dispatches OnOk.
 */
using static TavernGame.Main;
using Tavern.Collections;
using Tavern.Common.Unity.Utils;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using Tavern.Core.Localizator;
using UnityEngine;

namespace TavernGame.Notifications.NotificationTypes.Info
{
	public abstract class _AInfoBase : _ANotification
	{
		#region FIELDS
		[SerializeField] private ThreeStates_Button _btnOk;
		[SerializeField] protected TextMesh TitleMess;
		[SerializeField] protected TextMesh DescriptionMess;
		private System.Action _callOnOk;
		#endregion 

		#region CONSTRUCTORS

		#endregion 

		#region METHODS
        protected override void OnEventHandler(object sender, eSavca.Observer.ERespond e)
		{
			switch (e.Type)
			{
				case "Clicked":
					if (sender == _btnOk)
                    {
						// Undoes the freeze from Launch so the game resumes once the popup closes.
						Time.timeScale = 1;
                        DispatchEvent(new eSavca.Observer.ERespond("OnOk"));
					}
					break;
			}
		}

		public override void Initialize(eSavca.Observer.Pack dataPack, System.Action callOnOk)
		{
			_callOnOk = callOnOk;
			const string SortingLayer = "Notification";

			DescriptionMess.GetComponent<MeshRenderer>().sortingLayerName = SortingLayer;
			TitleMess.GetComponent<MeshRenderer>().sortingLayerName = SortingLayer;

			TitleMess.GetComponent<MeshRenderer>().sortingOrder = DescriptionMess.GetComponent<MeshRenderer>().sortingOrder = 5;

			transform.position = Vector3.zero;

			gameObject.SetActive(false);
		}

		public override void Launch()
		{
			SoundManager.PlaySound(SystemSoundsCollection.PopupWindowInfo, false, false);

			gameObject.SetActive(true);
			Time.timeScale = 0;
			transform.localScale = Vector3.zero;
			// The tween must ignore the time scale, which is zero at this point, or it would never
			// advance. OK starts listening only once the tween completes.
			iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(1.5f, 1.5f, 1.5f), "time", 0.5f, "easetype", iTween.EaseType.easeOutBack, "ignoretimescale", true, "oncomplete",
				new System.Action<object>(delegate(object xxx) { _btnOk.AddEventListener(OnEventHandler); })));

		}

		public override System.Action OnCloseAction
		{
			get { return _callOnOk; }
		}

		#endregion 
	}
}
