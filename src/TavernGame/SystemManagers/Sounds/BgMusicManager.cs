/*
 * Maps each scene to its background audio. It subscribes to ScenesManager events, and when a scene
 * named in the event data is unwrapped, it starts that scene's ambient loop and music through
 * Main.SoundManager. Initialize must be called once to subscribe; SoundManager does this in its
 * Start.
 */
using Tavern.Collections;
using Tavern.Core.Profiler;
using Tavern.Core.Resources;
using UnityEngine;

namespace TavernGame.SystemManagers.Sounds
{
    class BgMusicManager
    {
        public void Initialize()
        {
            Main.ScenesManager.AddEventListener(OnEventHandler);
        }

        /// <summary>
        /// Only ScenesManager:Unwrap is handled, and its Data is cast to string, so it must carry
        /// the scene name. Unknown names do nothing.
        /// </summary>
        private void OnEventHandler(object sender, eSavca.Observer.ERespond e)
        {
            switch (e.Type)
            {
                case "ScenesManager:Unwrap":
                    switch ((string)e.Data)
                    {
                        case "MainMenu":
                            // Passing false, true makes the ambient a looping sound on its own
                            // child source rather than on the shared player. The menu-type scenes
                            // all request MainMenu music, and PlayMusic returns early for the
                            // track already playing, so moving between them keeps the music
                            // running.
                            Main.SoundManager.PlaySound(SystemSoundsCollection.MenuSceneAmbient, false, true);
                            Main.SoundManager.PlayMusic(MusicCollection.MainMenu);
                            break;
                        case "Map":
                            Main.SoundManager.PlaySound(MapSoundsCollection.MapSceneAmbient, false, true);
                            Main.SoundManager.PlayMusic(MusicCollection.MainMenu);
                            break;
                        case "Ach":
                            Main.SoundManager.PlaySound(SystemSoundsCollection.AchSceneOpen);
                            Main.SoundManager.PlayMusic(MusicCollection.MainMenu);
                            break;
                        case "Titres":
                            Main.SoundManager.PlayMusic(MusicCollection.MainMenu);
                            break;
                        case "Shop":
                            Main.SoundManager.PlayMusic(MusicCollection.MainMenu);
                            break;
                        case "Room":
                            // Room music depends on the level type stored in GlobalParameters,
                            // cast to int. Values other than 0, 1 and 2 leave the music unchanged.
                            switch (
                                (int)GlobalParameters.Instance.Parameters[GlobalParameter.CurrentLoadingLevelType])
                            {
                                case 0:
                                    Main.SoundManager.PlayMusic(MusicCollection.Eatery);
                                    break;
                                case 1:
                                    Main.SoundManager.PlayMusic(MusicCollection.BarrelHouse);
                                    break;
                                case 2:
                                    // Type 2 normally plays Bar, but scene index 49 plays
                                    // RoomWithImages instead.
                                    Main.SoundManager.PlayMusic((int)GlobalParameters.Instance.Parameters[GlobalParameter.CurrentLocSceneIndex] == 49 ? MusicCollection.RoomWithImages : MusicCollection.Bar);
                                    break;
                            }
                            break;
                        // Mini-game scenes only add an ambient loop and leave whatever music is
                        // playing untouched.
                        case "Farm":
                            Main.SoundManager.PlaySound(MiniGamesSoundCollection.FarmAmbient, false, true);
                            break;
                        case "Klondike":
                            Main.SoundManager.PlaySound(MiniGamesSoundCollection.KlondikeAmbient, false, true);
                            break;
                        case "Carnival":
                            Main.SoundManager.PlaySound(MiniGamesSoundCollection.CarnivalAmbient, false, true);
                            break;
                        case "Paddock":
                            Main.SoundManager.PlaySound(MiniGamesSoundCollection.PaddockAmbient, false, true);
                            break;
                        case "Dragons":
                            Main.SoundManager.PlaySound(MiniGamesSoundCollection.DragonsAmbient, false, true);
                            break;
                        case "Kitchen":
                            Main.SoundManager.PlaySound(MiniGamesSoundCollection.KitchenAmbient, false, true);
                            break;
                    }
                    break;

            }
        }
    }

}
