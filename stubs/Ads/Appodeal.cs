// Stand-in for the Appodeal ads plug-in (Hive.Ads.Appodeal): ads load at Start and play to the end after AdDuration of game time, covering the app meanwhile.
using System;
using System.Collections;
using UnityEngine;

namespace Hive.Ads
{
    public enum AppodealAdType
    {
        Interstitial,
        SkippableVideo,
        RewardedVideo
    }

    public enum AppodealBannerAnchor
    {
        bottom
    }

    /// <summary>How a shown ad ended.</summary>
    public class AppodealAdResult : EventArgs
    {
        public bool Watched { get; private set; }

        public AppodealAdResult(bool watched)
        {
            Watched = watched;
        }
    }

    /// <summary>
    /// Ads: Start loads the types that AppProfile.Instance.Appodeal enables (rewarded video is
    /// always on); each call writes "Appodeal: ..." on the log.
    /// </summary>
    public static class Appodeal
    {
        /// <summary>How long an ad plays, in seconds of game time.</summary>
        public static float AdDuration = 1f;

        private static bool _started;
        private static bool _banner;
        private static bool _interstitial;
        private static bool _skippableVideo;
        private static Runner _runner;

        public static void Start()
        {
            _banner = AppProfile.Instance.Appodeal.EnableBanner;
            _interstitial = AppProfile.Instance.Appodeal.EnableInterstitial;
            _skippableVideo = AppProfile.Instance.Appodeal.EnableSkippableVideo;
            _started = true;
            Debug.Log("Appodeal: Start(banner " + OnOff(_banner) + ", interstitial " + OnOff(_interstitial)
                + ", skippable video " + OnOff(_skippableVideo) + ", rewarded video on)");
        }

        public static void ShowBanner(AppodealBannerAnchor anchor)
        {
            Debug.Log("Appodeal: ShowBanner(" + anchor + ")" + (_started && _banner ? "" : " -> not loaded"));
        }

        public static void HideBanner()
        {
            Debug.Log("Appodeal: HideBanner");
        }

        public static bool IsLoaded(AppodealAdType type)
        {
            bool loaded = Loaded(type);
            Debug.Log("Appodeal: IsLoaded(" + type + ") -> " + (loaded ? "true" : "false"));
            return loaded;
        }

        /// <summary>
        /// Plays the ad for <see cref="AdDuration"/>, then calls back with Watched = true. An ad that
        /// is not loaded calls back at once with Watched = false.
        /// </summary>
        public static void ShowAd(AppodealAdType type, EventHandler<AppodealAdResult> callback)
        {
            if (!Loaded(type))
            {
                Debug.Log("Appodeal: ShowAd(" + type + ") -> not loaded");
                if (callback != null)
                {
                    callback(null, new AppodealAdResult(false));
                }

                return;
            }

            Debug.Log("Appodeal: ShowAd(" + type + ")");
            if (_runner == null)
            {
                GameObject go = new GameObject("Appodeal");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _runner = go.AddComponent<Runner>();
            }

            _runner.StartCoroutine(Play(callback));
        }

        /// <summary>True while an ad plays: it covers the app, so no touch reaches the game.</summary>
        public static bool Playing
        {
            get { return _runner != null && _runner.Shown > 0; }
        }

        private static IEnumerator Play(EventHandler<AppodealAdResult> callback)
        {
            _runner.Shown++;
            yield return new WaitForSeconds(AdDuration);
            _runner.Shown--;
            if (callback != null)
            {
                callback(null, new AppodealAdResult(true));
            }
        }

        private static bool Loaded(AppodealAdType type)
        {
            switch (type)
            {
                case AppodealAdType.Interstitial:
                    return _started && _interstitial;
                case AppodealAdType.SkippableVideo:
                    return _started && _skippableVideo;
                default:
                    return _started;
            }
        }

        private static string OnOff(bool value)
        {
            return value ? "on" : "off";
        }

        /// <summary>Hidden timer: runs the ads' coroutines on a DontDestroyOnLoad object.</summary>
        private sealed class Runner : MonoBehaviour
        {
            public int Shown;
        }
    }
}
