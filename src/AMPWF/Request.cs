/*
 * Send announces the attempt through RequestSent, then reports one outcome at once:
 * RequestSucceeded when the network is reachable and ask returns true, RequestFailed otherwise.
 */
using System;
using UnityEngine;

namespace AMPWF
{
    /// <summary>
    /// Fails without network or when the server refuses; the server answers at once.
    /// </summary>
    public class Request
    {
        public event Action RequestFailed;
        public event Action RequestSucceeded;
        public Action RequestSent;
        readonly Func<bool> ask;

        public Request(Func<bool> ask)
        {
            this.ask = ask;
        }

        public void Send()
        {
            if (RequestSent != null) RequestSent();
            // The reachability test comes first, so ask is not called while offline.
            if (Application.internetReachability != NetworkReachability.NotReachable && ask())
            {
                if (RequestSucceeded != null) RequestSucceeded();
            }
            else if (RequestFailed != null)
            {
                RequestFailed();
            }
        }
    }
}
