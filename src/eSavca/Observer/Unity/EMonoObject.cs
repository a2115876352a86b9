using System.Collections.Generic;
using UnityEngine;

namespace eSavca.Observer.Unity
{
    /// <summary>
    /// The observable of EObject on a MonoBehaviour.
    /// </summary>
    public class EMonoObject : MonoBehaviour
    {
        private readonly List<ChangedEventHandler> _listeners = new List<ChangedEventHandler>();

        /// <summary>
        /// A listener already added is not added again.
        /// </summary>
        public void AddEventListener(ChangedEventHandler handler)
        {
            if (!_listeners.Contains(handler)) _listeners.Add(handler);
        }

        public void RemoveEventListener(ChangedEventHandler handler)
        {
            _listeners.Remove(handler);
        }

        public void DispatchEvent(ERespond e)
        {
            foreach (var handler in _listeners.ToArray())
                handler(this, e);
        }

        protected virtual void OnEventHandler(object sender, ERespond e)
        {
        }
    }
}
