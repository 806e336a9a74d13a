using GoogleMobileAds.Api;
using System;
using MIVEFEN.Networking;

namespace MIVEFEN.Ads.Wrappers
{
    public class InterstitialAdWrapper
    {
        public event System.Action<string> AdLoadSuccessEvent;
        public event System.Action<string, string> AdLoadFailEvent;
        public event System.Action<string> AdClosedEvent;

        public InterstitialAd placement = null;
        public string id = string.Empty;
        /// <summary>
        /// Set by the manager once this placement's ad was shown and closed.
        /// </summary>
        public bool wasUsed = false;

        private bool initialized = false;
        private bool isLoading = false;
        private bool isLoaded = false;

        private IBlockingQueue<System.Action> pendingActionQueue = null;

        public void Create(string id, IBlockingQueue<System.Action> pendingActionQueue)
        {
            // A second Create is ignored, so the id is fixed by the first call.
            if (initialized == false)
            {
                this.id = id;
                placement = new InterstitialAd(id);

                placement.OnAdLoaded += OnAdLoaded;
                placement.OnAdFailedToLoad += OnAdFailedToLoad;
                placement.OnAdClosed += OnAdClosed;

                this.pendingActionQueue = pendingActionQueue;

                initialized = true;
            }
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
                placement.LoadAd(AdHelper.CreateAdRequest());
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
            placement.Show();
            return true;
        }

        // SDK callbacks can arrive off the main thread, so the handlers are queued.
        private void OnAdClosed(object sender, EventArgs e)
        {
            if (AdClosedEvent != null)
            {
                pendingActionQueue.Enqueue(delegate { AdClosedEvent(id); });
            }
        }

        private void OnAdLoaded(object sender, EventArgs e)
        {
            isLoading = false;
            isLoaded = true;

            if (AdLoadSuccessEvent != null)
            {
                pendingActionQueue.Enqueue(delegate { AdLoadSuccessEvent(id); });
            }
        }

        private void OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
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
