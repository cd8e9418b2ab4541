using System.Collections;
using AppodealAds.Unity.Api;
using UnityEngine;
using UnityEngine.Advertisements;

[RequireComponent(typeof(AdsLoader))]
public class AdsManager : MonoBehaviour
{
    public static AdsManager Instance;

    public string AppodealId;
    public string UnityId;
    public bool UnityTestMode;

    public float IngameAdsDelay = 60f;
    public float AdsReadyInitTimeout = 30f;

    private AdsLoader _loader;
    
    private const float FirstAdsInitTimeout = 10f;
    private float _adsTimer;

    private bool _adsReady;

    private RewardedAdPanelScript _lastRequester;

    public bool AdsReady
    {
        get { return _adsReady; }
    }

    void Awake()
    {
        // The first instance survives scene loads. Later copies destroy themselves, so Instance
        // always points to the original.
        if (!Instance)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            _loader = GetComponent<AdsLoader>();
            // This runs in Awake, so the loader has its timeout before Start begins
            // initialization.
            _loader.SetTimeout(AdsReadyInitTimeout);
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        // A duplicate is destroyed in Awake but its Start still runs, without a loader.
        if (Instance != this)
            return;

        if (Application.isEditor)
        {
            UnityTestMode = true;
        }

        if (_loader.InitializeAdsLoading(UnityId, UnityTestMode))
        {
            StartCoroutine(WaitForUnityReady());
        }
        else
        {
            // The loader refused to start, so the loading bar is filled at once and the menu is
            // not left waiting.
            MenuManager.Instance.SetLoadingProgress(1f);
        }

        Appodeal.initialize(AppodealId, 1);
    }

    private IEnumerator WaitForUnityReady()
    {
        _adsTimer = FirstAdsInitTimeout;
        while (!Advertisement.isInitialized || !Advertisement.IsReady())
        {
            _adsTimer -= Time.deltaTime;
            // Progress is elapsed time over the fixed 10 s budget. After 2.5 s it reports 0.25.
            // Once the timer reaches zero the value is 1 or a bit more.
            MenuManager.Instance.SetLoadingProgress((FirstAdsInitTimeout - _adsTimer) / FirstAdsInitTimeout);
            if (_adsTimer <= 0f)
            {
                // On timeout ads are still marked ready, and the full budget is logged as the init
                // time.
                _adsReady = true;

                if (AnalyticManager.Instance)
                {
                    AnalyticManager.Instance.UnityInitTime(FirstAdsInitTimeout);
                }

                yield break;
            }
            yield return new WaitForEndOfFrame();
        }
        _adsReady = true;

        if (AnalyticManager.Instance)
        {
            AnalyticManager.Instance.UnityInitTime(FirstAdsInitTimeout - _adsTimer);
        }

        MenuManager.Instance.SetLoadingProgress(1f);
    }

    public void ShowInterstitial()
    {
        if (Appodeal.isLoaded(1))
        {
            Appodeal.show(1);
            if (AnalyticManager.Instance)
            {
                AnalyticManager.Instance.InterstitialShown();
            }
        }
        else
        {
            if (AnalyticManager.Instance)
            {
                AnalyticManager.Instance.InterstitialNotReady();
            }
        }
    }

    public void ShowRewardedVideo(RewardedAdPanelScript requester)
    {
        // The result callback rewards this panel. A later call replaces it before an earlier video
        // finishes.
        _lastRequester = requester;

        var options = new ShowOptions();
        options.resultCallback = HandleShowResult;

        if (Advertisement.IsReady("rewardedVideo"))
        {
            Advertisement.Show("rewardedVideo", options);
        }
        else
        {
            if(AnalyticManager.Instance)
            {
                // The reason checks mirror the loader's checks, and only the first match is
                // logged.
                if (!Advertisement.isSupported)
                {
                    AnalyticManager.Instance.RewardNotReady("Not supported");
                }
                else if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    AnalyticManager.Instance.RewardNotReady("No internet");
                }
                else if (!Advertisement.isInitialized)
                {
                    AnalyticManager.Instance.RewardNotReady("Unity not initialized");
                }
                else
                {
                    AnalyticManager.Instance.RewardNotReady("Not loaded?");
                }
            }
        }
    }

    void HandleShowResult(ShowResult result)
    {
        // Only a finished video gives the reward. Skipped or failed shows give nothing.
        switch (result)
        {
            case ShowResult.Finished:
                _lastRequester.OnVideoFinished();
                if (AnalyticManager.Instance)
                {
                    AnalyticManager.Instance.RewardFinished();
                }
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                break;
        }
    }
}
