/*
 * Drives the options checkbox for fullscreen mode. Start sets the label and the tick from
 * GlobalParameters.FullScreenOn and subscribes to the button and two singletons. A click only
 * toggles Screen.fullScreen; the tick changes when a "FullScreenChanged" event arrives carrying
 * the new state.
 */
using System;
using Tavern.Common.Unity.Utils;
using UnityEngine;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using Tavern.Core.Localizator;
using Tavern.Core.Profiler;
using Tavern.Core.Resources;
using TavernGame.Notifications.NotificationTypes;

namespace TavernGame.Notifications.NotificationTypes.Options
{
	class FullScrCheckBox : MonoBehaviour
	{
		[SerializeField]
		TextMesh _descriptionMess;
		[SerializeField]
		ThreeStates_Button _checkBoxBtn;
		[SerializeField]
		GameObject _checker;

		void Start(){

			_descriptionMess.GetComponent<Renderer>().sortingLayerName = "Notification";
            _descriptionMess.GetComponent<Renderer>().sortingOrder = 2;
			_descriptionMess.text = LocalizatorManager.Instance.GetString(39);

			_checkBoxBtn.AddEventListener(OnEventHandler);

			ProfileManager.Instance.AddEventListener(OnEventHandler);
			GlobalParameters.Instance.AddEventListener(OnEventHandler);
			_checker.SetActive(GlobalParameters.Instance.FullScreenOn);
		}

		void OnEventHandler(object sender, eSavca.Observer.ERespond e){

			switch (e.Type) {
				case "Clicked":
					// The tick is left alone here and waits for "FullScreenChanged", so it shows
					// the state that was reported rather than the one requested.
					Screen.fullScreen = !Screen.fullScreen;
					break;

				case "FullScreenChanged":
					// Data must be a boxed bool, otherwise the cast throws.
					_checker.SetActive((bool)e.Data);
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
