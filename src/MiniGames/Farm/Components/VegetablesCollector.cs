/*
 * Counts vegetable units for one vegetable kind toward batches of ten and shows progress on a
 * scaling bar. Initialize stores the kind id and resets the text and the bar. Each AddToCollection
 * call adds units and turns every full ten into whole vegetables, reported in a WinVegetable event
 * that carries the id and the count. It then refreshes the shown total sent and animates the bar
 * toward the leftover fraction.
 */
using eSavca.Observer;
using eSavca.Observer.Unity;
using System;
using Tavern;
using Tavern.Collections;
using Tavern.Common.EventSystem.Streams;
using Tavern.Common.Links;
using Tavern.Common.Notifications;
using Tavern.Common.Unity.Utils;
using Tavern.Core.Localizator;
using Tavern.Core.Profiler;
using Tavern.Core.Resources;
using UnityEngine;
using Random = UnityEngine.Random;

namespace MiniGames.Farm.Components
{
    class VegetablesCollector : EMonoObject
    {
        //SerializeField
        [SerializeField]
        private TextMesh _countViewer;
        [SerializeField]
        private GameObject _scallerBar;

        //PRIVATE
        private int _id;
        /// <summary>
        /// Units toward the next vegetable; after a call with non-negative input it stays between 0
        /// and 9.
        /// </summary>
        private int _count;
        private int _countVegSended;

        internal void Initialize(int id)
        {
            _id = id;
            _countViewer.GetComponent<Renderer>().sortingLayerName = "Default";
            _countViewer.GetComponent<Renderer>().sortingOrder = 3;
            _countViewer.text = _countVegSended.ToString();
            _scallerBar.transform.localScale = new Vector3(0, 1, 1);
        }

        protected override void OnEventHandler(object sender, ERespond e)
        {
        }

        internal void AddToCollection(int p)
        {
            _count += p;
            if (_count > 9)
            {
                // Whole tens in the running count: 7 held plus 5 added gives 12, so k is 1 and 2
                // units carry over.
                int k = Mathf.FloorToInt(_count / 10);
                _count = _count - k * 10;
                DispatchEvent(new ERespond("WinVegetable", new Pack {Parameters = new object[] { _id, k}}));
                _countVegSended += k;
            }
            Links.Instance.Main.PlaySound(MiniGamesSoundCollection.FarmVegetableLineDestroy);
            _countViewer.text = _countVegSended.ToString();
            RecalculateScaler();
        }

        private void RecalculateScaler()
        {
            // Stops any bar tween still running so a new call does not overlap an older chain.
            iTween.Stop(_scallerBar);
            StartCoroutine(Utils.SecondsMethod(0.1f, () => Links.Instance.Main.PlaySound(MiniGamesSoundCollection.FarmVegetableCounterFill)));
            
            float max = 1.87f;
            // Bar width is the leftover fraction of ten times 1.87, so 2 carried units give 0.374.
            float xScale = _count * max / 10f;
            // A target below the current width means a ten was just completed, so the bar first
            // fills to full, then empties, then grows to the remainder.
            if (xScale < _scallerBar.transform.localScale.x)
            {
                iTween.ScaleTo(_scallerBar, iTween.Hash("x",max, "time", 0.5f, "easetype", iTween.EaseType.easeOutSine, "oncomplete",
                    (Action<object>)((xxx) =>
                    {
                        Links.Instance.Main.PlaySound(MiniGamesSoundCollection.FarmOnVegetableUnit);
                        iTween.ScaleTo(_scallerBar, iTween.Hash("x",0, "time", 0.25f, "easetype", iTween.EaseType.easeOutSine, "oncomplete",
                            (Action<object>)((xxx1) =>
                            {
                                iTween.ScaleTo(_scallerBar, iTween.Hash("x",xScale, "time", 0.5f, "easetype", iTween.EaseType.easeOutSine));
                            })));
                    })));
            }
            else
                iTween.ScaleTo(_scallerBar, iTween.Hash("x", xScale, "time", 0.5f, "easetype", iTween.EaseType.easeOutSine));
        }
    }
}
