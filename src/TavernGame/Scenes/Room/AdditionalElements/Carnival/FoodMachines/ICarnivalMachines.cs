/*
 * Sets up a carnival food machine with its cooking time and its dish and leftovers prefabs.
 */
using UnityEngine;

namespace TavernGame.Scenes.Room.AdditionalElements.Carnival.FoodMachines
{
    interface ICarnivalMachines
    {
        void Initialize(float timeCook, GameObject dishPrefab, GameObject leftOversPrefab);
    }
}
