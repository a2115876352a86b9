/*
 * One row in the bonus music list, showing a padded title and a time text. On click it swaps its
 * play and stop buttons and announces the change as a Btn:Play or Btn:Stop event carrying its
 * MusicCollection value for the player to act on. Its download button opens a confirmation dialog
 * whose action copies the song's file to the desktop.
 */
using System;
using Tavern.Collections;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using Tavern.Core.Localizator;
using TavernGame.Notifications.NotificationTypes;
using UnityEngine;
using eSavca.Observer.Unity;
using eSavca.Observer;

namespace TavernGame.src.Notifications.NotificationTypes.Bonus
{
    class Song : EMonoObject
    {
        [SerializeField] private TextMesh _titleMesh;
        public TextMesh _time;
        public AudioClip _audioClip;
        [SerializeField] private MusicCollection _audio;
        [SerializeField] private ThreeStates_Button _btnPlay;
        [SerializeField] private ThreeStates_Button _btnStop;
        [SerializeField] private ThreeStates_Button _btnDownload;
        [SerializeField] private GameObject _confirmPrefab;
        public string _title;
        private string _path = string.Empty;
        private GameObject _saveSong;

        private void Awake()
        {
            // The path points to GameResources/Sounds, one level above the folder that contains
            // the data folder.
            _path = Application.dataPath.Substring(0, Application.dataPath.LastIndexOf("/")) + "/../GameResources/Sounds/";
        }

        private void Start()
        {
            // Padding to 27 characters with underscores draws a leader line after short titles;
            // longer titles are left as they are.
            _titleMesh.text = (_title).PadRight(27, '_');
            var length = Music.FloatToTime(_audioClip.length, "#00:00");
            _time.text = length + "/" + length;

            _btnPlay.AddEventListener(OnButtonEvent);
            _btnStop.AddEventListener(OnButtonEvent);
            _btnDownload.AddEventListener(OnButtonEvent);

            // Only the play button is visible at first, and PlayStop keeps exactly one of the two
            // shown.
            _btnStop.gameObject.SetActive(false);
        }

        protected override void OnEventHandler(object sender, ERespond e)
        {
        }

        private void OnButtonEvent(object sender, ERespond e)
        {
            switch (e.Type)
            {
                case ERespond.Clicked:
                    if (sender == _btnPlay)
                    {
                        PlayStop(true);
                    }
                    if (sender == _btnStop)
                    {
                        PlayStop(false);
                    }
                    if (sender == _btnDownload)
                    {
                        SaveAs();
                    }
                    break;
            }
        }

        private void SaveAs()
        {
            _saveSong = Instantiate(_confirmPrefab);

            var changeLevelConfirmDialog = _saveSong.GetComponent<SaveSong>();
            // The prompt is two localized strings around the quoted file name, wrapped at 33
            // characters for the dialog.
            var filepath = LocalizatorManager.Instance.GetString(340) + " \"" + _title + ".mp3\" " + LocalizatorManager.Instance.GetString(341);
            changeLevelConfirmDialog.Initialize(
                new eSavca.Observer.Pack
                {
                    Parameters = new object[] { Tavern.Common.Unity.Utils.StringUtil.WordWrap(filepath, 33) }
                },
                () =>
                {
                    // This is the action handed to the dialog. The source file name in the Music
                    // folder comes from SoundsCollection.MusicDic for this row's entry, and an
                    // existing desktop file with the same title is overwritten.
                    var destination = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "/" + _title + ".mp3";
                    System.IO.File.Copy(_path + @"Music/" + SoundsCollection.MusicDic[_audio], destination, true);
                });
        }

        public void PlayStop(bool play)
        {
            _btnPlay.gameObject.SetActive(!play);
            _btnStop.gameObject.SetActive(play);
            if (play)
                DispatchEvent(new ERespond("Btn:Play", _audio));
            else
                DispatchEvent(new ERespond("Btn:Stop", _audio));
        }
    }
}
