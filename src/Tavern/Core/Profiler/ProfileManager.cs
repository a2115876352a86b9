/*
 * Loads, creates, switches, saves and deletes player profiles and the shared game config, each
 * stored as a file through BinarySerializer under a fixed subfolder of the user's home or
 * application-data folder. Initialize must run first: it builds the folder and config paths, loads
 * or recreates the config, then loads the current player's profile if any player is listed. Each
 * profile file is named after GameConfig.CurrentPlayerName, so switching players means changing
 * that name and loading again. The static instance is also the dispatcher that User's setters and
 * the ProfileLoaded notice go through.
 */
using System;
using System.Text;
using System.IO;
using Tavern.Collections;
using Tavern.Common.Links;
using System.Collections.Generic;

namespace Tavern.Core.Profiler
{
    public class ProfileManager : eSavca.Observer.EObject
    {
        /// <summary>
        /// Tracks the number of PlayersName entries. It is set from the config on a successful load
        /// and moved by one on each profile created or deleted.
        /// </summary>
        private int _usersCount;
        private StringBuilder _savePath;
        private StringBuilder _configPath;

        /// <summary>
        /// Created when the type is first used. User's setters dispatch their events only through
        /// this instance.
        /// </summary>
        private static readonly ProfileManager _instance = new ProfileManager();
        public static ProfileManager Instance
        {
            get
            {
                return _instance;
            }
        }

        public ProfileManager() { }

        public Data.Config GameConfig
        {
            get;
            private set;
        }

        public Data.User CurrentProfile
        {
            get;
            private set;
        }

        public int UsersCount
        {
            get 
            {
                return _usersCount;
            }
        }

        /// <summary>
        /// Rebuilt on every read from _savePath and the current player name, so it follows a switch
        /// at once. A player named Hero gives &lt;save folder&gt;/Hero.save.
        /// </summary>
        private StringBuilder ProfilePath
        {
            get
            {
                StringBuilder path = new StringBuilder();
                path.Append(_savePath);
                path.Append("/");
                path.Append(GameConfig.CurrentPlayerName);
                path.Append(".save");
                return path;
            }
        }

        public void Initialize()
        {
            // Mac and Unix use HOME and other platforms use the application-data folder, with the
            // same subfolder appended either way.
            string savePath = Environment.OSVersion.Platform == PlatformID.MacOSX || Environment.OSVersion.Platform == PlatformID.Unix
                    ? Environment.GetEnvironmentVariable("HOME")
                    : Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

            _savePath = new StringBuilder();
            _savePath.Append(savePath);
            _savePath.Append("/TorlaNix/PrincessOfTavern");

            _configPath = new StringBuilder();
            _configPath.Append(_savePath);
            _configPath.Append("/");
            _configPath.Append("game.conf");

            // The config must load first because ProfilePath reads GameConfig.CurrentPlayerName.
            // With no players listed, no profile is loaded and CurrentProfile stays null.
            LoadGameConfig();
            if (UsersCount > 0)
            {
                LoadCurrentProfile(false);
            }
        }

        /// <summary>
        /// The name is set before loading so ProfilePath points at the new file. A name with no
        /// file gets a fresh profile added to PlayersName. Passing true makes a corrupt save show a
        /// notification at once, and the config is saved last so the new current player and list
        /// persist.
        /// </summary>
        public void SwitchToProfile(string profileName)
        {
            GameConfig.CurrentPlayerName = profileName;
            LoadCurrentProfile(true);
            SaveConfig();
        }

        public void SaveProfile()
        {
            BinarySerializer.Serialize(CurrentProfile, ProfilePath.ToString());
        }

        public void SaveConfig()
        {
            BinarySerializer.Serialize(GameConfig, _configPath.ToString());
        }

        public void DeleteProfile(string profileName)
        {
            // Names not in PlayersName are ignored.
            if (GameConfig.PlayersName.Contains(profileName))
            {
                // The path is built for the current player and its file name is then swapped for
                // the target one's, so a name that also occurs in the save folder part is kept.
                StringBuilder deletePath = ProfilePath.Replace(GameConfig.CurrentPlayerName + ".save", profileName + ".save");
                File.Delete(deletePath.ToString());
                GameConfig.PlayersName.Remove(profileName);
                _usersCount--;
                // If the deleted player was current and others remain, the first listed player is
                // loaded, and SwitchToProfile saves the config. Otherwise the config is saved
                // here.
                if (UsersCount > 0 && GameConfig.CurrentPlayerName == profileName)
                {
                    SwitchToProfile(GameConfig.PlayersName[0]);
                }
                else
                {
                    SaveConfig();
                }
            }
        }

