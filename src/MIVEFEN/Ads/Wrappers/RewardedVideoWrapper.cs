/*
 * Wraps the SDK's shared RewardBasedVideoAd for one ad unit id. Create wires its callbacks once,
 * and Request passes the id with every load. OnAdRewarded records whether this viewing earned the
 * reward so that OnAdClosed can report it.
 */
using GoogleMobileAds.Api;
using System;
using MIVEFEN.Networking;

namespace MIVEFEN.Ads.Wrappers
{
    public class RewardedVideoWrapper : FullScreenAdWrapper
    {
        /// <summary>
        /// The flag tells whether the user watched long enough to earn the reward.
        /// </summary>
        public event System.Action<string, bool> AdClosedEvent;

        public RewardBasedVideoAd placement = null;

        private bool rewardEarned = false;

        public void Create(string id, IBlockingQueue<System.Action> pendingActionQueue)
        {
            if (initialized == false)
            {
                // The placement is one object shared by the app, so the ad unit id travels with
                // each LoadAd call rather than in a constructor.
                placement = RewardBasedVideoAd.Instance;

                placement.OnAdLoaded += OnAdLoaded;
                placement.OnAdFailedToLoad += OnAdFailedToLoad;
                placement.OnAdRewarded += OnAdRewarded;
                placement.OnAdClosed += OnAdClosed;

                Initialize(id, pendingActionQueue);
            }
        }

        protected override void Request(AdRequest request)
        {
            placement.LoadAd(request, id);
        }

        protected override void Show()
        {
            // The flag is reset for every showing, so a reward from an earlier viewing is never
            // reported for this one.
            rewardEarned = false;
            placement.Show();
        }

        private void OnAdRewarded(object sender, Reward e)
        {
            rewardEarned = true;
        }

        private void OnAdClosed(object sender, EventArgs e)
        {
            if (AdClosedEvent != null)
            {
                // The flag is copied now because the queued delegate runs later, and a new Show
                // could reset rewardEarned before then.
                bool earned = rewardEarned;
                pendingActionQueue.Enqueue(delegate { AdClosedEvent(id, earned); });
            }
        }
    }
}
