// Stand-in for the Appodeal Unity plugin's Android client (AppodealAds.Unity.Android): written from its callers in src/.
// There is no ad network here: no ad is ever loaded unless a test calls LoadForTest.
using System.Collections.Generic;
using AppodealAds.Unity.Common;
using UnityEngine;

namespace AppodealAds.Unity.Android
{
    /// <summary>
    /// Keeps its state in statics, so a test reaches it without the client instance that
    /// Appodeal holds: LoadForTest marks ad types loaded; show() of a loaded type logs it,
    /// consumes it and returns true, otherwise returns false.
    /// </summary>
    public class AndroidAppodealClient : IAppodealAdsClient
    {
        /// <summary>App key of the last initialize call (null before any).</summary>
        public static string AppKey { get; private set; }

        /// <summary>Ad types of the last initialize call.</summary>
        public static int InitializedAdTypes { get; private set; }

        /// <summary>Number of initialize calls.</summary>
        public static int InitializeCount { get; private set; }

        /// <summary>Bit mask of the ad types that are loaded now.</summary>
        public static int LoadedAdTypes { get; private set; }

        /// <summary>Ad types of each successful show, in order.</summary>
        public static readonly List<int> Shown = new List<int>();

        /// <summary>Marks the given ad types loaded (a test's stand-in for the network).</summary>
        public static void LoadForTest(int adTypes)
        {
            LoadedAdTypes |= adTypes;
        }

        /// <summary>Forgets everything (the host calls it between tests).</summary>
        public static void Reset()
        {
            AppKey = null;
            InitializedAdTypes = 0;
            InitializeCount = 0;
            LoadedAdTypes = 0;
            Shown.Clear();
        }

        public void initialize(string appKey, int adTypes)
        {
            AppKey = appKey;
            InitializedAdTypes = adTypes;
            InitializeCount++;
            Debug.Log("Appodeal: initialize " + appKey + " types " + adTypes);
        }

        public bool isLoaded(int adTypes)
        {
            return adTypes != 0 && (LoadedAdTypes & adTypes) == adTypes;
        }

        public bool show(int adTypes)
        {
            if (!isLoaded(adTypes)) return false;
            LoadedAdTypes &= ~adTypes;
            Shown.Add(adTypes);
            Debug.Log("Appodeal: show types " + adTypes);
            return true;
        }
    }
}
