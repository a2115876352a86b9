/*
 * Drives the round's countdown. Awake takes its length in seconds from global parameter 1. Start
 * plays the tick sound and tweens a bar material linearly over that length; when the tween
 * completes, it removes the sound and raises "GameOver". Pause freezes both the tween and the
 * sound.
 */
using eSavca.Observer;
using eSavca.Observer.Unity;
using System;
using Tavern.Common.Links;
using UnityEngine;

namespace MiniGames.Klondike.Timer
{
    class TimerComponent : EMonoObject
    {
        [SerializeField]
        GameObject _barScaller = null;
        [SerializeField]
        Vector2 _fromMaxToMin = new Vector2();
        GameObject _soundTick;
        /// <summary>
        /// The inspector value is replaced in Awake.
        /// </summary>
        public int GameLifeTime = 60;

        void Awake()
        {
            GameLifeTime = (int)Tavern.Core.Resources.GlobalParameters.Instance.Parameters[1];
        }

        // Use this for initialization
        void Start()
        {
            _soundTick = Links.Instance.Main.PlaySpecialMgSound(Tavern.Collections.MiniGamesSoundCollection.TimerCountdown);
            iTween.ValueTo(_barScaller.gameObject, iTween.Hash("from", _fromMaxToMin.x, "to", _fromMaxToMin.y, "time", GameLifeTime, "easetype", iTween.EaseType.linear, "onupdate", (Action<System.Object>)((xxx) =>
            {
                // Only the third component of _Rect changes; for example, going from 1 to 0 over
                // 60 s, it reads 0.5 after 30 s.
                _barScaller.GetComponent<Renderer>().material.SetVector("_Rect", new Vector4(0f, 0f, (float)xxx, 1f));
            }),
            "oncomplete", (Action<System.Object>)((xxx) =>
            {
                if (_soundTick != null)  GameObject.Destroy(_soundTick);
                DispatchEvent(new ERespond("GameOver"));
            })));
        }

        internal void Pause()
        {
            iTween.Pause(_barScaller.gameObject);
            AudioSource aSource = _soundTick.GetComponent<AudioSource>();
            aSource.Pause();
        }

        protected override void OnEventHandler(object sender, ERespond e)
        {
        }

        void OnDestroy()
        {
            // Removes the tick sound object here if the countdown has not already removed it.
            if (_soundTick != null) GameObject.Destroy(_soundTick);
        }
    }
}
