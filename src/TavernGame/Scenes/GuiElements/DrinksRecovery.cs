/*
 * Shows a timed progress bar. Launch reveals a preparing object and grows the bar's X scale
 * linearly from 0 to _filledValue over the given seconds. It then hides the object and dispatches
 * CookingTiming:Done. Awake sets the bar to the empty, hidden state first.
 */
namespace TavernGame.Scenes.GuiElements {
    using eSavca.Observer.Unity;
    using eSavca.Observer;
    using UnityEngine;
	using Tavern.Core.Profiler;
	using Tavern.Collections;

    class DrinksRecovery : EMonoObject {
        [SerializeField] GameObject _preparingObj;
        [SerializeField] GameObject _progressBar;
        /// <summary>
        /// The target X scale for a full bar; the Y and Z scales stay at 1.
        /// </summary>
        [SerializeField] float _filledValue;

        public void Launch(float time) {
            _preparingObj.SetActive(true);
            // Reset so that a repeated Launch starts from an empty bar. For example, time 3 fills
            // the bar from 0 to _filledValue in three seconds.
            _progressBar.transform.localScale = new Vector3(0, 1, 1);

            iTween.ScaleTo(_progressBar, iTween.Hash("scale", new Vector3(_filledValue, 1, 1),
                                                     "time", time,
                                                     "easetype", iTween.EaseType.linear,
                                                     "oncomplete", new System.Action<object>((xxx) => {
                                                                       _preparingObj.SetActive(false);
                                                                       DispatchEvent(new ERespond("CookingTiming:Done", null));
                                                                   })));
        } // end of Launch

        void Awake() {
            _progressBar.transform.localScale = new Vector3(0, 1, 1);
            _preparingObj.SetActive(false);
        } // end of Awake

        protected override void OnEventHandler(object sender, ERespond e) {
        } // end of OnEventHandler

    } // end of class
} // end of namespace
