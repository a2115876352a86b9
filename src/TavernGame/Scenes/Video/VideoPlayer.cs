/*
 * Plays a movie chosen through the shared VideoSceneParams array and draws it with the
 * immediate-mode GUI over the screen area of a background sprite. It also starts the scene's music
 * and subtitles. Start reads from the array: the resource path (0), the music (1), the callback
 * run when the video closes (2), an optional pause-music flag (3) and the subtitle set (4). Update
 * counts down the clip length and fades the music near the end, while OnGUI draws each frame and
 * ends the scene when the movie stops. A skip from the button or Escape stops the movie and ends
 * the scene 0.1 seconds later.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using Tavern.Collections;
using Tavern.Common.Links;

using eSavca.Observer;

namespace TavernGame.Scenes.Video
{
	public class VideoPlayer : MonoBehaviour 
	{
		public GUISkin Skin;
		public Camera VideoCamera;
		
		public SpriteRenderer VideoBg;
		
		public VideoTitres VideoTitres;
		public ThreeStates_Button SkipBtn;
		
		private MovieTexture _movie;
		private Vector2 _movieRes = Vector2.zero;
		private Vector2 _screenRes = Vector2.zero;
		private Vector2 _playerRes = Vector2.zero;
		private Vector2 _playerXY = Vector2.zero;
		private float _darkAlpha = 1.0f;
		private bool _skipCalled = false;
		private bool _trigger = true;
		private float _duration;
		private bool _flag_pauseMusicOnEnd = true;
		
		/// <summary>
		/// On Complete
		/// </summary>
		private Action _onCloseAction;
		
		private void Start()
		{
			_movie = (MovieTexture)Resources.Load((string)Tavern.Core.Resources.GlobalParameters.Instance.VideoSceneParams[0]);
			_onCloseAction = (Action)Tavern.Core.Resources.GlobalParameters.Instance.VideoSceneParams[2];
			// Index 3 is optional: if reading or casting it throws, the music is still paused when
			// the scene ends.
			try {
				_flag_pauseMusicOnEnd = (bool)Tavern.Core.Resources.GlobalParameters.Instance.VideoSceneParams[3];
			}catch(Exception) {_flag_pauseMusicOnEnd = true;}
			
			Main.SoundManager.PlayMusic((MusicCollection)(Tavern.Core.Resources.GlobalParameters.Instance.VideoSceneParams[1]));
			
			
			
			SkipBtn.SetTitle = Tavern.Core.Localizator.LocalizatorManager.Instance.GetString(40);
			SkipBtn.AddEventListener(OnEventHandler);
			
			// Separate countdown of the clip length, which Update uses regardless of the movie's
			// own play state.
			_duration = _movie.duration;
			_movie.Play();
			
			
			
			_movieRes.x = _movie.width;
			_movieRes.y = _movie.height;
			
			VideoTitres.Initialize((Tavern.Collections.VideoType)(Tavern.Core.Resources.GlobalParameters.Instance.VideoSceneParams[4]));
		}
		
		private bool _block = false;
		private void Update()
		{
			if (_block)
				return;
			
			
				// Ends the scene once under half a second remains, even if the movie still reports
				// playing.
				if (_duration < 0.5f)
					NextScene();
				
				// _trigger lets the 2.5 second fade start only once, at the 3 second mark.
				if (_duration < 3.0f &&_trigger)
				{
					Main.SoundManager.FadeMusic(2.5f);
					_trigger = false;
				}
					
				_duration -= Time.deltaTime;
				
				if (Input.GetKeyDown(KeyCode.Escape))
					SkipBtn.OnMouseButtonClick();
		}
		
		private void OnGUI()
		{
			if (_block) return;
		
			// A stopped movie counts as a natural end unless a skip is already running, since
			// OnSkip calls NextScene itself after its delay.
			if(!_movie.isPlaying && !_skipCalled)
				NextScene();
			
			var scrW = Screen.width;
			var scrH = Screen.height;
				
			// The rect is recomputed only when the screen size changes. Its position is the
			// background's screen point with y flipped, because GUI coordinates grow downward. Its
			// size spans to the point 13.66 by 7.68 world units away.
			if(_screenRes.x != scrW || _screenRes.y != scrH)
			{
				_screenRes.x = scrW;
				_screenRes.y = scrH;
				
				var _playerPos = VideoCamera.WorldToScreenPoint(VideoBg.transform.position);
				_playerXY.x = _playerPos.x;
				_playerXY.y = scrH - _playerPos.y;
				
				var _playerSize = VideoCamera.WorldToScreenPoint(VideoBg.transform.position + new Vector3(13.66f, 7.68f, 0));
				_playerRes.x = _playerSize.x - _playerXY.x;
				_playerRes.y = _playerSize.y - _playerPos.y;
			}
				
			GUI.skin = Skin;
			
			// After a skip the skin is still set, but the stopped movie is no longer drawn.
			if(_skipCalled)
				return;
			
			var oldC = GUI.color;
			// _darkAlpha is never changed from 1 in this class, so the movie is drawn opaque in
			// the current GUI tint.
			GUI.color = new Color(oldC.r, oldC.g, oldC.b, _darkAlpha);
			GUI.DrawTexture(new Rect(_playerXY.x, _playerXY.y, _playerRes.x, _playerRes.y), _movie);
		}
		
		/// <summary>
		/// Stops the movie and sets _skipCalled first, so OnGUI neither draws it nor treats the
		/// stop as a natural end.
		/// </summary>
		private IEnumerator OnSkip()
		{
			_movie.Stop();
			_skipCalled = true;
			
			yield return new WaitForSeconds(0.1f);
			
			NextScene();
		}
		
		/// <summary>
		/// The listener is removed before the _block check, so a repeat call still detaches the
		/// button. _block is set before the callback, so the callback runs at most once.
		/// </summary>
		private void NextScene()
		{
			SkipBtn.RemoveEventListener(OnEventHandler);
			if (_block) return;
			if (_flag_pauseMusicOnEnd) Main.SoundManager.PauseMusic();
			Resources.UnloadAsset(_movie);
			_block = true;
			_onCloseAction();
		}
		
		private void OnEventHandler(object sender, ERespond e)
		{
			switch (e.Type)
			{
				// Only click events start a skip; the button's other event types are ignored.
				case "OnMouseButtonClick":
					StartCoroutine(OnSkip());
					break;
			}
		}
		
		/// <summary>
		/// Fits the movie's aspect ratio inside the given screen size and centres the result. For
		/// example, a 1280x720 movie on 1024x768 gives k = 1.778, width 1024, height 576 and a y
		/// offset of (768 - 576) / 2 = 96. For portrait movies k is height over width, and the fit
		/// starts from the screen height.
		/// </summary>
		private void ReCalculate(float scrW, float scrH)
		{
			_screenRes.x = scrW;
			_screenRes.y = scrH;
			_playerXY = Vector2.zero;
				
			float k;
				
			if(_movieRes.x > _movieRes.y)
				k = _movieRes.x / _movieRes.y;
			else
				k = _movieRes.y / _movieRes.x;

			if(_movieRes.x > _movieRes.y)
			{
				_playerRes.x = _screenRes.x;
				_playerRes.y = _screenRes.x / k;
				
				if(_playerRes.y > _screenRes.y)
				{
					_playerRes.y = _screenRes.y;
					_playerRes.x = k * _screenRes.y;
				}
			}
			else
			{
				_playerRes.x = _screenRes.y / k;
				_playerRes.y = _screenRes.y;
				
				if(_playerRes.x > _screenRes.x)
				{
					_playerRes.x = _screenRes.x;
					_playerRes.y = k * _screenRes.x;
				}
			}
				
			if(_playerRes.x < _screenRes.x)
				_playerXY.x += (_screenRes.x - _playerRes.x) * 0.5f;
			
			if(_playerRes.y < _screenRes.y)
				_playerXY.y += (_screenRes.y - _playerRes.y) * 0.5f;
		}
	}
}
