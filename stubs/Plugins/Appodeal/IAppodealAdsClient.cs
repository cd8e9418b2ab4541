// Stand-in for the Appodeal Unity plugin's client interface (AppodealAds.Unity.Common): written from its callers in src/.
namespace AppodealAds.Unity.Common
{
    public interface IAppodealAdsClient
    {
        void initialize(string appKey, int adTypes);
        bool isLoaded(int adTypes);
        bool show(int adTypes);
    }
}
