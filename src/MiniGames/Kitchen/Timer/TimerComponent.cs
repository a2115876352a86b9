/*
 * Drives a countdown bar. One linear tween runs from the x to the y of _fromMaxToMin over
 * GameLifeTime seconds and writes the width into the bar shader's _Rect on each update. It raises
 * Timer:0.5 and Timer:0.75 at half and three quarters of the time, and TimeOver when it ends. A
 * ticking sound plays alongside and is removed on completion or on destruction.
 */
using eSavca.Observer;
using eSavca.Observer.Unity;
using System;
using Tavern.Collections;
using Tavern.Common.Links;
using Tavern.Core.Resources;
using UnityEngine;

namespace MiniGames.Kitchen.Timer
{
    class TimerComponent : EMonoObject
    {
        [SerializeField]
        private GameObject _barScaller;
        [SerializeField]
        private Vector2 _fromMaxToMin;

        private GameObject _soundTick;
        public int GameLifeTime = 60;

        /// <summary>
        /// Each flag lets its threshold event fire only once.
        /// </summary>
        private bool _timeFlag1 = true;
        private bool _timeFlag2 = true;
        /// <summary>
        /// Seconds elapsed, summed from Time.deltaTime on each tween update rather than read from
        /// the tween.
        /// </summary>
        private float _timer;

        private void Awake()
        {
            GameLifeTime = (int)GlobalParameters.Instance.Parameters[1];
        }

        // Use this for initialization
        void Start()
        {
            _soundTick = Links.Instance.Main.PlaySpecialMgSound(MiniGamesSoundCollection.TimerCountdown);
            iTween.ValueTo(_barScaller.gameObject, iTween.Hash("from", _fromMaxToMin.x, "to", _fromMaxToMin.y, "time", GameLifeTime, "easetype", iTween.EaseType.linear,
                "onupdate", (Action<object>)((xxx) =>
                {
                    _barScaller.GetComponent<Renderer>().material.SetVector("_Rect", new Vector4(0, 0, (float)xxx, 1));
                    _timer += Time.deltaTime;
                    // With GameLifeTime 60, the bar turns orange after 30 seconds and red after
                    // 45.
                    if (_timeFlag1 && _timer > GameLifeTime * 0.5f)
                    {
                        _timeFlag1 = false;
                        _barScaller.GetComponent<SpriteRenderer>().color = new Color(1, 0.5f, 0, 1);
                        DispatchEvent(new ERespond("Timer:0.5", null));
                    }
                    if (_timeFlag2 && _timer > GameLifeTime * 0.75f)
                    {
                        _timeFlag2 = false;
                        _barScaller.GetComponent<SpriteRenderer>().color = new Color(1, 0, 0, 1);
                        DispatchEvent(new ERespond("Timer:0.75", null));
                    }
                }),
                "oncomplete", (Action<object>)((xxx) =>
                {
                    if (_soundTick != null) Destroy(_soundTick);
                    DispatchEvent(new ERespond("TimeOver", null));
                })
                ));
        }

        /// <summary>
        /// Freezes the bar tween and the tick sound; _soundTick must be non-null when this is
        /// called.
        /// </summary>
        internal void Pause()
        {
            iTween.Pause(_barScaller.gameObject);
            AudioSource audioSource = _soundTick.GetComponent<AudioSource>();
            audioSource.Pause();
        }

        protected override void OnEventHandler(object sender, ERespond e)
        {
        }

        private void OnDestroy()
        {
            if (_soundTick != null) Destroy(_soundTick);
        }
    }
}
