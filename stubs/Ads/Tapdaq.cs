// Stand-in for the Tapdaq cross-promotion plug-in (Hive.Ads.Tapdaq): each call writes on the log and shows nothing.
using UnityEngine;

namespace Hive.Ads
{
    public static class Tapdaq
    {
        public static void Start()
        {
            Debug.Log("Tapdaq: Start");
        }

        public static void LoadInterstitial()
        {
            Debug.Log("Tapdaq: LoadInterstitial");
        }

        public static void ShowInterstitial()
        {
            Debug.Log("Tapdaq: ShowInterstitial");
        }
    }
}
