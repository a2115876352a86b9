/*
 * Tracks how a castle level ends using two event sources. Level events from GlobalParameters count
 * customers who leave happy or unpleased. Game-stream events add impression points, which are
 * shown on a ProgressBar. When every generated customer has left, a notification is shown, and its
 * callback loads the "Map" scene. When impression reaches
 * GlobalParameters.Instance.PrinceMaxImpress, or a cheat event arrives, WinLevel loads either a
 * closing video or the "Titres" scene. The three listeners added in Start are removed in
 * OnDestroy.
 */
using System;
using eSavca.Observer;
using TavernGame.Notifications;
using Tavern.Collections;
using Tavern.Common.EventSystem;
using Tavern.Common.EventSystem.Streams;
using Tavern.Common.Notifications;
using Tavern.Common.Unity.Threading;
using Tavern.Common.Unity.Utils;
using Tavern.Core.Localizator;
using Tavern.Core.Profiler;
using Tavern.Core.Resources;
using UnityEngine;
using Utils = Tavern.Common.Unity.Utils.Utils;

namespace TavernGame.Scenes.Room.AdditionalElements.Castle
{
	internal class PrinceImpressionManager : MonoBehaviour
	{
		private int _customersLeavedHappy = 0;
		private int _customersLeavedUnpleased = 0;
		/// <summary>
		/// Stays 0 until "Level:CustomersGenerationDone" arrives. With 5 customers, the fifth leave
		/// of either kind ends the level, whether the split is 3 happy and 2 unpleased or any
		/// other.
		/// </summary>
		private int _totalCustomers = 0;
		private int _totalCollectedImpresion = 0;

		[SerializeField]
		private ProgressBar _progressBar;

		void Start()
		{
			GameStream.AddEventListener(GameStreamEvent.PrinceImpressionIncreaseBy, OnStreamEvent);
			GameStream.AddEventListener(GameStreamEvent.Cheats_WinLevel, OnStreamEvent);
			GlobalParameters.Instance.AddEventListener(OnEventHandler);
		}

		private void OnEventHandler(object sender, ERespond e)
		{
			switch (e.Type)
			{
				case "Level:CustomersGenerationDone":
					_totalCustomers = (int)e.Data;
				break;

				case "Level:CustomerLeaveHappy":
					_customersLeavedHappy ++;

					// An exact equality test, so the level ends once, on the leave that brings the
					// combined count up to the total.
					if (_totalCustomers == (_customersLeavedHappy + _customersLeavedUnpleased))
					{
						LevelEnds();
					}
				break;

				case "Level:CustomerLeaveUnpleased":
					_customersLeavedUnpleased ++;

					if (_totalCustomers == (_customersLeavedHappy + _customersLeavedUnpleased))
					{
						LevelEnds();
					}
				break;
			}
		}

		void OnStreamEvent(BaseEvent e)
		{
			var data = ((StreamEvent)e).Data;

			switch ((GameStreamEvent)e.Type)
			{
				case GameStreamEvent.PrinceImpressionIncreaseBy:
					// Points accumulate and are never reset here. With a maximum of 100 and
					// increments of 40, 40 and 30, the bar is updated each time and the third
					// event (110 ≥ 100) wins the level.
					_totalCollectedImpresion += (int)data;
					_progressBar.UpdateProgress(_totalCollectedImpresion, GlobalParameters.Instance.PrinceMaxImpress);

					if (_totalCollectedImpresion >= GlobalParameters.Instance.PrinceMaxImpress)
					{
						WinLevel();
					}
				break;

				case GameStreamEvent.Cheats_WinLevel:
					WinLevel();
				break;
			}
		}

		private void LevelEnds()
		{
			Main.Notifications.Show(NotificationType.UnknownProblem, new Pack()
			{
				Parameters = new object[]
				{
					LocalizatorManager.Instance.GetString(77),
				}
			}, () => {
				Main.ScenesManager.LoadScene("Map", false);
			}, false);
		}

		private void WinLevel()
		{
			// The flag is cleared before the video scene is set up, so any later win on this
			// profile goes straight to "Titres".
			if ( ProfileManager.Instance.CurrentProfile.PlayVideoEndPart )
			{
				ProfileManager.Instance.CurrentProfile.PlayVideoEndPart = false;

				// The video parameters are stored in GlobalParameters before "VideoPlayer" is
				// loaded. The Action loads "Titres" and starts a coroutine on UnityThread's
				// MainMono rather than on this component; that coroutine sets Ach3_Done and saves
				// the profile.
				GlobalParameters.Instance.VideoSceneParams = new object[]
				{
					"Video/EndMovie",
					MusicCollection.MovieTheEnd,
					new Action(() => {
						Main.ScenesManager.LoadScene("Titres", false);
						UnityThread.GetInstance.MainMono.StartCoroutine(Utils.SecondsMethod(2, () => {
							ProfileManager.Instance.CurrentProfile.Ach3_Done = true;
							ProfileManager.Instance.SaveProfile();
						}));
					}),
					false,
					VideoType.End
				};

				Main.ScenesManager.LoadScene("VideoPlayer", false);
			}
			else
			{
				Main.ScenesManager.LoadScene("Titres", false);
			}
		}

		void OnDestroy()
		{
			GameStream.RemoveEventListener(GameStreamEvent.PrinceImpressionIncreaseBy, OnStreamEvent);
			GameStream.RemoveEventListener(GameStreamEvent.Cheats_WinLevel, OnStreamEvent);
			GlobalParameters.Instance.RemoveEventListener(OnEventHandler);
		}
	}
}
