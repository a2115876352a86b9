/*
 * Honey stand in the carnival level. A click queues it on _garcon, FoodLauchCook starts cooking,
 * and the CookingTiming child reports when cooking ends. Starting builds the honey dish at once,
 * animates the honey growing into it and turns on the honey particles. The "CookingTiming:Done"
 * event turns the particles off and marks the food done, and TakeHoney hands out that dish and
 * clears the flag. While the food is done, hovering asks the game stream to highlight customers,
 * and "VerifySecondaryIdentity" queries are answered by whether the asked type is this machine's
 * iterator interface.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TavernGame.Scenes.Room.AdditionalElements.Carnival.Components;
using Tavern.Collections;
using Tavern.Common.EventSystem.Streams;
using Tavern.Common.Unity.Utils;
using Tavern.Core;
using Tavern.Core.Bots;
using Tavern.Core.Bots.Garcon;
using Tavern.Core.Bots.Peoples.Customers;
using Tavern.Core.HighlightingSystem.View3D;
using UnityEngine;
using eSavca.Observer;
using Utils = Tavern.Common.Unity.Utils.Utils;

namespace TavernGame.Scenes.Room.AdditionalElements.Carnival.FoodMachines
{
    class HoneyMachine : _AButton3DRoom, IGarconIterable, IG3DObjects, IGCarnival, IGHoneyMachineIterator, ICarnivalMachines
    {
        #region Callers

        /// <summary>
        /// Types offered as secondary targets. The hover code dispatches a highlight only while
        /// this list holds the customer iterator type.
        /// </summary>
        private readonly List<Type> _listOfSecondIterations = new List<Type>() { typeof(IGCustomerIterator) };
        public List<Type> SecondaryIterations
        {
            get { return _listOfSecondIterations; }
        }

        #endregion


        #region Variables

        [SerializeField]
        private GarconBehaviour _garcon;

        [SerializeField]
        private CookingTiming _timingObject;

        [SerializeField]
        private ParticleSystem _honeyFall;

        [SerializeField]
        private GameObject _honeyPrefab;

        [SerializeField]
        private Transform _containerForDish;

        /// <summary>
        /// Set by Initialize. Cooking = true instantiates both prefabs, so Initialize must run
        /// before the first launch.
        /// </summary>
        private GameObject _dishPrefab, _leftOversPrefab;
        
        private Dish _dish;
        /// <summary>
        /// True from the timer's done event until TakeHoney; it drives both the hover highlight and
        /// the ready colour.
        /// </summary>
        private bool _foodDone;
        private float _timeToCook;
        private bool _cooking;

        public Vector3 GarconMarkPosition
        {
            get
            {
                // A fixed vector returned on every call. The meat and popcorn machines return
                // their own constants.
                return new Vector3(1, 1.5f, 0.5f);
            }
        }

        private bool Cooking
        {
            get {
                return _cooking;
            }

            set
            {
                // Setting true while already cooking does nothing, so a second launch cannot spawn
                // another dish or restart the timer. Setting false always runs and switches the
                // particles off.
                if (value == true && _cooking == true)
                    return;

                _honeyFall.enableEmission = value;

                // Covers only direct children of the particle object: i holds the child count and
                // j walks from 0 to i - 1.
                for (int i = _honeyFall.transform.childCount, j = 0; j < i; j++)
                {
                    _honeyFall.transform.GetChild(j).GetComponent<ParticleSystem>().enableEmission = value;
                }
                
                _cooking = value;

                if (_cooking == true)
                {
                    var honeyObject = Instantiate(_honeyPrefab);
                    var dish = Instantiate(_dishPrefab);

                    _dish = dish.AddComponent<Dish>();
                    // The dish is wrapped with a HONEY order and starts without highlight.
                    _dish.Initialize(honeyObject, Instantiate(_leftOversPrefab), _garcon, new CustomerOrder { FoodType = CustomerOrder.FoodTypes.HONEY });
                    _dish.ActivateHighLight(false);


                    var markers = dish.GetComponentsInChildren<BundleMarker3D>();

                    // cover are not used here
                    foreach (var marker in markers.Where(item => item.MarkerType == BundleMarker3D.MarkerTypes.DishCover))
                    {
                        // Because of the break, only the first DishCover marker found is
                        // destroyed.
                        Destroy(marker.gameObject);
                        break;
                    }


                    dish.transform.parent = _containerForDish;
                    dish.transform.localEulerAngles =
                        dish.transform.localPosition = Vector3.zero;

                    #region Honey

                    // The honey starts invisible at x -0.2. Over _timeToCook + 2 seconds it slides
                    // to x 0 while growing to full size.
                    honeyObject.transform.localScale = Vector3.zero;

                    honeyObject.transform.localPosition = new Vector3(-0.2f, 0, 0f);

                    // Above 2 s of cook time, growth waits 1.85 s, jumps to quarter scale and then
                    // grows. With _timeToCook 5, growth starts at 1.85 s and reaches full size at
                    // 1.85 + 7 = 8.85 s; the slide ends at 7 s and the timer at 5 s. With 1.5 s,
                    // growth starts at once and ends at 3.5 s.
                    if (_timeToCook > 2)
                    {
                        StartCoroutine(
                            Utils.SecondsMethod(
                                1.85f
                                , () =>
                                {
                                    honeyObject.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
                                    iTween.ScaleTo(honeyObject, iTween.Hash(
                                        "scale", Vector3.one
                                        , "time", _timeToCook + 2f
                                        , "easetype", iTween.EaseType.easeInOutSine)
                                        );
                                }
                                )
                            );
                    }
                    else
                    {
                        iTween.ScaleTo(honeyObject, iTween.Hash(
                                "scale", Vector3.one
                                , "time", _timeToCook + 2f
                                , "easetype", iTween.EaseType.easeInOutSine)
                        );
                    }

                    iTween.MoveTo(honeyObject, iTween.Hash(
                                    "x", 0
                                    , "time", _timeToCook + 2f
                                    , "easetype", iTween.EaseType.easeInOutSine
                                    , "islocal", true
                                    )
                    );

                    Main.SoundManager.PlaySound(MiniGamesSoundCollection.CarnivalHoneyLaunch);

                    #endregion


                    // The timer's completion comes back to OnEventHandler through the listener
                    // added in Initialize.
                    _timingObject.Launch(_timeToCook);
                }
            }
        }

        #endregion

        #region Events

        #region Handler

        protected override void OnEventHandler(object sender, eSavca.Observer.ERespond e)
        {
            switch (((eSavca.Observer.ERespond)e).Type)
            {
                case "CookingTiming:Done":
                    // Stops the particles; the dish built at launch stays in _containerForDish
                    // until it is taken.
                    Cooking = false;
                    _foodDone = true;

                    Main.SoundManager.PlaySound(MiniGamesSoundCollection.CarnivalHoneyReady);

                    break;

                case "VerifySecondaryIdentity":
                    // The first pack parameter is the type being asked about. The callback gets
                    // true only for IGHoneyMachineIterator, compared by reference, which matches
                    // because the runtime keeps one Type object per type.
                    var pack = (Pack)e.Data;
                    ((Action<object>)e.MethOut)(((object[])(pack.Parameters))[0] == typeof(IGHoneyMachineIterator));
                    break;
            }

        }

        #endregion

        #endregion

        #region Button Inputs

        public override void OnMouseButtonDown()
        {
        }

        /* when clicked add the instance to a queue */
        public override void OnMouseButtonClick()
        {
            // Queues this machine on _garcon; this step does not check the cooking state.
            _garcon.AddTarget(this);
        }
        /* when the object is highlight dispatch a HighlightSecondaryObjects */
        public override void OnMouseOverObject()
        {
            DecideColorHighlight();

            if (IsFoodDone())
            {
                if (!SecondaryIterations.Contains(typeof(IGCustomerIterator)))
                    return;

                // The pack holds the type to highlight first and this machine's iterator type
                // second.
                GameStream.DispatchEvent(GameStreamEvent.HighlightSecondaryObjects, new Pack { Parameters = new object[2] { typeof(IGCustomerIterator), typeof(IGHoneyMachineIterator) } });
            }
        }

        /* Highlight my object */
        public override void OnMouseEnterObject()
        {
            DecideColorHighlight();
        }

        public override void OnMouseExitObject()
        {
        }

        #endregion


        #region Initialization

        public override void Init_AButton3D()
        {

            AddEventListener(OnEventHandler);
            SetListenerForSecHightlightingCall();
        }

        #endregion


        public void Initialize(float timeCook, GameObject dishPrefab, GameObject leftOversPrefab)
        {
            // Runs the setter's false branch, which only turns the honey particles off.
            // _timeToCook is set afterwards, so it is read only at launch.
            Cooking = false;
            _dishPrefab = dishPrefab;
            _leftOversPrefab = leftOversPrefab;
            _timeToCook = timeCook;

            // Subscribes to the timer so "CookingTiming:Done" reaches this handler, alongside the
            // machine's own listener added in Init_AButton3D.
            _timingObject.AddEventListener(OnEventHandler);

            Init_AButton3D();
        }

        private void DecideColorHighlight()
        {
            // The ready colour needs _garcon outside StateIdleRightLeft and the machine either
            // done or not cooking. While cooking and not yet done, or with _garcon in that state,
            // the not-ready colour is used.
            HighlightColor =
                _garcon.CurrentState != _garcon.StateIdleRightLeft && (IsFoodDone() || Cooking == false) ?
                Settings.ColorReadyToIteractWithGarcon :
                Settings.ColorNotReadyToIteractWithGarcon;
        }


        public bool IsFoodDone()
        {
            return _foodDone;
        }

        public void FoodLauchCook()
        {
            Cooking = true;
        }

        public IGDishIterator TakeHoney()
        {
            // Clearing the flag stops the customer highlight on hover. _dish keeps the same
            // reference until the next launch replaces it.
            _foodDone = false;
            return _dish;
        }
    }
}
