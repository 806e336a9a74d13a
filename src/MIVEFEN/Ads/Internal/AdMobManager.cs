/*
 * The concrete AdMob singleton. It keeps the banner unit id from Init for a later LoadBanner call,
 * forwards initialization to the base class, and reports an interstitial as loaded when either
 * placement has one cached.
 */
using UnityEngine;
using GoogleMobileAds.Api;

using MIVEFEN.Ads.Internal;

namespace MIVEFEN.Ads.Internal
{
    class AdMobManager : AdMobBase<AdMobManager>
    {
        private string bannerAdUnitId = string.Empty;

        public AdMobManager()
        {

        }

        public void Init(string appId,
                         string entryInterstitialAdUnitId,
                         string ingameInterstitialAdUnitId,
                         string rewardedVideoAdUnitId,
                         string bannerAdUnitId,
                         string nativeAdUnitId)
        {
            this.bannerAdUnitId = bannerAdUnitId;

            InitInternal(appId, entryInterstitialAdUnitId,
                        ingameInterstitialAdUnitId,
                        rewardedVideoAdUnitId,
                        bannerAdUnitId, nativeAdUnitId);
        }

        public bool IsRewardedVideoLoaded()
        {
            return IsRewardedVideoCached();
        }

        public bool IsInterstitialLoaded()
        {
            return IsEntryInterstitialCached()
                || IsGameInterstitialCached();
        }

        public bool TryShowEntryInterstitialAd()
        {
            return TryShowEntryInterstitial();
        }

        public bool TryShowInGameInterstitialAd()
        {
            return TryShowGameInterstitial();
        }

        public void LoadBanner()
        {
            // Gated by the shared flags in AdHelper. When it passes, it creates a standard 320x50
            // banner at the bottom of the screen and makes it visible.
            if (AdHelper.bannerInitialized == false
                && AdHelper.bannerIsLoading == false)
            {
                InitBanner(bannerAdUnitId, new Vector2(320, 50), BannerPosition.Bottom);
                SetBannerVisibility(true);
            }
        }
    }
}
