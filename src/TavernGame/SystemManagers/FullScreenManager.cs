/*
 * Keeps the stored full-screen flag in step with the real screen mode. When the FullScreenChanged
 * event arrives, it applies the new resolution and then broadcasts OnScreenResize.
 */
using Tavern.Common.EventSystem.Streams;
using Tavern.Core.Resources;
using UnityEngine;

using eSavca.Observer;


namespace TavernGame.SystemManagers
{
    class FullScreenManager : MonoBehaviour
    {
        private void Awake()
        {
            GlobalParameters.Instance.AddEventListener(OnEventHandler);
        }

        private void Update()
        {
            // Runs every frame. If the screen mode was changed elsewhere, the stored bool is
            // flipped to match Screen.fullScreen.
            if (GlobalParameters.Instance.FullScreenOn != Screen.fullScreen)
                GlobalParameters.Instance.FullScreenOn = !GlobalParameters.Instance.FullScreenOn;
        }

        private void OnEventHandler(object sender, ERespond e)
        {
            switch (e.Type)
            {
                case "FullScreenChanged":
                    // False switches to a fixed 900x600 window. True goes full screen at the last
                    // entry of Screen.resolutions.
                    if (!(bool) e.Data)
                        Screen.SetResolution(900, 600, false);
                    else
                    {
                        Resolution[] activeRes = Screen.resolutions;
                        int width = activeRes[activeRes.Length - 1].width;
                        int height = activeRes[activeRes.Length - 1].height;
                        Screen.SetResolution(width, height, true);
                    }
                    GameStream.DispatchEvent(GameStreamEvent.OnScreenResize);

                    break;
            }
        }
    }
}
