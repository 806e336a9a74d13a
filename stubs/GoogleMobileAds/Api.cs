// Stand-in for the Google Mobile Ads Unity plugin (the generation with MobileAds.Initialize(appId),
// AdRequest.Builder, BannerView, InterstitialAd and RewardBasedVideoAd), written from what the
// game's ad wrappers call. No network and no ad server: a request for a well-formed ad unit id
// (ca-app-pub-<digits>/<digits>) loads at once, any other fails with a message, and so does every
// request while the device reports no network. Showing an ad closes it at once. It keeps what it
// was asked, for the host and the tests to read.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static string appId;

        public static void Initialize(string appId)
        {
            MobileAds.appId = appId;
        }
    }

    public class AdRequest
    {
        public readonly List<string> testDevices = new List<string>();
        public readonly Dictionary<string, string> extras = new Dictionary<string, string>();

        public class Builder
        {
            readonly AdRequest request = new AdRequest();

            public Builder AddTestDevice(string deviceId)
            {
                request.testDevices.Add(deviceId);
                return this;
            }

            public Builder AddExtra(string key, string value)
            {
                request.extras[key] = value;
                return this;
            }

            public AdRequest Build()
            {
                return request;
            }
        }
    }

    public class AdSize
    {
        public readonly int width, height;

        public AdSize(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public enum AdPosition
    {
        Top,
        Bottom
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
    }

    /// <summary>What every ad kind shares: the load, its events and what was asked.</summary>
    public abstract class Ad
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;

        public string adUnitId;
        /// <summary>The last request and how many were made.</summary>
        public AdRequest request;
        public int requests;
        protected bool loaded;

        protected void Load(string adUnitId, AdRequest request)
        {
            this.adUnitId = adUnitId;
            this.request = request;
            requests++;
            string error = Application.internetReachability == NetworkReachability.NotReachable ? "Network Error"
                : Regex.IsMatch(adUnitId ?? "", @"^ca-app-pub-\d+/\d+$") ? null : "Invalid ad unit id: " + adUnitId;
            loaded = error == null;
            if (loaded)
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            else
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = error });
        }

        /// <summary>Closes the ad's full screen, as the user does after an ad or a click.</summary>
        public void Close()
        {
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class BannerView : Ad
    {
        public static BannerView lastCreated;
        public readonly AdSize size;
        public readonly AdPosition position;
        public bool visible;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.adUnitId = adUnitId;
            size = adSize;
            this.position = position;
            lastCreated = this;
        }

        public void LoadAd(AdRequest request)
        {
            Load(adUnitId, request);
        }

        public void Show()
        {
            visible = true;
        }

        public void Hide()
        {
            visible = false;
        }
    }

    /// <summary>A shown interstitial is spent; the next LoadAd fetches a new one.</summary>
    public class InterstitialAd : Ad
    {
        /// <summary>The ad unit ids of the interstitials shown, in order.</summary>
        public static readonly List<string> shown = new List<string>();

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            Load(adUnitId, request);
        }

        public void Show()
        {
            if (!loaded)
                return;
            loaded = false;
            shown.Add(adUnitId);
            Close();
        }
    }

    /// <summary>One rewarded video for the app; Show grants the reward, then closes.</summary>
    public class RewardBasedVideoAd : Ad
    {
        public static readonly RewardBasedVideoAd Instance = new RewardBasedVideoAd();

        public event EventHandler<Reward> OnAdRewarded;

        /// <summary>Not a plugin API: set, the next videos close without a reward, as a user who skips them.</summary>
        public bool userSkips;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            Load(adUnitId, request);
        }

        public void Show()
        {
            if (!loaded)
                return;
            loaded = false;
            if (!userSkips)
                OnAdRewarded?.Invoke(this, new Reward());
            Close();
        }
    }
}
