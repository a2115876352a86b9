/*
 * Marks a dish as carrying a game object, exposed through IGarconCarrier.
 */
using Tavern.Core.Bots.Garcon;
using UnityEngine;

namespace TavernGame.Scenes.Room.AdditionalElements {

	internal class SnacksOnPlate
		: MonoBehaviour, IGarconCarrier {

		GameObject IGarconCarrier.CarryingGameObject {
			get; set;
		}
	}
}
