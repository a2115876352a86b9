/*
 * Describes one item the hook can pull: its gold value, pull-back speed, bomb flag and slot index.
 * Init fills the gold value from the loaded mini-game parameters. PreDestroy spawns an effect and
 * raises "GrabObject:OnDestroy", so the owning line container can subtract that gold and drop the
 * item.
 */
using eSavca.Observer.Unity;
using MiniGames.Klondike.Wagon;
using Tavern.Core.Resources.XmlProtocols;
using UnityEngine;

namespace MiniGames.Klondike.GrabElements
{
    class GrabObject : EMonoObject
    {
        public int GoldHold = 0;
        public ElementType eType;
        public float SpeedGrab = 0;
        public bool Bomb = false;
        public int LinePos = 0;
        public GameObject _onDestoryFx;

        public void Init()
        {
            // Until the parameters are loaded, GoldHold keeps the value set on the prefab.
            if (Klondike.klondikeParams == null) return;
            switch (eType)
            {
                case ElementType.SmallGold:
                    GoldHold = Klondike.klondikeParams.SmallPiece;
                    break;
                case ElementType.MiddleGold:
                    GoldHold = Klondike.klondikeParams.MiddlePiece;
                    break;
                case ElementType.BigGold:
                    GoldHold = Klondike.klondikeParams.BigPiece;
                    break;
                case ElementType.Trash:
                    GoldHold = 0;
                    break;
                // Types without a case here also keep their serialized GoldHold.
                default:
                    break;
            }
        }

        public void PreDestroy()
        {
            if (_onDestoryFx != null)
            {
                GameObject par = GameObject.Instantiate(_onDestoryFx);
                par.transform.position = this.transform.position;
            }
            // This only raises the event; the caller is left to destroy the GameObject.
            DispatchEvent(new eSavca.Observer.ERespond("GrabObject:OnDestroy"));
        }

        protected override void OnEventHandler(object sender, eSavca.Observer.ERespond e)
        {
        }
    }
}
