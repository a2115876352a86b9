/*
 * Shows timed subtitles for a video. Initialize chooses a fixed schedule of localization ids, each
 * with start and end seconds, according to the video type. Update then walks the schedule using
 * its own elapsed-time counter. Each entry is written word-wrapped once its start time is reached
 * and cleared at its end time, after which the next entry is awaited. When the last entry is
 * cleared the component stops. The timer starts on the first frame after Initialize sets _launch,
 * not from the movie's clock, so the schedule assumes the video starts at about that moment.
 */
using UnityEngine;

using Tavern.Common.Unity.Utils;
using Tavern.Core.Localizator;
using Tavern.Collections;

namespace TavernGame.Scenes.Video
{
    public class VideoTitres : MonoBehaviour
    {
        /// <summary>
        /// One subtitle: the localized text id, plus the seconds after launch during which it is
        /// shown.
        /// </summary>
        private struct VideoTitresData
        {
            public int LocalizatorID;
            public float StartTime;
            public float EndTime;
            public VideoTitresData(int locId, float startTime, float endTime)
            {
                LocalizatorID = locId;
                StartTime = startTime;
                EndTime = endTime;
            }
        }

        [SerializeField]
        private TextMesh _titresMesh;
        /// <summary>
        /// Initialize sets this for every listed video type. A type with no case leaves it false,
        /// so Update does nothing and no subtitles appear.
        /// </summary>
        private bool _launch = false;
        /// <summary>
        /// Seconds since launch, summed from frame deltas.
        /// </summary>
        private float _timer = 0.0f;
        private VideoTitresData[] _titresCollection;
        /// <summary>
        /// Index of the entry being awaited or shown. Reaching the array length turns _launch off,
        /// so Update never indexes past the end.
        /// </summary>
        private int _currentTitreNr = 0;
        /// <summary>
        /// True while the current entry's text is on screen; the end time is checked only then.
        /// </summary>
        private bool _titreWritten = false;
        /// <summary>
        /// Must run before Update does anything. Calling it again replaces the schedule but keeps
        /// _timer and _currentTitreNr.
        /// </summary>
        public void Initialize(VideoType vType)
        {
            _titresMesh.GetComponent<Renderer>().sortingLayerName = "MapElements";
            _titresMesh.GetComponent<Renderer>().sortingOrder = 2;
            // Each schedule lists entries in ascending, non-overlapping time order. Update relies
            // on this because it only ever moves forward one entry at a time.
            switch (vType)
            { 
                case VideoType.Intro:
                    _launch = true;
                    _titresCollection = new VideoTitresData[] 
                    { 
                        new VideoTitresData(205, 0.0f, 8.0f),
                        new VideoTitresData(206, 9.0f, 21.0f),
                        new VideoTitresData(207, 22.0f, 33.0f),
                        new VideoTitresData(208, 35.0f, 42.0f), 
                        new VideoTitresData(209, 43.0f, 51.0f), 
                        new VideoTitresData(210, 53.5f, 62.0f),
                        new VideoTitresData(211, 63.0f, 75.0f),
                        new VideoTitresData(212, 76.0f, 82.0f),
                        new VideoTitresData(213, 83.0f, 87.0f),
                        new VideoTitresData(214, 88.0f, 98.0f),
                    };
                    break;
                case VideoType.Boss1Enter:
                    _launch = true;
                    _titresCollection = new VideoTitresData[] 
                    { 
                        new VideoTitresData(218, 5.6f, 9.7f),   
                        new VideoTitresData(219, 10.8f, 15.8f),
                        new VideoTitresData(220, 16.6f, 22.0f),
                        new VideoTitresData(221, 22.5f, 33.0f),                   
                    };
                    break;
                case VideoType.Boss1Done:
                    _launch = true;
                    _titresCollection = new VideoTitresData[] 
                    { 
                        new VideoTitresData(222, 0.1f, 5.0f),
                        new VideoTitresData(223, 8.5f, 13.5f),
                        new VideoTitresData(224, 14.0f, 22.0f),
                    };
                    break;
                case VideoType.Boss2Enter:
                    _launch = true;
                    _titresCollection = new VideoTitresData[]
                    {
                        new VideoTitresData(225, 0.1f, 4.0f),
                        new VideoTitresData(226, 4.2f, 10.5f),
                        new VideoTitresData(227, 11.0f, 16.0f),
                        new VideoTitresData(228, 16.4f, 20.0f),
                        new VideoTitresData(229, 20.3f, 29.0f),
                    };
                    break;
                case VideoType.Boss2Done:
                    _launch = true;
                    _titresCollection = new VideoTitresData[]
                    {
                        new VideoTitresData(230, 0.1f, 7.0f),
                        new VideoTitresData(231, 7.1f, 9.9f),
                        new VideoTitresData(232, 10.0f, 12.0f),
                        new VideoTitresData(233, 12.1f, 20.0f),
                    };
                    break;
                case VideoType.Boss3Enter:
                    _launch = true;
                    _titresCollection = new VideoTitresData[]
                    {
                        new VideoTitresData(234, 0.1f, 6.0f),
                        new VideoTitresData(235, 6.8f, 9.5f),
                        new VideoTitresData(236, 10.0f, 13.0f),
                        new VideoTitresData(237, 13.5f, 15.5f),
                        new VideoTitresData(238, 15.6f, 19.5f),
                        new VideoTitresData(239, 20.3f, 30.0f),
                    };
                    break;
                case VideoType.Boss3Done:
                    _launch = true;
                    _titresCollection = new VideoTitresData[]
                    {
                        new VideoTitresData(240, 0.1f, 4.5f),
                        new VideoTitresData(241, 4.6f, 7.5f),
                        new VideoTitresData(242, 7.6f, 11.0f),
                        new VideoTitresData(243, 11.1f, 14.5f),
                        new VideoTitresData(244, 14.6f, 17.0f),
                        new VideoTitresData(245, 17.1f, 30.0f),
                    };
                    break;
                case VideoType.CastleEnter:
                    _launch = true;
                    _titresCollection = new VideoTitresData[]
                    {
                        new VideoTitresData(246, 0.1f, 3.0f),
                        new VideoTitresData(247, 3.1f, 7.0f),
                        new VideoTitresData(248, 7.3f, 10.1f),
                        new VideoTitresData(249, 10.2f, 14.0f),
                        new VideoTitresData(250, 14.1f, 17.7f),
                        new VideoTitresData(251, 17.8f, 30.0f),
                    };
                    break;
                
                case VideoType.End:
                
                    _launch = true;
                    _titresCollection = new VideoTitresData[]
                    {
                        new VideoTitresData(252, 0.1f, 4.5f),
                        new VideoTitresData(253, 5.0f, 8.0f),
                        new VideoTitresData(254, 8.2f, 13.1f),
                        new VideoTitresData(255, 14.2f, 64.0f),
                    };
                    break;
            }
        }

        private void Update()
        {
            if (!_launch) return;
            _timer += Time.deltaTime;
            // Checked before the start test, so an ended entry is cleared and the index advanced
            // in one frame. The return leaves the next entry for a later frame. For example, Intro
            // clears id 205 at 8.0 s and shows 206 on the first frame at or after 9.0 s.
            if (_titreWritten && _timer >= _titresCollection[_currentTitreNr].EndTime)
            {
                _titreWritten = false;
                _currentTitreNr++;
                // Clearing here leaves the gaps between entries blank.
                _titresMesh.text = string.Empty;
                if (_currentTitreNr >= _titresCollection.Length)
                    _launch = false;
                return;
            }
            // This passes on every frame while an entry is active, so its string is fetched and
            // wrapped again each frame until its end time.
            if (_timer >= _titresCollection[_currentTitreNr].StartTime)
            {
                _titreWritten = true;
                _titresMesh.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(_titresCollection[_currentTitreNr].LocalizatorID), 60);
            }   
        }
    }
}
