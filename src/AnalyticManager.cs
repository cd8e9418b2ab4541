/*
 * Reports gameplay, ad and reward events to the AppMetrica reporter, with parameters packed in a
 * Hashtable. One instance persists across scenes; any later copy destroys itself, and only the
 * kept one reports the first scene load and records when the session started. Session length and
 * total fly time are sorted into labelled buckets and sent when the kept instance is disabled.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;

public class AnalyticManager : MonoBehaviour
{
    public static AnalyticManager Instance;

    private DateTime _startTime;
    private float _flyTimeSec = 0f;

    /// <summary>
    /// Bucket labels indexed 0 to 9 by ReportSessionTime and ReportFlyTime; the order must match
    /// their threshold chains.
    /// </summary>
    private readonly string[] _timeIntervals = new string[]
    {
        "0", "1-9", "10-29", "30-59", "1m-5m", "5m-10m", "10m-30m", "30m-60m", "60m-120m", ">120m"
    };

    private void Awake()
    {
        // The first instance to wake becomes the shared one; a copy loaded with a later scene
        // destroys itself.
        if (!Instance)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        // A duplicate may still run Start before its deferred destruction, so it is kept from
        // reporting.
        if (Instance == this)
        {
            FirstSceneLoaded();
            _startTime = DateTime.Now;
        }
    }

    public void InterstitialShown()
    {
        AppMetrica.Instance.ReportEvent("Interstitial shown");
    }

    public void InterstitialNotReady()
    {
        Hashtable eventParams = new Hashtable();
        // The flag is true whenever the device has any network route, whether carrier data or
        // local network.
        eventParams.Add("Internet reachability", (Application.internetReachability != NetworkReachability.NotReachable));
        AppMetrica.Instance.ReportEvent("Interstitial not ready", eventParams);
    }

    public void UnityAdsFailedToInit(string reason)
    {
        Hashtable eventParams = new Hashtable();
        eventParams.Add("Reason", reason);
        AppMetrica.Instance.ReportEvent("UnityAds failed to init", eventParams);
    }

    public void RewardPanelShown(RewardPanelTypes type)
    {
        Hashtable eventParams = new Hashtable();
        eventParams.Add("Reward type", type.ToString());
        AppMetrica.Instance.ReportEvent("Reward panel shown", eventParams);
    }

    public void RewardRequested(RewardPanelTypes type)
    {
        Hashtable eventParams = new Hashtable();
        eventParams.Add("Reward type", type.ToString());
        AppMetrica.Instance.ReportEvent("Reward requested", eventParams);
    }

    public void RewardFinished()
    {
        AppMetrica.Instance.ReportEvent("Reward finished");
    }

    public void RewardNotReady(string reason)
    {
        Hashtable eventParams = new Hashtable();
        eventParams.Add("Reason", reason);
        AppMetrica.Instance.ReportEvent("Reward not ready", eventParams);
    }

    public void UnityInitTime(float time)
    {
        // The cast truncates toward zero: 3.9 seconds is sent as 3.
        int seconds = (int)time;
        Hashtable eventParams = new Hashtable();
        eventParams.Add("Time", seconds);
        AppMetrica.Instance.ReportEvent("Unity init time", eventParams);
    }

    private void FirstSceneLoaded()
    {
        AppMetrica.Instance.ReportEvent("First scene loaded");
    }

    public void GameStarted()
    {
        AppMetrica.Instance.ReportEvent("Game scene loaded");
    }

    public void LevelUp(int level)
    {
        Hashtable eventParams = new Hashtable();
        eventParams.Add("Level", level);
        AppMetrica.Instance.ReportEvent("Levelup", eventParams);
    }

    public void PlayerDie()
    {
        AppMetrica.Instance.ReportEvent("Player die");
    }

    public void PlayerDieFromWater()
    {
        AppMetrica.Instance.ReportEvent("Player die from water");
    }

    public void RestartClicked()
    {
        AppMetrica.Instance.ReportEvent("Restart clicked");   
    }

    public void HidObjFound(int count)
    {
        Hashtable eventParams = new Hashtable();
        eventParams.Add("Total found", count);
        AppMetrica.Instance.ReportEvent("Hidden objects found", eventParams);
    }

    public void CavePlaceSelected(string placeName)
    {
        Hashtable eventParams = new Hashtable();
        eventParams.Add("Name", placeName);
        AppMetrica.Instance.ReportEvent("Cave place selected", eventParams);
    }

    public void ShopTypeSelected(string typeName)
    {
        Hashtable eventParams = new Hashtable();
        eventParams.Add("Type", typeName);
        AppMetrica.Instance.ReportEvent("Shop type selected", eventParams);
    }

    public void ShopItemBought(string itemName)
    {
        Hashtable eventParams = new Hashtable();
        eventParams.Add("Name", itemName);
        AppMetrica.Instance.ReportEvent("Shop item bought", eventParams);
    }

    private void IngameTime(string timeInterval)
    {
        Hashtable eventParams = new Hashtable();
        eventParams.Add("Ingame time", timeInterval);
        AppMetrica.Instance.ReportEvent("Game session time", eventParams);
    }

    private void FlyTime(string flyInterval)
    {
        Hashtable eventParams = new Hashtable();
        eventParams.Add("Fly time", flyInterval);
        AppMetrica.Instance.ReportEvent("Fly session time", eventParams);
    }

    /// <summary>
    /// The thresholds are checked in order: 45 seconds passes 29 and stays within 60, giving index
    /// 3 and the label "30-59"; 0 or less gives "0", and above 7200 gives "&gt;120m".
    /// </summary>
    public void ReportSessionTime(float timeSec)
    {
        int interval = 0;

        if (timeSec <= 0f)              interval = 0;
        else if (0f < timeSec && timeSec <= 9f)         interval = 1;
        else if (9f < timeSec && timeSec <= 29f)        interval = 2;
        else if (29f < timeSec && timeSec <= 60f)       interval = 3;
        else if (60f < timeSec && timeSec <= 300f)      interval = 4;
        else if (300f < timeSec && timeSec <= 600f)     interval = 5;
        else if (600f < timeSec && timeSec <= 1800f)    interval = 6;
        else if (1800f < timeSec && timeSec <= 3600f)   interval = 7;
        else if (3600f < timeSec && timeSec <= 7200f)   interval = 8;
        else interval = 9;

        IngameTime(_timeIntervals[interval]);
    }

    /// <summary>
    /// Accumulates fly time across the session; the total is only sent from OnDisable.
    /// </summary>
    public void AddFlyTime(float timeSec)
    {
        _flyTimeSec += timeSec;
    }

    private void ReportFlyTime(float timeSec)
    {
        int interval = 0;

        if (timeSec <= 0f)              interval = 0;
        else if (0f < timeSec && timeSec <= 9f)         interval = 1;
        else if (9f < timeSec && timeSec <= 29f)        interval = 2;
        else if (29f < timeSec && timeSec <= 60f)       interval = 3;
        else if (60f < timeSec && timeSec <= 300f)      interval = 4;
        else if (300f < timeSec && timeSec <= 600f)     interval = 5;
        else if (600f < timeSec && timeSec <= 1800f)    interval = 6;
        else if (1800f < timeSec && timeSec <= 3600f)   interval = 7;
        else if (3600f < timeSec && timeSec <= 7200f)   interval = 8;
        else interval = 9;

        FlyTime(_timeIntervals[interval]);
    }

    public void StageBegin(int questId, int stageId)
    {
        Hashtable eventParams = new Hashtable();
        // Quest and stage ids are zero-based here: quest 0, stage 2 is reported as "Quest 1; Stage
        // 3".
        eventParams.Add("Stage number", string.Format("Quest {0}; Stage {1}", questId + 1, stageId + 1));
        AppMetrica.Instance.ReportEvent("Stage begin", eventParams);
    }

    public void RateInteraction(string type)
    {
        Hashtable eventParams = new Hashtable();
        eventParams.Add("Rate type", type);
        AppMetrica.Instance.ReportEvent("Rate", eventParams);
    }

    /// <summary>
    /// Session and fly time are sent when the object is disabled, normally at app shutdown since it
    /// is kept across scenes. Only the kept instance reports; a destroyed duplicate does not.
    /// </summary>
    private void OnDisable()
    {
        if (Instance != this) return;
        // DateTime.Now is wall-clock time, so time spent in the background is counted too.
        TimeSpan timeSpent = DateTime.Now - _startTime;
        ReportSessionTime((float)timeSpent.TotalSeconds);
        ReportFlyTime(_flyTimeSec);
    }
}
