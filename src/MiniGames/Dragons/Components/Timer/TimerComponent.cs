/*
 * Counts down the round by tweening one value linearly from _fromMaxToMin.x to _fromMaxToMin.y
 * over GameLifeTime seconds. Each step writes that value into the bar material's _Rect as its
 * third component, while a ticking sound plays. When the tween completes, the sound is destroyed
 * and "GameOver" is dispatched to listeners. Pause freezes both the tween and the sound.
 */
using System;

using Tavern.Common.EventSystem.Streams;
using Tavern.Common.Links;

using eSavca.Observer;
using eSavca.Observer.Unity;

using UnityEngine;

namespace MiniGames.Dragons.Components.Timer
{
    /// <summary>
    /// Timer component.
    /// </summary>
	class TimerComponent : EMonoObject
	{

        /// <summary>
        /// Seconds; it is read only once, in Start, so later changes do not alter a running
        /// countdown.
        /// </summary>
        public int GameLifeTime = 60;

        [SerializeField]
        private GameObject _barScaller;

        /// <summary>
        /// x is the starting bar value and y the final one.
        /// </summary>
        [SerializeField]
        private Vector2 _fromMaxToMin;

        private GameObject _soundTick;

        void Awake()
        {
        }

        void Start()
        {
            _soundTick = Links.Instance.Main.PlaySpecialMgSound(Tavern.Collections.MiniGamesSoundCollection.TimerCountdown);

            iTween.ValueTo(
                _barScaller.gameObject,
                iTween.Hash(
                    "from", _fromMaxToMin.x,
                    "to", _fromMaxToMin.y,
                    "time", GameLifeTime,
                    "easetype", iTween.EaseType.linear,
                    "onupdate", (System.Action<object>)(xxx =>
                    {
                        // For example, with (1, 0) and 60 s, the bar value is 0.5 after 30 s.
                        _barScaller.GetComponent<Renderer>().material.SetVector("_Rect", new Vector4(0, 0, (float)xxx, 1f));
                    }),
                    "oncomplete", (System.Action<object>)(xxx =>
                    {
                        // The sound may already be gone, so it is destroyed only if still present.
                        if (_soundTick != null)
                        {
                            Destroy(_soundTick);
                        }

                        this.DispatchEvent(new ERespond("GameOver"));
                    })
                )
            );
        }
        
        /// <summary>
        /// Leaves the tween and the audio paused in place; nothing here removes them.
        /// </summary>
        internal void Pause()
        {
            iTween.Pause(_barScaller.gameObject);

            if (_soundTick != null)
            {
                var asrc = _soundTick.GetComponent<AudioSource>();
                asrc.Pause();
            }
        }

        protected override void OnEventHandler(object sender, ERespond e)
        {
        }

        /// <summary>
        /// Cleans up the tick sound if the component is destroyed before the timer completes.
        /// </summary>
        void OnDestroy()
        {
            if (_soundTick != null)
            {
                Destroy(_soundTick);
            }
        }
	}
}
