/*
 * Shows a cooking progress bar. Launch reveals the preparing object, resets the bar to zero width
 * and grows it linearly to _filledValue over the given seconds. When the bar is full, it hides the
 * object and dispatches "CookingTiming:Done" to its listeners.
 */
using System;
using eSavca.Observer;
using eSavca.Observer.Unity;
using UnityEngine;

namespace TavernGame.Scenes.Room.AdditionalElements.Carnival.Components
{
    class CookingTiming : EMonoObject
    {
        #region Variables

        [SerializeField]
        private GameObject _preparingObj;

        [SerializeField]
        private GameObject _progressBar;

        /// <summary>
        /// Target x scale of a full bar; the y and z scales stay at 1.
        /// </summary>
        [SerializeField]
        private float _filledValue;

        #endregion


        public void Launch(float time)
        {
            _preparingObj.SetActive(true);

            // The reset makes each launch start from empty, even when an earlier tween left the
            // bar full.
            _progressBar.transform.localScale = new Vector3(0, 1, 1);
            iTween.ScaleTo(_progressBar, iTween.Hash(
                "scale", new Vector3(_filledValue, 1, 1)
                , "time", time
                , "easetype", iTween.EaseType.linear
                , "oncomplete", new Action<object>(xxx =>
                {
                        _preparingObj.SetActive(false);
                        DispatchEvent(new ERespond("CookingTiming:Done", null));
                    })
                ));
            
        }
        
        private void Awake()
        {
            // Keeps the bar empty and hidden until the first Launch.
            _progressBar.transform.localScale = new Vector3(0, 1, 1);
            _preparingObj.SetActive(false);
        }

        #region Events

        #region Handler

        protected override void OnEventHandler(object sender, ERespond e)
        {
        }

        #endregion

        #endregion

    }
}
