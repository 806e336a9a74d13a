/*
 * Drives the ad wrapper through its interstitial, rewarded video and banner flows on a stepped
 * frame loop. It checks what was loaded, shown, failed and retried through the manager's static
 * events and the state the ad types record. A static constructor hooks every event once to a
 * shared list. Each test's constructor first runs frames so work scheduled by an earlier test
 * finishes, then clears that list and the record of shown interstitials. Init then builds a new
 * wrapper with distinct unit ids. Setting reachability to NotReachable forces failed loads, and
 * retry timing is checked by how many seconds of frames pass before a load succeeds.
 */
using System.Collections.Generic;
using System.Linq;
using GoogleMobileAds.Api;
using MIVEFEN.Ads;
using MIVEFEN.Ads.Internal;
using UnityEngine;
using Xunit;

/// <summary>
/// The ad manager is one persistent object for the whole run, as in the game: each test Inits it
/// again, after frames that let what an earlier test scheduled run out.
/// </summary>
public class AdsTests : SceneTest
{
    /// <summary>
    /// Distinct unit ids, so the shown list and the banner's id tell which slot was used.
    /// </summary>
    const string Entry = "ca-app-pub-1000000000000000/1";
    const string InGame = "ca-app-pub-1000000000000000/2";
    const string Banner = "ca-app-pub-1000000000000000/4";

    /// <summary>
    /// Static because the handlers are attached once in the static constructor and never detached;
    /// entries arrive in firing order, so asserts compare whole sequences.
    /// </summary>
    static readonly List<string> events = new List<string>();

    /// <summary>
    /// Runs once for the class, so each event gets exactly one handler; subscribing in the instance
    /// constructor would add a handler per test and record each event several times.
    /// </summary>
    static AdsTests()
    {
        AdMobManager.onInterstitialReceivedEvent += () => events.Add("interstitial received");
        AdMobManager.onInterstitialReceiveFailedEvent += () => events.Add("interstitial failed");
        AdMobManager.onInterstitialDismissedEvent += () => events.Add("interstitial dismissed");
        AdMobManager.onRewardedVideoReceivedEvent += () => events.Add("video received");
        AdMobManager.onRewardedVideoReceiveFailedEvent += () => events.Add("video failed");
        AdMobManager.onRewardedVideoDismissedEvent += () => events.Add("video dismissed");
        AdMobManager.onRewardedVideoReceivedRewardEvent += () => events.Add("reward");
        AdMobManager.onRewardedVideoFailedReceiveRewardEvent += () => events.Add("no reward");
        AdMobManager.onBannerReceivedEvent += () => events.Add("banner received");
        AdMobManager.onBannerReceiveFailedEvent += () => events.Add("banner failed");
        AdMobManager.onBannerHideEvent += () => events.Add("banner closed");
    }

    public AdsTests()
    {
        // Runs 13 s of frames at 0.1 s steps so that reloads and retries scheduled by an earlier
        // test fire now, not inside this one. The failed-load test alone waits about 10 s for a
        // retry. The clears must follow, or those late events would land in the list.
        FrameLoop.Run(13, 0.1f);
        events.Clear();
        InterstitialAd.shown.Clear();
    }

    /// <summary>
    /// Each test calls this first; the loads it starts are reported only on later frames, as the
    /// interstitial test's first two steps show.
    /// </summary>
    static IAdSetter Init()
    {
        IAdSetter ads = new AdMobWrapper();
        ads.Init("ca-app-pub-1000000000000000~1", Entry, InGame, "ca-app-pub-1000000000000000/3", Banner, "");
        return ads;
    }