        private void LoadGameConfig()
        {
            DeserializeResult config = BinarySerializer.Deserialize(_configPath.ToString());
            switch (config.Type)
            {
                case DeserializeResultType.Success:
                    GameConfig = (Data.Config)config.Data;
                    _usersCount = GameConfig.PlayersName.Count;
                    break;
                // An empty config file is deleted and replaced with a new default config. In this
                // case and the two below, _usersCount keeps its earlier value, which is 0 on a
                // first Initialize.
                case DeserializeResultType.FileEmpty:
                    File.Delete(_configPath.ToString());
                    CreateConfig(_configPath.ToString());
                    break;
                // A corrupt config causes the whole save folder, every profile included, to be
                // deleted. It also sets curruptedShowMessageFlag before a new config is written.
                case DeserializeResultType.Error:
                    UnityEngine.Debug.Log("Game.conf is Corrupted! New one is created");
                    Core.Resources.GlobalParameters.Instance.curruptedShowMessageFlag = true;
                    RemoveSaveFolder();
                    CreateConfig(_configPath.ToString());
                    break;
                case DeserializeResultType.FileNotFound:
                    CreateConfig(_configPath.ToString());
                    break;
            }

        }

        /// <summary>
        /// flag decides how a corrupt save is reported. true shows a notification with localized
        /// string 366, and false sets curruptedShowMessageFlag instead.
        /// </summary>
        private void LoadCurrentProfile(bool flag)
        {
            DeserializeResult profile = BinarySerializer.Deserialize(ProfilePath.ToString());
            switch (profile.Type)
            {
                case DeserializeResultType.Success:
                    CurrentProfile = (Data.User)profile.Data;
                    break;
                case DeserializeResultType.FileEmpty:
                    File.Delete(ProfilePath.ToString());
                    CreateProfile(ProfilePath.ToString());
                    break;
                case DeserializeResultType.Error:
                    UnityEngine.Debug.Log("Save file is Corrupted! New one is created");
                    if (flag)
                    {
                        TavernGame.Main.Notifications.Show(Tavern.Common.Notifications.NotificationType.YesMessage, new eSavca.Observer.Pack
                        {
                            Parameters = new object[]
                            {
                                Localizator.LocalizatorManager.Instance.GetString(366)
                            }
                        }, () => { });
                    }
                    else
                    {
                        Tavern.Core.Resources.GlobalParameters.Instance.curruptedShowMessageFlag = true;
                    }
                    File.Delete(ProfilePath.ToString());
                    CreateProfile(ProfilePath.ToString());
                    break;
                case DeserializeResultType.FileNotFound:
                    CreateProfile(ProfilePath.ToString());
                    break;
            }

            // On every path, a positive GoldReserv is added to Gold, which plays the gain sound
            // and fires GoldChange, then cleared and saved, so it is applied once. For example, 50
            // gold with a reserve of 20 becomes 70 with a reserve of 0.
            if (CurrentProfile.GoldReserv > 0)
            {
                CurrentProfile.Gold += (CurrentProfile.GoldReserv);
                CurrentProfile.GoldReserv = 0;
                SaveProfile();
            }

            DispatchEvent(new eSavca.Observer.ERespond("ProfileLoaded", null));

        }

        /// <summary>
        /// Adds the current name to PlayersName only when absent, so it is counted once. It then
        /// writes the new default profile, but does not save the config.
        /// </summary>
        private void CreateProfile(string filePath)
        {
            CurrentProfile = new Data.User();
            if (!GameConfig.PlayersName.Contains(GameConfig.CurrentPlayerName))
            {
                GameConfig.PlayersName.Add(GameConfig.CurrentPlayerName);
                _usersCount++;
            }

            BinarySerializer.Serialize(CurrentProfile, filePath);
        }

        private void CreateConfig(string filePath)
        {
            // Needed because the corrupt-config path deletes the whole save folder before calling
            // this method.
            if (!Directory.Exists(_savePath.ToString()))
            {
                Directory.CreateDirectory(_savePath.ToString());
            }
            GameConfig = new Data.Config()
            {
                DefaultUserName = "Tavern Hero"
            };

            BinarySerializer.Serialize(GameConfig, filePath);
        }

        #region Implementation of EObject

        /// <summary>
        /// Events received by the manager itself are ignored.
        /// </summary>
        public override void OnEventHandler(object sender, eSavca.Observer.ERespond e)
        {
        }

        #endregion

        private void RemoveSaveFolder()
        {
            if (Directory.Exists(_savePath.ToString()))
            {
               // The delete is recursive and removes the config and every profile file under the
               // folder.
               Directory.Delete(_savePath.ToString(), true);
            }
        }
    }
}
