/*
 * Keeps a dictionary from room effect types to effect GameObjects; the constructor creates it
 * empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Tavern.Collections
{
    public class FXCollection
    {
        public Dictionary<RoomFxTypes, GameObject> Dic;

        public FXCollection()
        {
            Dic = new Dictionary<RoomFxTypes, GameObject>();
        }
    }
}
