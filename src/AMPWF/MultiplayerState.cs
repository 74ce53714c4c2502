using System;
using UnityEngine;

namespace AMPWF
{
    public static class MultiplayerState
    {
        public static Action singlePlayerGameAction;

        /// <summary>
        /// Off while the loading window waits for the server.
        /// </summary>
        public static bool touchesEnabled = true;

        public static bool multiplayerBlocked
        {
            get { return Application.internetReachability == NetworkReachability.NotReachable; }
        }
    }
}
