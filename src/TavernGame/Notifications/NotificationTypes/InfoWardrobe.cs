/*
 * Shows a one-off wardrobe info popup that destroys itself when OK is clicked. Initialize puts the
 * title and description on the notification layer at order 12, sets their localized text, hides
 * the object and launches it at once. Launch plays a sound and places the popup at the mouse's
 * world position. It then tweens the popup to a fixed local spot while scaling it up, and attaches
 * the OK listener when scaling ends.
 */
using eSavca.Observer.Unity;
using Tavern.Common.Unity.Utils;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using Tavern.Core.Localizator;
using Tavern.Collections;
using static TavernGame.Main;
using UnityEngine;

namespace TavernGame.Notifications.NotificationTypes
{
	public class InfoWardrobe : EMonoObject
	{
		#region FIELDS
		[SerializeField] private ThreeStates_Button _btnOk;
		[SerializeField] private TextMesh _title, _descriptionMess;
		#endregion

		#region UNITY METHODS

		public void Initialize()
		{
			_title.GetComponent<MeshRenderer>().sortingLayerName = "Notification";
			_title.GetComponent<MeshRenderer>().sortingOrder = 12;

			_descriptionMess.GetComponent<MeshRenderer>().sortingLayerName = "Notification";
			_descriptionMess.GetComponent<MeshRenderer>().sortingOrder = 12;

			_title.text = LocalizatorManager.Instance.GetString(350);
			_descriptionMess.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(351), 40);

			gameObject.SetActive(false);

			Launch();
		}

		public void Launch()
		{
			SoundManager.PlaySound(SystemSoundsCollection.BadCastleEndLevel, false, false);

			gameObject.SetActive(true);
			// Time is not paused here, so these tweens run on the normal time scale.
			transform.localScale = new Vector3(0, 0, -1);
			iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(1.5f, 1.5f, 1f), "time", 0.5f, "easetype", iTween.EaseType.easeOutBack, "oncomplete",
				new System.Action<object>(delegate(object xxx) { _btnOk.AddEventListener(OnEventHandler); })));

			var worldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// ScreenToWorldPoint keeps the camera's depth, so z is reset to place the popup on the
			// scene plane.
			worldPoint.z = 0;
			transform.position = worldPoint;

			iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(4.24f, -1.76f, 0), "time", 0.4f, "easetype", iTween.EaseType.easeOutSine, "islocal", true, "ignoretimescale", false));
		}
		#endregion 

		#region METHODS
		protected override void OnEventHandler(object sender, eSavca.Observer.ERespond e)
		{
			switch (e.Type)
			{
				case "Clicked":
					if (sender == _btnOk)
						Destroy(gameObject);
					break;
			}
		}
		#endregion 
	}
}
