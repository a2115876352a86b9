/*
 * Declares the main-link contract that game code calls to load scenes, toggle the veg and gold
 * panels, open notification and in-development windows, play sounds from four collections, and
 * look up an achievement value.
 */
using System;
using UnityEngine;
using eSavca.Observer;
using Tavern.Collections;
using Tavern.Common.Notifications;

namespace Tavern.Common.Links {

	public interface IMainLink {
		void LoadScene (string sceneName, bool directLoad = false);
		void ShowVegPanel (bool val = true);
		void ShowGoldPanel (bool val = true);
		void ShowInDevelopingWindow ();
		void ShowNotification (NotificationType noteType, Pack data, Action closeAction, bool singleWindow = false);
		GameObject PlaySpecialRoomSound (RoomSoundsCollection soundType);
		void StopPlaySpecialRoomSound ();
		GameObject PlaySpecialMgSound (MiniGamesSoundCollection soundType);
		/// <summary>
		/// The four overloads differ only in the collection enum, so the argument's type picks
		/// which one runs; all three flags default to false.
		/// </summary>
		void PlaySound (SystemSoundsCollection soundType, bool breakable = false, bool loop = false, bool uniq = false);
		void PlaySound (MapSoundsCollection soundType, bool breakable = false, bool loop = false, bool uniq = false);
		void PlaySound (RoomSoundsCollection soundType, bool breakable = false, bool loop = false, bool uniq = false);
		void PlaySound (MiniGamesSoundCollection soundType, bool breakable = false, bool loop = false, bool uniq = false);
		int GetWinValueOfAch (int achNr);
	}
}
