/*
 * A dent mark left where the hook strikes an item it cannot pull; on Start it fades its sprite
 * from transparent white to opaque white over 0.5 s.
 */
using UnityEngine;

namespace MiniGames.Klondike.GrabElements
{
    class Hole : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
            SpriteRenderer spr = this.GetComponent<SpriteRenderer>();
            iTween.ValueTo(this.gameObject, iTween.Hash("from", new Color(1f, 1f, 1f, 0f), "to", new Color(1f, 1f, 1f, 1f), "time", 0.5f, "onupdate", (System.Action<System.Object>)((xxx) =>
            {
                spr.color = (Color)xxx;
            })));
        }
    }
}
