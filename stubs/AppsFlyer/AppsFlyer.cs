// Stand-in for the AppsFlyer SDK (AppsFlyerSDK): every event is written to the log with its name and values.
using System.Collections.Generic;
using System.Linq;

namespace AppsFlyerSDK
{
    public static class AppsFlyer
    {
        public static void sendEvent(string eventName, Dictionary<string, string> eventValues)
        {
            string text = string.Join(", ", eventValues.Select(pair => pair.Key + "=" + pair.Value));
            UnityEngine.Debug.Log("[AppsFlyer] Event " + eventName + " {" + text + "}");
        }
    }
}
