/*
 * Sets up one level marker on the game map according to availableStatus, removing the child
 * objects that state does not use. Status 0 strips the button and every star and can scale the
 * marker in after a delay. Status 1 keeps only _star0 and starts UnlockAnimation, which after one
 * second plays a sound, spawns the unlock effect, initializes the button and crossfades the cover
 * out while _star0 fades in. Status 2 removes the cover, initializes the button and keeps the one
 * star object that matches the stars collected for that level.
 */
using System;
using System.Collections;
using System.Linq;
using static TavernGame.Main;
using Tavern.Collections;
using Tavern.Core.Localizator;
using Tavern.Core.Profiler;
using TavernGame.Scenes.GameMap.LevelToolTip;
using UnityEngine;

namespace TavernGame.Scenes.GameMap
{
	using Tavern.Core.Resources.XmlProtocols;

	internal class LevelItem : MonoBehaviour
	{
		/// <summary>
		/// Values expected in availableStatus; Initialize reacts only to these three.
		/// </summary>
		private const int OvnoOvno = 0;

		private const int OvnoUnlok = 1;

		private const int Unlocked = 2;

		[SerializeField]
		private GameObject _cover;

		[SerializeField]
		private ButtonLevel3D _buttonLevel;

		[SerializeField]
		private GameObject _fxUnlock;

		[SerializeField]
		private GameObject _star0;

		[SerializeField]
		private GameObject _star1;

		[SerializeField]
		private GameObject _star2;

		[SerializeField]
		private GameObject _star3;

		/// <summary>
		/// After status 0 the button component is destroyed, so this returns a destroyed object
		/// that Unity compares equal to null.
		/// </summary>
		public ButtonLevel3D Btn3d
		{
			get
			{
				return _buttonLevel;
			}
		}

		internal void Initialize(LevelProps data, int availableStatus, int levelCount, float timeScaleWait, bool buildingUnlockProcess, int buildingType)
		{
			// Any status other than 0, 1 or 2 leaves every child in place and initializes nothing.
			switch (availableStatus)
			{
				// овно + овно
				case OvnoOvno:
					// scripts
					Destroy(_buttonLevel);
					Destroy(_star0);
					Destroy(_star1);
					Destroy(_star2);
					Destroy(_star3);
					if (buildingUnlockProcess)
					{
						// The scale-in runs only while a building unlock is in progress; otherwise
						// the marker appears at once at its normal scale.
						StartCoroutine(ScaleAnimated(timeScaleWait));
					}

					break;

				// унлок + овно
				case OvnoUnlok:
					// scripts
					Destroy(_star1);
					Destroy(_star2);
					Destroy(_star3);

					// _star0 is kept because UnlockAnimation fades it in as the cover fades out.
					StartCoroutine(UnlockAnimation(data, levelCount, buildingType));
					break;

				// can be played
				case Unlocked:
					Destroy(_cover.gameObject);

					// scripts
					_buttonLevel.Initialize(data.XmlLink, data.Tomato, data.Corn, data.Carrots, data.Cheese, data.Egg, data.Meat, levelCount, buildingType, data.StarsRewards);

					// Counts the true flags in this level's collected-stars entry, for example
					// {true, false, true} gives 2.
					var total = ProfileManager.Instance.CurrentProfile.LevelStarsCollected[levelCount].Sum(item => item ? 1 : 0);

					// Exactly one star object survives, _starN for N = total; a total of 0 or
					// above 3 falls to the default and keeps _star0.
					switch (total)
					{
						case 1:
							Destroy(_star0);
							Destroy(_star2);
							Destroy(_star3);
							break;

						case 2:
							Destroy(_star0);
							Destroy(_star1);
							Destroy(_star3);
							break;
						case 3:
							Destroy(_star0);
							Destroy(_star1);
							Destroy(_star2);
							break;
						default:
							Destroy(_star1);
							Destroy(_star2);
							Destroy(_star3);
							break;
					}

					break;
			}
		}

		private IEnumerator ScaleAnimated(float deltaTimeWait)
		{
			// Starting from zero scale keeps the marker hidden for the whole wait.
			transform.localScale = Vector3.zero;
			yield return new WaitForSeconds(deltaTimeWait);
			// Grows to full size over 0.25 s with an overshooting ease.
			iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", .25f, "easetype", iTween.EaseType.easeOutBack));
		}

		private IEnumerator UnlockAnimation(LevelProps data, int levelCount, int buildingType)
		{
			yield return new WaitForSeconds(1f);

			SoundManager.PlaySound(MapSoundsCollection.LevelOpen);

			// The effect is parented to the marker and centred on it.
			var fx = Instantiate(_fxUnlock);
			fx.transform.parent = transform;
			fx.transform.localPosition = Vector3.zero;

			// Same arguments as the Unlocked case, so the button ends up configured as if the
			// level had been playable from the start.
			_buttonLevel.Initialize(data.XmlLink, data.Tomato, data.Corn, data.Carrots, data.Cheese, data.Egg, data.Meat, levelCount, buildingType, data.StarsRewards);

			var sprite = _cover.GetComponent<SpriteRenderer>();
			var sprite2 = _star0.GetComponent<SpriteRenderer>();

			// Color is a struct, so these copies are edited and then assigned back on each update.
			var clr = sprite.color;
			var clr2 = sprite2.color;
			// Tweens a value from 1 to 0 over 0.5 s; the cover takes that value as alpha and
			// _star0 takes 1 minus it, so at 0.25 the cover is 0.25 opaque and the star 0.75.
			iTween.ValueTo(
				_cover, iTween.Hash("from", 1, "to", 0, "time", .5f, "onupdate", new Action<object>(delegate(object xxx)
					{
						clr.a = (float)xxx;
						sprite.color = clr;

						clr2.a = 1 - (float)xxx;
						sprite2.color = clr2;
					})
				, "oncomplete", new Action<object>(delegate
					{
						// Once the fade ends the cover is removed, which leaves the same children
						// as the Unlocked case.
						Destroy(_cover);
					})));
		}
	}
}
