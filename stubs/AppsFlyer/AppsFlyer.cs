// Stand-in for the AppsFlyer attribution plug-in (Hive.AppsFlyer): Start writes on the log and tracks nothing.
using UnityEngine;

namespace Hive.AppsFlyer
{
    public static class AppsFlyer
    {
        public static void Start()
        {
            Debug.Log("AppsFlyer: Start");
        }
    }
}
