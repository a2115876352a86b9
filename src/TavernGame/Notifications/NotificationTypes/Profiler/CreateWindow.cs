/*
 * Shows the dialog for creating a profile: each frame it reads typed characters into a name buffer
 * and blinks an underscore after the text. OK stays blocked until the name has at least three
 * characters and matches none of GameConfig.PlayersName. Initialize sets the title, blocks OK and,
 * when the pack's first bool is false, hides Cancel and centers OK. Launch drops the window from
 * above and subscribes both buttons when the tween ends. OK switches to a profile with the typed
 * name, while Cancel only closes; both dispatch "OnOk", and reading OnCloseAction unsubscribes the
 * buttons.
 */
using System;
using Assets.Scripts.Common.Unity.Utils;
using Tavern.Common.Unity.Utils;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using Tavern.Core.Localizator;
using UnityEngine;
using Tavern.Core.Profiler;
using System.Text;
using System.Linq;

namespace TavernGame.Notifications.NotificationTypes.Profiler
{
	public class CreateWindow : _ANotification
	{
		/// <summary>
		/// The underscore toggles after each 0.25 s of scaled time, so a full blink cycle takes 0.5
		/// s.
		/// </summary>
		const float _timeFlashDelay = 0.25f;

		[SerializeField]
		ThreeStates_Button _btnOk;
		[SerializeField]
		ThreeStates_Button _btnCancel;
		[SerializeField]
		TextMesh _titleWindow;
		[SerializeField]
		TextMesh _nameField;

		Action _callOnOk;
		/// <summary>
		/// Holds the accepted characters; the name field text is always rebuilt from this buffer.
		/// </summary>
		StringBuilder _nameInserted = new StringBuilder();
		float _countDelay;
		bool _showUnderscore = true;

		public override void Initialize (eSavca.Observer.Pack dataPack, System.Action callOnOk)
		{
			_callOnOk = callOnOk;

			_titleWindow.GetComponent<Renderer>().sortingLayerName = "Notification";
			_titleWindow.GetComponent<Renderer>().sortingOrder = 2;
			_titleWindow.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(23), 8);
			// The bounds are recalculated after the title text changes so they fit the wrapped
			// text.
			_titleWindow.GetComponent<TextBounds>().ResetAndRecalculate();
			
			_nameField.GetComponent<Renderer>().sortingLayerName = "Notification";
			_nameField.GetComponent<Renderer>().sortingOrder = 5;
			_nameField.text = "_";

			// Starts blocked because the buffer is empty.
			_btnOk.BlockBtn(true);

			// The pack's first entry must be a boxed bool; false removes Cancel and moves OK to x
			// = 0.
			if (!(bool)dataPack.Parameters[0]) {

				_btnCancel.gameObject.SetActive(false);

				var newPos = _btnOk.transform.localPosition;
				newPos.x = 0f;

				_btnOk.transform.localPosition = newPos;
			}

			this.gameObject.SetActive(false);
		}

		public override void Launch() {

			base.Launch();

			this.gameObject.SetActive(true);

			// Starts 10 units above its local origin and drops to y 0; time scale is neither
			// changed nor ignored here.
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

				// Unsubscribing happens as a side effect of reading this property, so each read
				// repeats it.
				_btnOk.RemoveEventListener(OnEventHandler);
				_btnCancel.RemoveEventListener(OnEventHandler);

				return _callOnOk;
			}
		}

		protected override void OnEventHandler(object sender, eSavca.Observer.ERespond e) { 

			switch (e.Type) {
				case "Clicked":

				if (sender==_btnCancel) {

					DispatchEvent(new eSavca.Observer.ERespond("OnOk"));

				}else if (sender==_btnOk) {

						Tavern.Core.Profiler.ProfileManager.Instance.SwitchToProfile(_nameInserted.ToString());

						DispatchEvent(new eSavca.Observer.ERespond("OnOk"));
					}
					break;
			}
		}

		void Update () {
			// Time.deltaTime is scaled, so while time scale is 0 the underscore stops blinking.
			_countDelay += Time.deltaTime;

			if (_countDelay >= _timeFlashDelay){

				_countDelay = 0;
				_showUnderscore = !_showUnderscore;

				if (_showUnderscore){

					_nameField.text = _nameInserted.ToString() + "_";
				}else{

					_nameField.text = _nameInserted.ToString();
				}
			}

			// Handles every character typed this frame in order, so backspaces and letters in one
			// frame apply in sequence.
			foreach (var c in Input.inputString){
					
				if (c=="\b"[0]) {

					if (_nameInserted.Length!=0){

						_nameInserted.Remove(_nameInserted.Length - 1, 1);
						_nameField.text = _nameInserted.ToString();
						// After a deletion OK is blocked again below three characters or on a
						// taken name; for example "Bob" becomes "Bo" and blocks.
						_btnOk.BlockBtn(_nameInserted.Length<3 || !IsUnique(_nameInserted.ToString()));
					}
				}else if (c=="\n"[0] || c=="\r"[0]) {

					// Enter or Return only triggers OK with three or more characters.
					if (_nameInserted.Length>2){
						_btnOk.OnMouseButtonClick();
					} 
				}else{

					// The name is capped at 22 characters; a rejected character (not a letter,
					// digit or whitespace) appends nothing but still updates the field and the OK
					// state.
					if (_nameInserted.Length<22) {

						_nameInserted.Append(MyValidate(c) ? c.ToString() : string.Empty);
						_nameField.text = _nameInserted.ToString();
						if(_nameInserted.Length>2){
							_btnOk.BlockBtn(false);
						}
						// Uniqueness is checked after the length unblock, so a duplicate name of
						// three or more characters ends up blocked.
						if(!IsUnique(_nameInserted.ToString())) _btnOk.BlockBtn(true);
					}
				}
			}
		}

		bool IsUnique(string insName){

			// A plain string != comparison, so "ann" and "Ann" are different names; an empty
			// PlayersName makes every name unique.
			return ProfileManager.Instance.GameConfig.PlayersName.All(nome => nome != insName);
		}

		bool MyValidate(char charToValidate){

			return char.IsWhiteSpace(charToValidate) || char.IsLetterOrDigit(charToValidate);
		}
	}
}
