/*
 * Popcorn machine in the carnival level. FoodLauchCook turns on the fire particles and starts the
 * CookingTiming child. Only when "CookingTiming:Done" arrives is the popcorn dish built, stripped
 * of its cover marker and placed in the ready container. The _foodDone flag set at that point
 * drives hover highlighting and the ready colour, and TakePopcorn hands out the dish and clears
 * the flag. Clicks queue the machine on _garcon, and "VerifySecondaryIdentity" queries get true
 * for IGPopcornMachineIterator.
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

namespace TavernGame.Scenes.Room.AdditionalElements.Carnival.FoodMachines
{
    class PopcornMachine : _AButton3DRoom, IGarconIterable, IG3DObjects, IGCarnival, IGPopcornMachineIterator, ICarnivalMachines
    {
        #region Callers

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
        private ParticleSystem _fire;

        [SerializeField]
        private GameObject _popcornPrefab;

        [SerializeField]
        private Transform _containerReady;

        private GameObject _dishPrefab, _leftOversPrefab;
        /// <summary>
        /// Holds the dish built by the last finished cook; TakePopcorn returns it without clearing
        /// it.
        /// </summary>
        private Dish _dish;
        private bool _foodDone;
        private float _timeToCook;
        private bool _cooking;

        public Vector3 GarconMarkPosition
        {
            get
            {
                // A fixed vector, different from the honey and meat machines' constants.
                return new Vector3(0.2f, 1.8f, 1.5f);
            }
        }

        private bool Cooking
        {
            get
            {
                return _cooking;
            }

            set
            {
                // Repeated launches while cooking are ignored; setting false always runs and turns
                // the fire off.
                if (value == true && _cooking == true)
                    return;

                _fire.enableEmission = value;

                // Only direct children of the fire particle object are toggled.
                for (int i = _fire.transform.childCount, j = 0; j < i; j++)
                {
                    _fire.transform.GetChild(j).GetComponent<ParticleSystem>().enableEmission = value;
                }

                _cooking = value;

                if (_cooking == true)
                {
                    Main.SoundManager.PlaySound(MiniGamesSoundCollection.CarnivalPopcornLaunch);

                    // Unlike the honey machine, nothing is spawned at launch; the dish appears
                    // only when the timer finishes.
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
                    Cooking = false;
                    // Together with Cooking being false, this makes the colour rule show ready and
                    // enables the customer highlight.
                    _foodDone = true;
                    Main.SoundManager.PlaySound(MiniGamesSoundCollection.CarnivalPopcornReady);

                    var popcornObject = Instantiate(_popcornPrefab);
                    var dish = Instantiate(_dishPrefab);

                    _dish = dish.AddComponent<Dish>();
                    // The popcorn is wrapped with a POPCORN order, and the dish starts without
                    // highlight.
                    _dish.Initialize(popcornObject, Instantiate(_leftOversPrefab), _garcon, new CustomerOrder { FoodType = CustomerOrder.FoodTypes.POPCORN });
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
                    
                    dish.transform.parent = _containerReady;
                    // Sets the dish at the ready container's origin with no rotation.
                    dish.transform.localEulerAngles = dish.transform.localPosition = Vector3.zero;
                    break;

                case "VerifySecondaryIdentity":
                    var pack = (Pack)e.Data;
                    ((Action<object>)e.MethOut)(((object[])(pack.Parameters))[0] == typeof(IGPopcornMachineIterator));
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

                // Asks for customers to be highlighted and names this machine's iterator type as
                // the source.
                GameStream.DispatchEvent(GameStreamEvent.HighlightSecondaryObjects, new Pack { Parameters = new object[2] { typeof(IGCustomerIterator), typeof(IGPopcornMachineIterator) } });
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
            // Runs the setter's false branch before any prefab or time is stored, so only the fire
            // is switched off.
            Cooking = false;
            _dishPrefab = dishPrefab;
            _leftOversPrefab = leftOversPrefab;
            _timeToCook = timeCook;
            // Subscribes to the timer so its done event reaches this handler.
            _timingObject.AddEventListener(OnEventHandler);


            Init_AButton3D();
        }

        private void DecideColorHighlight()
        {
            // Example: while popcorn cooks and _foodDone is false, the not-ready colour shows even
            // with _garcon outside StateIdleRightLeft.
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
        public IGDishIterator TakePopcorn()
        {
            // Clearing the flag stops the customer highlight. A second call before the next cook
            // still returns the same dish.
            _foodDone = false;
            return _dish;
        }
    }
}
