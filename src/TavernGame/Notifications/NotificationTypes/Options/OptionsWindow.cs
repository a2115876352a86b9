/*
 * Shows the options dialog with an OK button and two sliders, one for sound volume and one for
 * music volume. Initialize stores the close callback, sets the localized text and places both pins
 * from the saved volumes. Launch pauses scaled time, animates in from the mouse position, and
 * subscribes the button and sliders after the scale-in. Slider moves write volumes into GameConfig
 * as they happen, and OK resumes time, unsubscribes, saves the config and dispatches "OnOk".
 * SoundController stretches a bar to match its pin.
 */
using System;
using eSavca.Observer;
using Tavern.Collections;
using Tavern.Common.Unity.Utils;
using Tavern.Components.Scroller.Controller;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using Tavern.Core.Profiler;
using UnityEngine;
using Tavern.Core.Localizator;
using UnityEngine.UI;

namespace TavernGame.Notifications.NotificationTypes.Options
{
	public class OptionsWindow : _ANotification
	{
		[SerializeField]
		ThreeStates_Button _btnOk;
		[SerializeField]
		TextMesh _descriptionMess;
		[SerializeField]
		SoundController _soundController;
        [SerializeField]
        SoundController _musicController;

		Action _callOnOk;

		public override void Initialize (Pack dataPack, Action callOnOk)
		{
			_callOnOk = callOnOk;

			_descriptionMess.GetComponent<Renderer>().sortingLayerName = "Notification";
			_descriptionMess.GetComponent<Renderer>().sortingOrder = 2;
			_descriptionMess.text = LocalizatorManager.Instance.GetString(38);

			_soundController.UpdatePin(ProfileManager.Instance.GameConfig.SoundVolume);
            _musicController.UpdatePin(ProfileManager.Instance.GameConfig.MusicVolume);	
            
			this.gameObject.SetActive(false);
		}

		public override void Launch() {

			base.Launch();

			this.gameObject.SetActive(true);

			// Freezes scaled time while the dialog is open; the tweens ignore time scale, and only
			// the OK branch sets it back to 1.
			Time.timeScale = 0f;

			transform.localScale = Vector3.zero;
			iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack, "ignoretimescale", true, "oncomplete",
				(System.Action<System.Object>) delegate(object xxx) {

				// Added only when the scale tween completes, so input during the 0.5 s scale-in is
				// ignored.
				_btnOk.AddEventListener(OnEventHandler);
				_soundController.AddEventListener(OnEventHandler);
				_musicController.AddEventListener(OnEventHandler);

			}));

			var pos = UnityEngine.Camera.main.ScreenToWorldPoint(Input.mousePosition);
			pos.z = 0;
			transform.position = pos;

			iTween.MoveTo(gameObject, iTween.Hash("position", Vector3.zero,
										          "time", 0.4f,
										          "easetype", iTween.EaseType.easeOutSine,
										          "islocal", true,
										          "ignoretimescale", true));
		}

		public override System.Action OnCloseAction {

			get {

				return _callOnOk;
			}
		}

		protected override void OnEventHandler(object sender, eSavca.Observer.ERespond e) {

			switch (e.Type) {
				case "Clicked":

					if (sender==_btnOk) {

						Time.timeScale = 1f;
						_btnOk.RemoveEventListener(OnEventHandler);
						_soundController.RemoveEventListener(OnEventHandler);
                        _musicController.RemoveEventListener(OnEventHandler);
                        // Volume changes go into GameConfig as the pins move and are saved only
                        // here on OK.
                        ProfileManager.Instance.SaveConfig();
						DispatchEvent(new ERespond("OnOk"));
					}
					break;

				case "PinValue":

					if (sender==_soundController) {

						// The stored volume is one minus the pin value, so a pin value of 0.25
						// stores 0.75; Data must be a boxed float.
						ProfileManager.Instance.GameConfig.SoundVolume = 1f-(float)e.Data;

					}else if (sender==_musicController) {

						ProfileManager.Instance.GameConfig.MusicVolume = 1f-(float)e.Data;
					}

					break;

				case "PinReleased":

					if (sender==_soundController) {

					    // Only the sound slider plays a preview, once when its pin is released,
					    // not on every move.
					    Main.SoundManager.PlaySound(SystemSoundsCollection.VolumeCheck);
					}
					break;
			}
		}
	}

	/// <summary>
	/// A scroller bar that also scales a line to follow the pin position.
	/// </summary>
	class SoundController : _AScrollerController
	{
		[SerializeField]
		GameObject _redLine;

		internal void UpdatePin(float soundVolume){

			SetPinToPosition(soundVolume);
		}

		protected override void UpdateBarValue (float pos)
		{
			// The line's x scale is twice the position, so position 0.5 gives scale 1 and 0 hides
			// it along x.
			_redLine.transform.localScale = new Vector3(2f * pos, 1f, 1f);
		}
	}
}
