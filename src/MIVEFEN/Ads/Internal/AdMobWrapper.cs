/*
 * Implements IAdSetter by forwarding each call to the AdMobManager singleton. The field
 * initializer reads Instance, so constructing this class creates the manager's GameObject if none
 * exists.
 */
using UnityEngine;

using MIVEFEN.Ads.Internal;

namespace MIVEFEN.Ads.Internal
{
    class AdMobWrapper : IAdSetter
    {
        private AdMobManager adMobManager = AdMobManager.Instance;
        private string TAG = "[AdMobWrapper] ";

        public AdMobWrapper()
        {

        }

        public bool IsRewardedVideoLoaded()
        {
            return adMobManager.IsRewardedVideoLoaded();
        }

        public bool IsInterstitialLoaded()
        {
            return adMobManager.IsInterstitialLoaded();
        }

        public void DestroyBanner()
        {
            adMobManager.DestroyBanner();
        }

        public void LoadBanner()
        {
            adMobManager.LoadBanner();
        }

        public void HideBanner()
        {
            adMobManager.SetBannerVisibility(false);
        }

        /// <summary>
        /// This does nothing; interstitial loading happens through AdMobManager's own load and
        /// retry scheduling.
        /// </summary>
        public void FetchInterstitial()
        {
        }

        public void ShowInterstitial()
        {
            // The entry interstitial is tried first. The in-game one is shown only when the entry
            // ad could not be shown.
            if (adMobManager.TryShowEntryInterstitialAd() == false)
            {
                adMobManager.TryShowInGameInterstitialAd();
            }
        }

        public void FetchRewardedVideo()
        {
        }

        public void ShowRewardedVideo()
        {
            adMobManager.TryShowRewardedVideo();
        }

        public void Init(string appId, string entryInterstitialAdUnitId, string ingameInterstitialAdUnitId, string rewardedVideoAdUnitId, string bannerAdUnitId, string nativeAdUnitId)
        {
            adMobManager.Init(appId, entryInterstitialAdUnitId, ingameInterstitialAdUnitId, rewardedVideoAdUnitId, bannerAdUnitId, nativeAdUnitId);
        }
    }
}
