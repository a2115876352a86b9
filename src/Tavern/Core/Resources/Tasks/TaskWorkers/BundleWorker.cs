/*
 * Loads an asset bundle from a file path inside a coroutine and reports success or failure. Data
 * is the caller's TaskTicket, whose own Data receives the AssetBundle.
 */
using System.Collections;
using Tavern.Common.Unity.Threading;
using UnityEngine;
using eSavca.Observer;

namespace Tavern.Core.Resources.Tasks.TaskWorkers
{
    public class BundleWorker : AWorker
    {
        private readonly string _url;

        public BundleWorker(string url, TaskTicket ticket)
        {
            _url = url;
            Data = ticket;
        }

        internal override void StartWork()
        {
            // Started on a MonoBehaviour obtained from UnityThread, because coroutines need one to
            // run on.
            UnityThread.GetInstance.MainMono.StartCoroutine(LoadBundle());
        }

        internal override void Die()
        {
        }

        private IEnumerator LoadBundle()
        {
            ((TaskTicket)Data).Data = AssetBundle.LoadFromFile(_url);

            // Yielding a plain object resumes the coroutine on a later frame, so the result event
            // is dispatched after StartWork has returned.
            yield return (((TaskTicket)Data).Data);

            // AssetBundle.LoadFromFile returns null when the file cannot be loaded, and that
            // becomes a failed event.
            if (((TaskTicket)Data).Data != null)
            {
                DispatchEvent(new ERespond("success", (object)null));
            }
            else
            {
                DispatchEvent(new ERespond("failed", (object)null));
            }
        }
    }
}
