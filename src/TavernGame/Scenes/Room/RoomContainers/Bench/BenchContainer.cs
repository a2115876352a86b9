/*
 * One bench seat; Empty stays true until a customer sits there.
 */
using UnityEngine;

namespace TavernGame.Scenes.Room.RoomContainers.Bench
{
    public class BenchContainer : MonoBehaviour {
        public bool Empty = true;
    }
}
