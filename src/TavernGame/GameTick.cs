/*
 * Counts down the current profile's sleep timers for the additional buildings with ids 1 to 5,
 * once per accumulated second. A zero timer is skipped, a negative one is set to 0, and nothing
 * happens while no profile is loaded.
 */
using UnityEngine;
using Tavern.Core.Profiler;

namespace TavernGame
{
	class GameTick : MonoBehaviour {

		private float _secondLength;
		// Update is called once per frame
		void Update () {
			_secondLength+=Time.deltaTime;
			if(_secondLength >= 1.0f)
			{
				// The accumulator is reset to 0 rather than reduced by 1, so any time past the
				// full second is dropped.
				_secondLength = 0;
				for(int i = 1; i <= 5; i++)
				{
					TickAdditionBuildingSleep(i);
				}
			}
		}

		private void TickAdditionBuildingSleep(int id)
		{
			if(ProfileManager.Instance.CurrentProfile == null)
				return;
			int sleepVal = ProfileManager.Instance.CurrentProfile.AdditionalBuildingsSleepTime[id];
			if(sleepVal == 0)
				return;

			if(sleepVal < 0)
				ProfileManager.Instance.CurrentProfile.AdditionalBuildingsSleepTime[id] = 0;
			else 
				ProfileManager.Instance.CurrentProfile.AdditionalBuildingsSleepTime[id]--;
		}
	}
}
