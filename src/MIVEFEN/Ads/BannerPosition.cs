namespace MIVEFEN.Ads
{
    /// <summary>
    /// Numbered as GoogleMobileAds.Api.AdPosition, since BannerAdWrapper casts one to the other.
    /// </summary>
    public enum BannerPosition
    {
        Top = 0,
        Bottom = 1
    }
}
