/*
 * Shows elapsed time, summed from frame deltas, as an mm:ss label at the top centre of the screen.
 * Values are floored and zero-padded, so 125.7 seconds reads 02:05.
 */
using UnityEngine;

namespace TavernGame
{
    class SimpleTimer : MonoBehaviour 
	{
		private float _time;
		private void Update()
		{
			_time += Time.deltaTime;
		}
		
		private void OnGUI()
		{
			var mins = Mathf.Floor(_time / 60.0f);
			var seconds = Mathf.Floor(_time - mins * 60.0f);
			
			var sMins = mins.ToString();
			var sSeconds = seconds.ToString();
			
			if (mins < 10.0f) sMins = "0" + mins.ToString();
			if (seconds < 10.0f) sSeconds = "0" + seconds.ToString();
			
			string text = sMins + ":" + sSeconds;
			
			GUI.Label(new Rect(Screen.width * 0.5f - 50.0f, 10.0f, 100.0f, 100.0f), text);
		}
	}
}
