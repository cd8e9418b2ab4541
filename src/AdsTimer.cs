/*
 * Counts down IngameAdsDelay seconds (60 without an AdsManager), shows an interstitial when it
 * reaches zero, then restarts the countdown.
 */
using UnityEngine;

public class AdsTimer : MonoBehaviour
{
    private float _timer;

    void Start ()
    {
        _timer = AdsManager.Instance? AdsManager.Instance.IngameAdsDelay : 60f;
    }
	
	void Update ()
	{
	    _timer -= Time.deltaTime;

	    if (_timer > 0f)
	    {
	        return;
	    }

	    _timer = AdsManager.Instance ? AdsManager.Instance.IngameAdsDelay : 60f;

        if (AdsManager.Instance)
	    {
	        AdsManager.Instance.ShowInterstitial();
	    }
	}
}
