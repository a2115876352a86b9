/*
 * Handles application quit and focus changes. Quitting is intercepted to show an exit
 * confirmation. Losing focus pauses raycasts and audio and, in gameplay scenes, opens a save
 * window.
 */
using System.Diagnostics;
using Tavern.Common;
using Tavern.Common.EventSystem.Streams;
using Tavern.Core.Profiler;
using Tavern.Core.Resources;
using Tavern.Common.Notifications;
using UnityEngine;
using UnityEngine.SceneManagement;


namespace TavernGame.SystemManagers
{
    class ExitManager : MonoBehaviour
    {
        private void OnApplicationQuit()
        {
            if (Main.Notifications.CurrentWindowType() != null)
                return;
            if (Application.loadedLevelName == "VideoPlayer")
                return;
            // Quit is cancelled only when no notification is open and the video scene is not
            // loaded. The process then ends through the confirm callback instead.
            Application.CancelQuit();

            Main.Notifications.Show(NotificationType.ExitWindow, null, () => { Process.GetCurrentProcess().Kill(); });
        }

        private void OnApplicationFocus(bool focusStatus)
        {
            if (focusStatus)
                GameStream.DispatchEvent(GameStreamEvent.ResumeRayCase);
            else
                GameStream.DispatchEvent(GameStreamEvent.PauseRayCast);

            // Pausing or resuming here covers both the music and every effect source.
            Main.SoundManager.PlayMusic(focusStatus);

            if (!focusStatus)
            {
                // A save window opens on focus loss only outside the listed menu and video scenes,
                // and only if no other notification is showing. The false parameter is passed
                // through to that window.
                if (SceneManager.GetActiveScene().name != "Init")
                    if (SceneManager.GetActiveScene().name != "MainMenu")
                        if (SceneManager.GetActiveScene().name != "VideoPlayer")
                            if (SceneManager.GetActiveScene().name != "Ach")                          
                                if (SceneManager.GetActiveScene().name != "Titres")
                                if (Main.Notifications.CurrentWindowType() == null)
                                    Main.Notifications.Show(NotificationType.SaveWindow, new eSavca.Observer.Pack() { Parameters = new object[] { false } }, () => { });
            }
        }

    }
}
