/*
 * Base for room components that react to customers and bosses appearing. Awake subscribes one
 * shared handler to four GameStream announcement events and then calls the subclass's Initialize.
 * OnDestroy removes the same four subscriptions. The handler casts each event's StreamEvent
 * payload to the type that announcement carries and passes it to one of four abstract hooks. A
 * subclass that overrides OnDestroy has to call the base version, or the listeners stay
 * registered.
 */
using System;
using eSavca.Observer;
using eSavca.Observer.Unity;
using Tavern.Common;
using Tavern.Common.EventSystem;
using Tavern.Common.EventSystem.Streams;
using Tavern.Core.Bots.Peoples.Bosses.Thief;
using TavernGame.Scenes.Room.Customers;
using UnityEngine;

namespace TavernGame.Scenes.Room.RoomContainers
{
    public abstract class _ARoomContainer : EMonoObject
    {
        /// <summary>
        /// Starts as None; subclasses may set it, and nothing in this base class reads it.
        /// </summary>
        protected RoomContainerTypes Type = RoomContainerTypes.None;

        /// <summary>
        /// Subscriptions are made before Initialize, so subclass setup runs with the hooks already
        /// wired.
        /// </summary>
        private void Awake()
        {
            GameStream.AddEventListener(GameStreamEvent.Announcement_newCustomerEnter, OnAnnouncement);
            GameStream.AddEventListener(GameStreamEvent.Announcement_Boss1Enter, OnAnnouncement);
            GameStream.AddEventListener(GameStreamEvent.Announcement_Boss3Enter, OnAnnouncement);
            GameStream.AddEventListener(GameStreamEvent.Announcement_Boss1Create, OnAnnouncement);

            Initialize();
        }

        public abstract void Initialize();

        /// <summary>
        /// Must remove exactly the four events added in Awake, so that no announcement reaches the
        /// hooks of a destroyed object.
        /// </summary>
        protected virtual void OnDestroy()
        {
            GameStream.RemoveEventListener(GameStreamEvent.Announcement_newCustomerEnter, OnAnnouncement);
            GameStream.RemoveEventListener(GameStreamEvent.Announcement_Boss1Enter, OnAnnouncement);
            GameStream.RemoveEventListener(GameStreamEvent.Announcement_Boss3Enter, OnAnnouncement);
            GameStream.RemoveEventListener(GameStreamEvent.Announcement_Boss1Create, OnAnnouncement);
        }

        private void OnAnnouncement(BaseEvent e)
        {
            var eventType = (GameStreamEvent)e.Type;

            // Assumes each of these announcements is raised as a StreamEvent; any other BaseEvent
            // makes this cast throw InvalidCastException.
            object eventData = ((StreamEvent) e).Data;

            // A payload of the wrong type throws at its cast before the hook runs; Boss1Enter and
            // Boss1Create both carry a GameObject but go to different hooks.
            switch(eventType)
            {
                case GameStreamEvent.Announcement_newCustomerEnter:
                    OnCustomerBorn((CustomerController) eventData);
                    break;

                case GameStreamEvent.Announcement_Boss1Enter:
                    OnRogueBossBorn((GameObject) eventData);
                    break;

                case GameStreamEvent.Announcement_Boss3Enter:
                    OnThiefBossBorn((ThiefBehaviour) eventData);
                    break;

                case GameStreamEvent.Announcement_Boss1Create:
                    OnRogueBossCreate((GameObject) eventData);
                    break;
            }
        }

        /// <summary>
        /// Called only from OnAnnouncement, one hook per announcement, each with its payload
        /// already cast.
        /// </summary>
        public abstract void OnCustomerBorn(CustomerController customer);
        public abstract void OnRogueBossBorn(GameObject bossGO);
        public abstract void OnRogueBossCreate(GameObject bossGO);
        public abstract void OnThiefBossBorn(ThiefBehaviour thief);
    }
}
