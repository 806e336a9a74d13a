/*
 * Wraps one BannerView, created once by Create, and tracks whether it is loading, loaded and
 * visible. SDK callbacks update these flags right away, but subscriber calls are posted to the
 * shared queue, so the owner runs them in its Update loop. Load sends a request, built by
 * AdHelper.CreateAdRequest, only when the banner is created and not already loading or loaded.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System;
using MIVEFEN.Ads.Internal;
using MIVEFEN.Networking;

namespace MIVEFEN.Ads.Wrappers
{
    public class BannerAdWrapper
    {
        public event System.Action<string> LoadSuccessEvent;
        public event System.Action<string, string> LoadFailEvent;
        public event System.Action<string> ClosedEvent;

        public BannerView placement = null;
        public string id = string.Empty;

        private bool initialized = false;
        private bool isLoading = false;
        private bool isLoaded = false;

        /// <summary>
        /// Starts as true even before Show is called. SetVisibility changes it only after Create
        /// has run.
        /// </summary>
        private bool visible = true;

        private IBlockingQueue<System.Action> pendingActionQueue = null;

        public BannerAdWrapper()
        {
        }
        
        public bool IsInitialized()
        {
            return initialized;
        }

        public void Create(string id, Vector2 size, BannerPosition pos, IBlockingQueue<System.Action> pendingActionQueue)
        {
            // A second call is ignored, so the first id, size, position and queue are kept.
            if(initialized == false)
            {
                this.id = id;
                // The position is cast by numeric value from BannerPosition to the SDK's
                // AdPosition, so the two enums must keep matching values.
                placement = new BannerView(id, new AdSize((int)size.x, (int)size.y), (AdPosition)pos);

                // Called when an ad request has successfully loaded.
                placement.OnAdLoaded += OnAdLoaded;
                // Called when an ad request failed to load.
                placement.OnAdFailedToLoad += OnAdFailedToLoad;
                // Called when the user is about to return to the application after clicking on an ad.
                placement.OnAdClosed += OnAdClosed;

                this.pendingActionQueue = pendingActionQueue;

                initialized = true;
            }
            else
            {
            }
        }

        public bool IsLoading()
        {
            return initialized && isLoading;
        }
        public bool IsLoaded()
        {
            return initialized && isLoaded;
        }

        public bool IsVisible()
        {
            return initialized && visible;
        }

        public void SetVisibility(bool visible)
        {
            if(initialized == false)
            {
                return;
            }

            if(visible)
            {
                placement.Show();
            }
            else
            {
                placement.Hide();
            }

            this.visible = visible;
        }

        public void Load()
        {
            // isLoaded is only ever set in this class. After one successful load, later calls
            // return without making a request.
            if (initialized && IsLoaded() == false && IsLoading() == false)
            {
                isLoading = true;

                placement.LoadAd(AdHelper.CreateAdRequest());
            }
        }

        private void OnAdClosed(object sender, EventArgs e)
        {
            // Main thread actions:
            if (ClosedEvent != null)
            {
                // The id is read when the queued delegate runs, on the consumer's frame, not on
                // the SDK callback's thread.
                pendingActionQueue.Enqueue(delegate { ClosedEvent(id); });
            }
        }

        private void OnAdLoaded(object sender, EventArgs e)
        {
            isLoading = false;
            isLoaded = true;

            // Main thread actions:
            if (LoadSuccessEvent != null)
            {
                pendingActionQueue.Enqueue(delegate { LoadSuccessEvent(id); });
            }
        }

        void OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
        {
            isLoading = false;

            // Main thread actions:
            if (LoadFailEvent != null)
            {
                // The message is computed now, so the queued delegate does not depend on the event
                // args later. Null args become "nullmessage".
                string msg = e != null ? e.Message : "nullmessage";
                pendingActionQueue.Enqueue(delegate { LoadFailEvent(id, msg); });
            }
        }
    }
}