    [Fact]
    public void SettingsAreSavedAndReadBack()
    {
        // Any stored string other than the one for the non-default source reads back as adMob.
        AdHelper.MediationSrc = AdHelper.MediationSource.heyzap;
        Assert.Equal(AdHelper.MediationSource.heyzap, AdHelper.MediationSrc);
        PlayerPrefs.SetString("mediationSource", "other");
        Assert.Equal(AdHelper.MediationSource.adMob, AdHelper.MediationSrc);

        // The lowercase "pg" still reads as PG, and an unknown string also reads as PG rather than
        // None.
        PlayerPrefs.SetString("adContentFiltering", "pg");
        Assert.Equal(AdHelper.AdContentFiltering.PG, AdHelper.AdContentFilteringVal);
        PlayerPrefs.SetString("adContentFiltering", "unknown");
        Assert.Equal(AdHelper.AdContentFiltering.PG, AdHelper.AdContentFilteringVal);
        // Put back to None because the stored setting outlives this test.
        AdHelper.AdContentFilteringVal = AdHelper.AdContentFiltering.None;

        // The array round-trips by value, and null reads back as null, not as an empty array.
        AdHelper.AppVersionNoAds = new[] { 3, 5 };
        Assert.Equal(new[] { 3, 5 }, AdHelper.AppVersionNoAds);
        AdHelper.AppVersionNoAds = null;
        Assert.Null(AdHelper.AppVersionNoAds);
    }

    [Fact]
    public void DeviceReachabilityAndScreenSize()
    {
        // NotReachable gives false; LAN reachability gives true.
        Application.internetReachability = NetworkReachability.NotReachable;
        Assert.False(AdHelper.IsConnected());
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Assert.True(AdHelper.IsConnected());

        // An unknown dpi counts as 170: 1020x1360 px is 6x8 inches, a 10 inch tablet.
        Screen.dpi = 0;
        Screen.width = 1020;
        Screen.height = 1360;
        Assert.Equal(10f, AdHelper.GetScreenInchSize(), 3);
        Assert.True(AdHelper.IsTablet());
        // At 170 dpi, 720 px is about 678 dp wide. That is too narrow even though the screen is
        // still about 9 inches across the diagonal, so the tablet check depends on more than
        // diagonal size.
        Screen.width = 720;
        Assert.False(AdHelper.IsTablet());
        // At 340 dpi, 1020x1360 is 3x4 inches: a 5 inch screen only 480 dp wide.
        Screen.dpi = 340;
        Screen.width = 1020;
        Assert.False(AdHelper.IsTablet());
        // A 7 inch tablet of 1200x1920 px at 323 dpi is only 594 dp wide in portrait.
        Screen.dpi = 323;
        Screen.width = 1200;
        Screen.height = 1920;
        Assert.False(AdHelper.IsTablet());
    }

    [Fact]
    public void InterstitialShowsTheEntryAdFirstThenTheInGameOneAndReloadsItAfterAClose()
    {
        // Both of Init's loads are reported within two frames, the interstitial before the video.
        IAdSetter ads = Init();
        FrameLoop.Step(0.02f);
        FrameLoop.Step(0.02f);
        Assert.Equal(new[] { "interstitial received", "video received" }, events);

        // After this and one more step, the first show uses the entry unit, as the shown list
        // checked below starts with Entry.
        AdMobManager.Instance.MarkLoaderFinished();
        FrameLoop.Step(0.02f);
        events.Clear();
        // Showing raises no event by itself; the dismissal arrives on the next frame.
        ads.ShowInterstitial();
        Assert.Empty(events);
        FrameLoop.Step(0.02f);
        Assert.Equal(new[] { "interstitial dismissed" }, events);

        // The second show uses the in-game unit, and right after a show the interstitial reports
        // not loaded.
        ads.ShowInterstitial();
        Assert.Equal(new[] { Entry, InGame }, InterstitialAd.shown);
        Assert.False(ads.IsInterstitialLoaded());
        // 2.1 s of frames are enough for the reload that follows a show.
        FrameLoop.Run(2.1f);
        Assert.True(ads.IsInterstitialLoaded());
        ads.ShowInterstitial();
        Assert.Equal(InGame, InterstitialAd.shown.Last());
    }

