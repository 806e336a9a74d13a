using GoogleMobileAds.Api;
using System;
using MIVEFEN.Networking;

namespace MIVEFEN.Ads.Wrappers
{
    public class RewardedVideoWrapper
    {
        public event System.Action<string> AdLoadSuccessEvent;
        public event System.Action<string, string> AdLoadFailEvent;
        /// <summary>
        /// The flag tells whether the user watched long enough to earn the reward.
        /// </summary>
        public event System.Action<string, bool> AdClosedEvent;

        public RewardBasedVideoAd placement = null;
        public string id = string.Empty;

        private bool initialized = false;
        private bool isLoading = false;
        private bool isLoaded = false;
        private bool rewardEarned = false;

        private IBlockingQueue<System.Action> pendingActionQueue = null;

        public void Create(string id, IBlockingQueue<System.Action> pendingActionQueue)
        {
            // A second Create is ignored, so the id is fixed by the first call.
            if (initialized == false)
            {
                this.id = id;
                placement = RewardBasedVideoAd.Instance;

                placement.OnAdLoaded += OnAdLoaded;
                placement.OnAdFailedToLoad += OnAdFailedToLoad;
                placement.OnAdRewarded += OnAdRewarded;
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
        /// Ignores calls while a load is pending or a video waits to be shown.
        /// </summary>
        public void Load()
        {
            if (initialized && isLoaded == false && isLoading == false)
            {
                isLoading = true;
                placement.LoadAd(AdHelper.CreateAdRequest(), id);
            }
        }

        /// <summary>
        /// A shown video is spent, so the next Load requests a fresh one.
        /// </summary>
        public bool TryShow()
        {
            if (IsLoaded() == false)
            {
                return false;
            }
            isLoaded = false;
            rewardEarned = false;
            placement.Show();
            return true;
        }

        private void OnAdRewarded(object sender, Reward e)
        {
            rewardEarned = true;
        }

        // SDK callbacks can arrive off the main thread, so the handlers are queued.
        private void OnAdClosed(object sender, EventArgs e)
        {
            if (AdClosedEvent != null)
            {
                bool earned = rewardEarned;
                pendingActionQueue.Enqueue(delegate { AdClosedEvent(id, earned); });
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
