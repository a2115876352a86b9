/*
 * Declares tutorial controls: step forward, read an index and toggle the window flag.
 */
using UnityEngine;
using eSavca.Observer.Unity;

namespace Tavern.Common.Links {

	public interface ITutorialLink {
		int GetRealIndex { get; }

		void ShowNext ();
		void ShowNext (GameObject placeToAddComponent, EMonoObject toListen);

		bool TutorialWindowOn { get; set; }
	}
}