    [Fact]
    public void RewardedVideoReportsRewardOrNoRewardAndReloads()
    {
        IAdSetter ads = Init();
        // 0.1 s of frames are enough for Init's video load.
        FrameLoop.Run(0.1f);
        Assert.True(ads.IsRewardedVideoLoaded());
        events.Clear();

        // Dismissal is reported before the reward, both on the frame after the show, and the video
        // then needs a reload.
        ads.ShowRewardedVideo();
        FrameLoop.Step(0.02f);
        Assert.Equal(new[] { "video dismissed", "reward" }, events);
        Assert.False(ads.IsRewardedVideoLoaded());
        FrameLoop.Run(2.1f);
        Assert.True(ads.IsRewardedVideoLoaded());

        events.Clear();
        // userSkips makes the next show end without a reward. The finally clears it because this
        // single video instance is shared by every test.
        RewardBasedVideoAd.Instance.userSkips = true;
        try
        {
            ads.ShowRewardedVideo();
            FrameLoop.Step(0.02f);
        }
        finally
        {
            RewardBasedVideoAd.Instance.userSkips = false;
        }
        Assert.Equal(new[] { "video dismissed", "no reward" }, events);
    }

    [Fact]
    public void FailedLoadsAreRetriedTheInterstitialAsTheInGameOne()
    {
        // With no connection during Init, 2.5 s of frames give one failure for each load, and no
        // retry has succeeded yet.
        Application.internetReachability = NetworkReachability.NotReachable;
        IAdSetter ads = Init();
        FrameLoop.Run(2.5f);
        // Reachability is restored before a retry comes due, so a retry within the next 10.5 s
        // loads both ads.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Assert.Equal(new[] { "interstitial failed", "video failed" }, events);
        Assert.False(ads.IsInterstitialLoaded());

        FrameLoop.Run(10.5f);
        Assert.True(ads.IsRewardedVideoLoaded());
        Assert.True(ads.IsInterstitialLoaded());
        // A retried interstitial uses the in-game unit, so the entry ad is never shown here.
        ads.ShowInterstitial();
        Assert.Equal(new[] { InGame }, InterstitialAd.shown);
    }

    [Fact]
    public void BannerIsRequestedAsSetShownHiddenRetriedAndDetached()
    {
        IAdSetter ads = Init();
        FrameLoop.Run(0.1f);
        events.Clear();
        // Test mode and the T filter are set so the request's test devices and content rating
        // extra can be checked. The finally restores both because they are static.
        AdHelper.testModeEnabled = true;
        AdHelper.AdContentFilteringVal = AdHelper.AdContentFiltering.T;
        try
        {
            // The first request is made offline and its failure is reported on the next frame.
            Application.internetReachability = NetworkReachability.NotReachable;
            ads.LoadBanner();
            FrameLoop.Step(0.02f);
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Assert.Equal(new[] { "banner failed" }, events);

            // About 10 s later the banner is requested again on the same view, which then counts
            // two requests and reports a receipt.
            FrameLoop.Run(10.1f);
            BannerView view = BannerView.lastCreated;
            Assert.Equal(new[] { "banner failed", "banner received" }, events);
            Assert.Equal(2, view.requests);
            Assert.Equal(Banner, view.adUnitId);
            // The view is created at 320x50 at the bottom, and it is visible once received.
            Assert.Equal(new[] { 320, 50 }, new[] { view.size.width, view.size.height });
            Assert.Equal(AdPosition.Bottom, view.position);
            Assert.True(view.visible);
            Assert.Equal(AdHelper.testDevices, view.request.testDevices);
            // The T filter reaches the request as the max_ad_content_rating extra "T".
            Assert.Equal("T", view.request.extras["max_ad_content_rating"]);

            // Hiding changes only visibility; a close on the hidden view still reports banner
            // closed.
            ads.HideBanner();
            Assert.False(view.visible);
            events.Clear();
            view.Close();
            FrameLoop.Step(0.02f);
            Assert.Equal(new[] { "banner closed" }, events);

            // After DestroyBanner, a close on the old view raises no event at all.
            ads.DestroyBanner();
            events.Clear();
            view.Close();
            FrameLoop.Step(0.02f);
            Assert.Empty(events);
        }
        finally
        {
            AdHelper.testModeEnabled = false;
            AdHelper.AdContentFilteringVal = AdHelper.AdContentFiltering.None;
        }
    }
}
