// Stand-in for the Appodeal Unity plugin API (AppodealAds.Unity.Api.Appodeal): written from its callers in src/.
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Api
{
    /// <summary>
    /// Static entry point. It keeps one client from the project's AppodealAdsClientFactory and
    /// forwards every call to it. adTypes is a bit mask of ad types (the scripts use 1).
    /// </summary>
    public class Appodeal
    {
        private static IAppodealAdsClient _client;

        private static IAppodealAdsClient Client
        {
            get
            {
                if (_client == null) _client = AppodealAdsClientFactory.GetAppodealAdsClient();
                return _client;
            }
        }

        public static void initialize(string appKey, int adTypes)
        {
            Client.initialize(appKey, adTypes);
        }

        public static bool isLoaded(int adTypes)
        {
            return Client.isLoaded(adTypes);
        }

        public static bool show(int adTypes)
        {
            return Client.show(adTypes);
        }
    }
}
