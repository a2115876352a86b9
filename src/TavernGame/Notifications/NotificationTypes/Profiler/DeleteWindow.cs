/*
 * Shows the dialog that confirms deleting the profile named in the pack's first entry. Initialize
 * builds the question from a localized prefix and the name. Launch drops the window from above and
 * subscribes both buttons when the tween ends. OK deletes the profile and, if it was the current
 * player, switches to the first name left in PlayersName. Both buttons dispatch "OnOk", and
 * reading OnCloseAction unsubscribes the buttons.
 */
using System;
using UnityEngine;
using Tavern.Core.Localizator;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using Tavern.Core.Profiler;

namespace TavernGame.Notifications.NotificationTypes.Profiler
{
	public class DeleteWindow : _ANotification
	{
		[SerializeField]
		ThreeStates_Button _btnOk;
		[SerializeField]
		ThreeStates_Button _btnCancel;
		[SerializeField]
		TextMesh _descriptionMess;

		Action _callOnOk;
		string _playerName = string.Empty;

		public override void Initialize (eSavca.Observer.Pack dataPack, System.Action callOnOk)
		{
			_callOnOk = callOnOk;
			// The first pack entry must be a string, otherwise the cast throws.
			_playerName = (string)dataPack.Parameters [0];

			_descriptionMess.GetComponent<Renderer>().sortingLayerName = "Notification";
			_descriptionMess.GetComponent<Renderer>().sortingOrder = 2;
			// For the name "Ann" the text reads as the localized prefix followed by " Ann?".
			_descriptionMess.text = LocalizatorManager.Instance.GetString(26)+" "+_playerName+"?";

			this.gameObject.SetActive(false);
		}

		public override void Launch() {

			base.Launch();

			this.gameObject.SetActive(true);

			transform.localPosition = new Vector3(0f, 10f, 0f);
			iTween.MoveTo(gameObject, iTween.Hash(	"y", 0,
				                                    "time", 0.5f,
				                                    "easetype", iTween.EaseType.easeOutBack,
                                                    "oncomplete", (System.Action<System.Object>) delegate(object xxx) {

					_btnOk.AddEventListener(OnEventHandler);
					_btnCancel.AddEventListener(OnEventHandler);
				}));
		}

		public override System.Action OnCloseAction {

			get {

				_btnOk.RemoveEventListener(OnEventHandler);
				_btnCancel.RemoveEventListener(OnEventHandler);

				return _callOnOk;
			}
		}

		protected override void OnEventHandler(object sender, eSavca.Observer.ERespond e) { 

			switch (e.Type) {
				case "Clicked":

				if (sender==_btnCancel) {

					// Cancel dispatches the same "OnOk" as a confirmed delete, so both close the
					// window the same way.
					DispatchEvent(new eSavca.Observer.ERespond("OnOk"));

				}else if (sender==_btnOk) {

						// The current-player check runs before deletion, so it compares against
						// the name that was active when OK was pressed.
						if (ProfileManager.Instance.GameConfig.CurrentPlayerName == _playerName) {
							
							ProfileManager.Instance.DeleteProfile(_playerName);
							// Switches to whatever name is first in PlayersName after the
							// deletion, so at least one name must remain there.
							ProfileManager.Instance.SwitchToProfile(ProfileManager.Instance.GameConfig.PlayersName[0]);

						}else{
							
							ProfileManager.Instance.DeleteProfile(_playerName);
						}

						DispatchEvent(new eSavca.Observer.ERespond("OnOk"));

					}
					break;
			}
		}
	
	}
}
