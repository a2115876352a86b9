/*
 * An expanding circle collider spawned by a bomb. Initialize grows its radius, each collision is
 * reported as "HitWave:Colliding" with the touched object, and destruction is reported as
 * "HitWave:OnDestroy" so the listener can detach.
 */
using eSavca.Observer;
using eSavca.Observer.Unity;
using System;
using UnityEngine;

namespace MiniGames.Klondike.GrabElements
{
    class HitWave : EMonoObject
    {
        public HitWave() { }
        public void Initialize()
        {
            CircleCollider2D colleider = this.GetComponent<CircleCollider2D>();
            // The radius goes from 0 to 2.76 over 0.25 s, and the object lives 1 s, so it keeps
            // its full radius for the last 0.75 s.
            iTween.ValueTo(this.gameObject, iTween.Hash("from", 0, "to", 2.76f, "time", 0.25f, "onupdate", (Action<System.Object>)((xxx) =>
            {
                colleider.radius = (float)xxx;
            })));
            Destroy(this.gameObject, 1f);
        }

        void OnCollisionEnter2D(Collision2D coll)
        {
            DispatchEvent(new ERespond("HitWave:Colliding", coll.gameObject));
        }

        void OnDestroy()
        {
            DispatchEvent(new ERespond("HitWave:OnDestroy"));
        }

        protected override void OnEventHandler(object sender, eSavca.Observer.ERespond e)
        {
        }
    }
}
