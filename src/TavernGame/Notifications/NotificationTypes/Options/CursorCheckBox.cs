/*
 * Drives the options checkbox that switches between the system cursor and the game's own cursor.
 * Start sets the label's sorting and localized text, subscribes to the button and to the
 * ProfileManager and GlobalParameters events, and shows the tick when SystemCursor is off. A click
 * flips SystemCursor in the profile config, sends SwitchCursor with the default cursor on the game
 * stream, and refreshes the tick. OnDestroy drops the two singleton subscriptions.
 */
using System;
using Tavern.Common.Unity.Utils;
using Tavern.Core.HighlightingSystem.Cursors;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using Tavern.Core.Localizator;
using Tavern.Core.Profiler;
using Tavern.Core.Resources;
using TavernGame.Notifications.NotificationTypes;
using UnityEngine;

namespace TavernGame.Notifications.NotificationTypes.Options
{
	class CursorCheckBox : MonoBehaviour
	{
		[SerializeField]
		TextMesh _descriptionMessCursor;
		[SerializeField]
		ThreeStates_Button _checkBoxBtnCursor;
		[SerializeField]
		GameObject _checkerCursor;

		void Start(){

			_descriptionMessCursor.GetComponent<Renderer>().sortingLayerName = "Notification";
			_descriptionMessCursor.GetComponent<Renderer>().sortingOrder = 2;
			_descriptionMessCursor.text = LocalizatorManager.Instance.GetString(291);

			_checkBoxBtnCursor.AddEventListener(OnEventHandler);

			// Only "Clicked" is handled, so other event types from these two sources fall through
			// the switch and change nothing.
			ProfileManager.Instance.AddEventListener(OnEventHandler);
			GlobalParameters.Instance.AddEventListener(OnEventHandler);

			// The tick shows the game cursor in use, so it is the inverse of SystemCursor.
			_checkerCursor.SetActive(!ProfileManager.Instance.GameConfig.SystemCursor);
		}

		void OnEventHandler(object sender, eSavca.Observer.ERespond e){

			switch (e.Type) {
				case "Clicked":
                    ProfileManager.Instance.GameConfig.SystemCursor = !ProfileManager.Instance.GameConfig.SystemCursor;
					// The event goes out after the flip, so the new SystemCursor value is already
					// in the config when it is sent.
					Tavern.Common.EventSystem.Streams.GameStream.DispatchEvent(Tavern.Common.EventSystem.Streams.GameStreamEvent.SwitchCursor, new CursorData { CursorType = CursorType.Default, LabelText = null, Lock = 0 });
					_checkerCursor.SetActive(!ProfileManager.Instance.GameConfig.SystemCursor);
					break;
			}
		}


		//cleanup
		void OnDestroy(){

			ProfileManager.Instance.RemoveEventListener(OnEventHandler);
			GlobalParameters.Instance.RemoveEventListener(OnEventHandler);
		}
	}
}
