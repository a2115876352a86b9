/*
 * Counts down the game time by shrinking a bar and showing the whole seconds left. Awake takes the
 * duration from the global parameters and sets the bar to full height. Start plays the tick sound
 * and runs one linear tween from _maxScale to 0 that updates the bar and the text, then sends
 * "Time'sUp". Pause stops both the tween and the sound, and OnDestroy removes the sound object.
 */
namespace MiniGames.Farm.Components
{
    using Tavern.Common.Links;
    using System.Globalization;
    using Tavern.Core.Resources;
    using Tavern.Collections;
    using eSavca.Observer;
    using eSavca.Observer.Unity;
    using System;
    using UnityEngine;
    using Object = UnityEngine.Object;
    
    internal class TimerComponent : EMonoObject
    {
        [SerializeField]
        private TextMesh _counter;
        
        [SerializeField]
        private Transform _barScaller;

        private GameObject _soundTick;

        /// <summary>
        /// Overwritten in Awake, so the inspector value of 60 does not set the duration.
        /// </summary>
        public int GameLifeTime = 60;

        /// <summary>
        /// Full bar height; it also turns bar height back into seconds in Start.
        /// </summary>
        private float _maxScale = 2.75f;

		#region private methods
        private void Awake()
        {
            GameLifeTime = (int)GlobalParameters.Instance.Parameters[1];
            _counter.GetComponent<Renderer>().sortingLayerName = "Default";
            _counter.GetComponent<Renderer>().sortingOrder = 2;
            _counter.text = string.Empty;
            _barScaller.localScale = new Vector3(1.0f, _maxScale, 1.0f);
        }

        void Start()
        {
            // Seconds per unit of bar height: with 60 seconds, aux is about 21.82, so a bar at
            // 1.375 shows floor(30.0) = 30.
            var aux = GameLifeTime / _maxScale;
            // A copy of the scale, so x and z keep their values while only y is changed each
            // update.
            var scaleAux = _barScaller.localScale;
            _soundTick = Links.Instance.Main.PlaySpecialMgSound(MiniGamesSoundCollection.TimerCountdown);
            iTween.ValueTo(_barScaller.gameObject, iTween.Hash(
                "from", _maxScale,
                "to", 0,
                "time", GameLifeTime,
                "easetype", iTween.EaseType.linear,
                "onupdate", new Action<object>(xxx =>
                {
                    int outputCount = Mathf.FloorToInt((float)xxx * aux);
                    _counter.text = outputCount.ToString(CultureInfo.InvariantCulture);
                    scaleAux.y = (float)xxx;
                    _barScaller.localScale = scaleAux;
                }),
                "oncomplete", new Action<object>(xxx =>
                {
                    // The sound object is removed before the time-up event goes out.
                    if (_soundTick != null)
                    {
                        Destroy(_soundTick);
                    }
                    DispatchEvent(new ERespond("Time'sUp", (object)null));
                })
                
                ));
        }

        /// <summary>
        /// Uses _soundTick, which is set in Start, so it must not be called before Start has run.
        /// </summary>
        internal void Pause()
        {
            iTween.Pause(_barScaller.gameObject);
            var aSource = _soundTick.GetComponent<AudioSource>();
            aSource.Pause();
        }

        protected override void OnEventHandler(object sender, ERespond e)
        {
        }

        void OnDestroy()
        {
            if (_soundTick != null)
            {
                Destroy(_soundTick);
            }
        }
		#endregion private methods
    }
}
