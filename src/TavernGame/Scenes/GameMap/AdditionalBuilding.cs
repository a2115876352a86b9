/*
 * Wraps a ButtonMG3D on the map. It puts the button on the map sorting layer and forwards
 * initialization, blocking and clicks to it. It also answers the button's
 * "ButtonMG3D:GetCollections" request with the collections pack stored when the building was
 * blocked.
 */
using System;
using eSavca.Observer;
using Tavern.Core.Resources.XmlProtocols;
using UnityEngine;

namespace TavernGame.Scenes.GameMap
{
    internal class AdditionalBuilding : MonoBehaviour
    {
        [SerializeField]
        private ButtonMG3D _buttonLevel;

        private Pack? _collectionsData;


        private void Awake()
        {
            _buttonLevel.GetComponent<Renderer>().sortingLayerName = "MapElements";
            _buttonLevel.GetComponent<Renderer>().sortingOrder = 3;
            _buttonLevel.AddEventListener(OnEventHandler);
        }

        internal void Initialize(int goldToPay, int starsToPay, int goldToWin, int levelTime, int sleepTime, int buildingCount, int[] levelPrize)
        {
            _buttonLevel.Initialize(goldToPay, starsToPay, goldToWin, levelTime, sleepTime, buildingCount, levelPrize);
        }

        internal void Initialize(int goldToPay, int goldToWin, int levelTime, int sleepTime, int buildingCount, CastleProps castle)
        {
            _buttonLevel.Initialize(goldToPay, goldToWin, levelTime, sleepTime, buildingCount, castle);
        }

        internal void Block(int type)
        {
            _buttonLevel.Block = type;
        }

        internal void RemoveBlock()
        {
            _buttonLevel.removeBlock();
        }

        internal void ShowDialog()
        {
            // Opening the dialog simply simulates a click on the wrapped button.
            ButtonClick();
        }

        private void ButtonClick()
        {
            _buttonLevel.OnMouseButtonClick();
        }

        /// <summary>
        /// Заблокировать пункт появлением спрайта(замка) и добавлением коллекций (данных) 
        /// чтобы проверить, хватает ли игроку коллекций для открытия пункта
        /// </summary>
        internal void Block(int type, Pack data)
        {
            // The pack is kept here, not on the button; the button reaches it only through the
            // GetCollections request handled below.
            _collectionsData = data;
            Block(type);
        }

        private void OnEventHandler(object sender, ERespond e)
        {
            switch (e.Type)
            {
                // The event carries a callback in MethOut that takes one object. It is called with
                // the stored pack, which arrives as null if only the single-argument Block ever
                // ran, because an empty nullable boxes to null.
                case "ButtonMG3D:GetCollections":
                    ((Action<object>)e.MethOut)(_collectionsData);
                    break;
            }            
        }
    }
}
