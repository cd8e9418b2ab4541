/*
 * Supplies the ad client for the Unity layer; every call builds a new Android client.
 */
using AppodealAds.Unity.Android;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity
{
    internal class AppodealAdsClientFactory
    {
        internal static IAppodealAdsClient GetAppodealAdsClient()
        {
            return new AppodealAds.Unity.Android.AndroidAppodealClient();
        }
    }
}
