using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Results come back only through the two events; LoadAd itself returns nothing.
    /// </summary>
    public interface IAdLoaderClient
    {
        // EventHandler indicating how the AdLoader failed to load an ad.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // EventHandler indicating that a Custom template ad has loaded.
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        // Request an ad for the given |request|.
        void LoadAd(AdRequest request);
    }
}
