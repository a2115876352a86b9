/*
 * Meat grill in the carnival level. FoodLauchCook spawns a meat piece in the cooking slot, turns
 * on the fire particles and starts the CookingTiming child. When the timer sends
 * "CookingTiming:Done", the fire goes off and the meat moves to the ready slot. Readiness is read
 * from that slot: IsFoodDone is true while it has exactly one child. TakeMeat builds a dish around
 * the current meat on each call. Clicks, hover highlighting and identity queries work as in the
 * other carnival machines, with IGMeatMachineIterator as the identity.
 */
using System;
using System.Collections.Generic;
using TavernGame.Scenes.Room.AdditionalElements.Carnival.Components;
using Tavern.Collections;
using Tavern.Core;
using Tavern.Common.EventSystem.Streams;
using Tavern.Core.Bots.Peoples.Customers;
using Tavern.Core.HighlightingSystem.View3D;
using Tavern.Core.Bots.Garcon;
using Tavern.Core.Bots;
using UnityEngine;
using eSavca.Observer;

namespace TavernGame.Scenes.Room.AdditionalElements.Carnival.FoodMachines
{
    class MeatMachine : _AButton3DRoom, IGarconIterable, IG3DObjects, IGCarnival, IGMeatMachineIterator, ICarnivalMachines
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
        private GameObject _meatPrefab;

        /// <summary>
        /// Parent slots for the meat: it sits under _cMeatCooking while it cooks and under
        /// _cMeatReady once done.
        /// </summary>
        [SerializeField]
        private Transform _cMeatCooking, _cMeatReady;

        /// <summary>
        /// Used only in TakeMeat, so Initialize must have run before the first take.
        /// </summary>
        private GameObject _dishPrefab, _leftOversPrefab;
        /// <summary>
        /// The most recently spawned meat; each launch replaces the reference.
        /// </summary>
        private GameObject _meatObject;
        private float _timeToCook;
        private bool _cooking;

        public Vector3 GarconMarkPosition
        {
            get
            {
                return new Vector3(0.5f, 2.15f, 1.8f);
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
                // Setting true while cooking is ignored, so a repeated launch cannot spawn a
                // second piece or restart the timer. Setting false always runs.
                if (value == true && _cooking == true)
                    return;

                _fire.enableEmission = value;

                for (int i = _fire.transform.childCount, j = 0; j < i; j++)
                {
                    _fire.transform.GetChild(j).GetComponent<ParticleSystem>().enableEmission = value;
                }
                
                _cooking = value;

                if (_cooking == true)
                {
                    _meatObject = Instantiate(_meatPrefab);
                    _meatObject.transform.parent = _cMeatCooking;
                    // Places the new meat at the origin of the cooking slot with no rotation.
                    _meatObject.transform.localEulerAngles = _meatObject.transform.localPosition = Vector3.zero;

                    Main.SoundManager.PlaySound(MiniGamesSoundCollection.CarnivalMeatLaunch);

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

                    // Moving the meat under _cMeatReady is what makes IsFoodDone return true.
                    _meatObject.transform.parent = _cMeatReady;
                    _meatObject.transform.localEulerAngles = _meatObject.transform.localPosition = Vector3.zero;

                    Main.SoundManager.PlaySound(MiniGamesSoundCollection.CarnivalMeatReady);
                    break;

                case "VerifySecondaryIdentity":
                    var pack = (Pack)e.Data;
                    ((Action<object>)e.MethOut)(((object[])(pack.Parameters))[0] == typeof(IGMeatMachineIterator));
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

                // The customer iterator type is the one to highlight, and the second entry names
                // this machine's iterator.
                GameStream.DispatchEvent(GameStreamEvent.HighlightSecondaryObjects, new Pack { Parameters = new object[2] { typeof(IGCustomerIterator), typeof(IGMeatMachineIterator) } });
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
            // Runs only the false branch, turning the fire off before any launch.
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
            // Same rule as the other machines: ready colour only with _garcon outside
            // StateIdleRightLeft and the meat either done or not cooking.
            HighlightColor =
                _garcon.CurrentState != _garcon.StateIdleRightLeft && (IsFoodDone() || Cooking == false) ?
                Settings.ColorReadyToIteractWithGarcon :
                Settings.ColorNotReadyToIteractWithGarcon;
        }


        public bool IsFoodDone()
        {
            // Readiness comes from the scene hierarchy, not from a flag: exactly one child under
            // _cMeatReady reads as done.
            return _cMeatReady.childCount == 1;
        }

        public void FoodLauchCook()
        {
            Cooking = true;
        }
        public IGDishIterator TakeMeat()
        {
            // Each call creates a new dish and leftovers and wraps _meatObject with a MEAT order.
            // No flag is cleared here, so IsFoodDone depends on the meat leaving _cMeatReady.
            var dish = Instantiate(_dishPrefab);

            var dishComponent = dish.AddComponent<Dish>();
            dishComponent.Initialize(_meatObject, Instantiate(_leftOversPrefab), _garcon, new CustomerOrder { FoodType = CustomerOrder.FoodTypes.MEAT });

            return dishComponent;
        }
    }
}
