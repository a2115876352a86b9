/*
 * Abstract popup base: subclasses take a data pack and an OK callback in Initialize and expose a
 * close action, and the base Launch plays the default popup sound.
 */
using System;
using eSavca.Observer;
using eSavca.Observer.Unity;
using Tavern.Collections;

namespace TavernGame.Notifications
{
    public abstract class _ANotification : EMonoObject, INotificationPack
    {
        public bool isActive;

        public abstract void Initialize(Pack dataPack, Action callOnOk);
        public virtual void Launch()
        {
            Main.SoundManager.PlaySound(SystemSoundsCollection.PopupWindowDefault);
        }
        public abstract Action OnCloseAction { get; }
    }
}
