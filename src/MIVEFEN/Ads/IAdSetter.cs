/*
 * The calls the game makes on an ad network. Program uses it through AdMobWrapper: one Init with
 * the app id and five ad unit ids, then loading, showing and checking ads.
 */
namespace MIVEFEN.Ads
{
    /// <summary>
    /// What the game asks of an ad network.
    /// </summary>
    public interface IAdSetter
    {
        void Init(string appId, string entryInterstitialAdUnitId, string ingameInterstitialAdUnitId, string rewardedVideoAdUnitId, string bannerAdUnitId, string nativeAdUnitId);

        bool IsRewardedVideoLoaded();
        bool IsInterstitialLoaded();

        void LoadBanner();
        void HideBanner();
        void DestroyBanner();

        void FetchInterstitial();
        void ShowInterstitial();
        void FetchRewardedVideo();
        void ShowRewardedVideo();
    }
}
