using GoogleMobileAds.Api;
using System;
using MIVEFEN.Networking;

namespace MIVEFEN.Ads.Wrappers
{
    /// <summary>
    /// What the interstitial and the rewarded video share: one placement, loaded once and spent
    /// when shown, whose SDK callbacks are queued for the frame loop as in BannerAdWrapper.
    /// </summary>
    public abstract class FullScreenAdWrapper
    {
        public event System.Action<string> AdLoadSuccessEvent;
        public event System.Action<string, string> AdLoadFailEvent;

        public string id = string.Empty;

        protected bool initialized = false;
        private bool isLoading = false;
        private bool isLoaded = false;

        protected IBlockingQueue<System.Action> pendingActionQueue = null;

        protected abstract void Request(AdRequest request);
        protected abstract void Show();

        /// <summary>
        /// Called by Create once the placement's handlers are set; a second Create is ignored, so
        /// the id is fixed by the first call.
        /// </summary>
        protected void Initialize(string id, IBlockingQueue<System.Action> pendingActionQueue)
        {
            this.id = id;
            this.pendingActionQueue = pendingActionQueue;
            initialized = true;
        }

        public bool IsLoaded()
        {
            return initialized && isLoaded;
        }

        /// <summary>
        /// Ignores calls while a load is pending or an ad waits to be shown.
        /// </summary>
        public void Load()
        {
            if (initialized && isLoaded == false && isLoading == false)
            {
                isLoading = true;
                Request(AdHelper.CreateAdRequest());
            }
        }

        /// <summary>
        /// A shown ad is spent, so the next Load requests a fresh one.
        /// </summary>
        public bool TryShow()
        {
            if (IsLoaded() == false)
            {
                return false;
            }
            isLoaded = false;
            Show();
            return true;
        }

        // SDK callbacks can arrive off the main thread, so the handlers are queued.
        protected void OnAdLoaded(object sender, EventArgs e)
        {
            isLoading = false;
            isLoaded = true;

            if (AdLoadSuccessEvent != null)
            {
                pendingActionQueue.Enqueue(delegate { AdLoadSuccessEvent(id); });
            }
        }

        protected void OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
        {
            isLoading = false;

            if (AdLoadFailEvent != null)
            {
                string msg = e != null ? e.Message : "nullmessage";
                pendingActionQueue.Enqueue(delegate { AdLoadFailEvent(id, msg); });
            }
        }
    }
}
