/*
 * Wraps one SDK InterstitialAd. Create builds the ad once, wires its load, failure and closed
 * callbacks, and passes the id and queue to the base class, whose Load and TryShow reach the SDK
 * through Request and Show. Closing is reported through AdClosedEvent, queued like the load
 * events.
 */
using GoogleMobileAds.Api;
using System;
using MIVEFEN.Networking;

namespace MIVEFEN.Ads.Wrappers
{
    public class InterstitialAdWrapper : FullScreenAdWrapper
    {
        public event System.Action<string> AdClosedEvent;

        public InterstitialAd placement = null;
        /// <summary>
        /// Set by the manager once this placement's ad was shown and closed.
        /// </summary>
        public bool wasUsed = false;

        public void Create(string id, IBlockingQueue<System.Action> pendingActionQueue)
        {
            // A second call changes nothing, so the first id and queue stay in place.
            if (initialized == false)
            {
                placement = new InterstitialAd(id);

                placement.OnAdLoaded += OnAdLoaded;
                placement.OnAdFailedToLoad += OnAdFailedToLoad;
                placement.OnAdClosed += OnAdClosed;

                // Initialize comes last, so the base class counts the wrapper as usable only once
                // the placement and its handlers exist.
                Initialize(id, pendingActionQueue);
            }
        }

        protected override void Request(AdRequest request)
        {
            placement.LoadAd(request);
        }

        protected override void Show()
        {
            placement.Show();
        }

        private void OnAdClosed(object sender, EventArgs e)
        {
            if (AdClosedEvent != null)
            {
                pendingActionQueue.Enqueue(delegate { AdClosedEvent(id); });
            }
        }
    }
}
