/*
 * Starts Unity Ads initialization after checking that ads are supported, that the device has
 * internet, and that Unity Ads is not already initialized. Each refusal is reported to analytics
 * when an analytics instance exists. On success it stores the id and test flag and starts a
 * coroutine. That coroutine polls each frame for a ready rewarded placement, and once the timeout
 * from SetTimeout runs out it calls the initializer again with the stored values.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsLoader : MonoBehaviour
{
    public void SetTimeout(float timeout)
    {
        _initTimeout = timeout;
    }

    private float _initTimeout;
    private string _unityId;
    private bool _testMode;

    /// <summary>
    /// Returns true only when initialization was actually started, and false in each of the three
    /// refusal cases.
    /// </summary>
    public bool InitializeAdsLoading(string unityId, bool testMode)
    {
        if (!Advertisement.isSupported)
        {
            if (AnalyticManager.Instance)
            {
                AnalyticManager.Instance.UnityAdsFailedToInit("Not supported");
            }
            return false;
        }

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            if (AnalyticManager.Instance)
            {
                AnalyticManager.Instance.UnityAdsFailedToInit("No internet");
            }
            return false;
        }

        if (Advertisement.isInitialized)
        {
            if (AnalyticManager.Instance)
            {
                AnalyticManager.Instance.UnityAdsFailedToInit("Already inited");
            }
            return false;
        }

        _unityId = unityId;
        _testMode = testMode;

        Advertisement.Initialize(unityId, testMode);

        // Stopping earlier coroutines keeps a single wait loop alive, including when the loop's
        // own retry calls back into this method.
        StopAllCoroutines();
        StartCoroutine(WaitForUnityReady());
        return true;
    }

    private IEnumerator WaitForUnityReady()
    {
        // With a timeout of 0 the loop body never runs, and the retry below happens in the same
        // frame.
        float timer = _initTimeout;
        while (timer > 0)
        {
            if (Advertisement.IsReady("rewardedVideo"))
            {
                yield break;
            }
            timer -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        InitializeAdsLoading(_unityId, _testMode);
    }
}
