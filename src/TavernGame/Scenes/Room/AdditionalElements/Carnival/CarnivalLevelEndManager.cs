/*
 * Shows a row of heart icons for the player's lives in a carnival level. It counts customers who
 * leave happy or unpleased through the global event stream, and ends the level once every customer
 * has left or the misses reach the life count. Initialize must run first: it builds the hearts and
 * subscribes the handler, and each miss breaks the next heart in order. Ending removes the
 * subscription, shows the carnival end notification with the prize values and the miss count, and
 * loads the main menu when that notification calls back.
 */
using System.Collections.Generic;
using eSavca.Observer;
using TavernGame.Scenes.Room.AdditionalElements.Carnival.Components;
using Tavern.Common.Notifications;
using Tavern.Core.Resources;
using Tavern.Core.Resources.XmlProtocols;
using UnityEngine;

namespace TavernGame.Scenes.Room.AdditionalElements.Carnival
{
    class CarnivalLevelEndManager : MonoBehaviour
    {
        #region Variables

        [SerializeField]
        private GameObject _heartPrefab;

        /// <summary>
        /// Number of hearts and the miss count that ends the level; Initialize overwrites it with
        /// at least 1.
        /// </summary>
        private int _lifes = 1;
        /// <summary>
        /// Horizontal distance between neighbouring hearts in the row, in local units.
        /// </summary>
        private float _heartSpace = 1.2f;
        private int _missed = 0;
        private PrizeCarnival _prize;
        private int _totalCustomers;
        private int _customerCounter;
        /// <summary>
        /// Hearts in left-to-right order, so index n is the heart broken by miss n + 1.
        /// </summary>
        private List<HeartLife> _lifesList = new List<HeartLife>();

        #endregion


        #region Initialization

        public void Initialize(int lifes, PrizeCarnival prize, int totalCustomers)
        {
            // Fewer than one life is raised to one, so 0 or -2 gives a single heart.
            _lifes = lifes < 1 ? 1 : lifes;
            _prize = prize;
            _totalCustomers = totalCustomers;

            float x = 0;

            // Sets the start x of the row. With spacing 1.2 and 3 lives, x is -1.2 and the hearts
            // sit at -1.2, 0 and 1.2. With 2 lives, x is also -1.2 and the hearts sit at -1.2 and
            // 0.
            if (_lifes % 2 == 0)
            {
                x = -1f * _heartSpace * _lifes / 2f;
            }
            else
            {
                x = -1f * _heartSpace * (_lifes - 1) / 2f;
            }

            for (int i = 0; i < _lifes; i++)
            {
                GameObject prefab = Instantiate(_heartPrefab);
                prefab.transform.parent = transform;
                prefab.transform.localPosition = new Vector3(x + i * _heartSpace, 0.1f, 0);
                // Every heart is tilted 330 degrees about x and raised 0.1 above the manager.
                prefab.transform.localEulerAngles = new Vector3(330, 0, 0);
                _lifesList.Add(prefab.GetComponent<HeartLife>());
            }


            GlobalParameters.Instance.AddEventListener(OnEventHandler);
        }

        #endregion


        #region Handler

        private void OnEventHandler(object sender, ERespond e)
        {
            switch (((ERespond)e).Type)
            {

                case "Level:CarnivalGold+":

                    break;


                case "Level:CustomerLeaveHappy":

                    // Counts down the customers still expected; reaching zero or below ends the
                    // level.
                    _totalCustomers--;
                    _customerCounter++;

                    if (_totalCustomers <= 0)
                    {
                        LevelEnds();
                    }

                    break;


                case "Level:CustomerLeaveUnpleased":

                    // The miss is counted before the heart breaks, because MinusHeart reads
                    // _missed to pick the heart.
                    _missed++;
                    MinusHeart();

                    // The failing miss returns before _totalCustomers is touched, so LevelEnds
                    // runs only once for it.
                    if (_missed >= _lifes)
                    {
                        // level fails
                        LevelEnds();
                        return;
                    }

                    _totalCustomers--;

                    if (_totalCustomers <= 0)
                    {
                        LevelEnds();
                    }

                    break;
            }

        }

        #endregion
        
        private void MinusHeart()
        {
            // The first miss breaks the heart at index 0. The level ends when _missed reaches
            // _lifes, so the index runs from 0 to _lifes - 1.
            _lifesList[_missed - 1].Broke();
        }
        
        private void LevelEnds()
        {
            // Unsubscribing first keeps later leave events from calling LevelEnds again. OnDestroy
            // repeats this for when the object goes away before the level ends.
            GlobalParameters.Instance.RemoveEventListener(OnEventHandler);
            
            Main.Notifications.Show(
                NotificationType.CarnivalEnd
                , new Pack { Parameters = new object[2] { new[] { _prize.Heart1Left, _prize.Heart2Left, _prize.Heart3Left }, _missed } }
                , () =>
                {
                    Main.ScenesManager.LoadScene("MainMenu", false);
                }
                , false);
        }


        #region Disposing

        private void OnDestroy()
        {
            GlobalParameters.Instance.RemoveEventListener(OnEventHandler);
        }

        #endregion

    }
}
