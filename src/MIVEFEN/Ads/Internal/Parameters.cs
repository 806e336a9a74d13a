using UnityEngine;

namespace MIVEFEN.Ads.Internal
{
    static class Parameters
    {
        /// <summary>
        /// True unless the device reports no reachability at all.
        /// </summary>
        public static bool isConnected()
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }
    }
}
