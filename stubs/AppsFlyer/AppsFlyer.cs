// Stand-in for the AppsFlyer Unity SDK: nothing leaves the device; each call is logged and
// rich event names are kept in trackedEvents.
using System.Collections.Generic;
using System.Linq;

public static class AppsFlyer
{
    // Names passed to trackRichEvent, in order; tests read and clear it.
    public static readonly List<string> trackedEvents = new List<string>();

    public static void setAppsFlyerKey(string key)
    {
        UnityEngine.Debug.Log("AppsFlyer.setAppsFlyerKey: " + key);
    }

    public static void setAppID(string appId)
    {
        UnityEngine.Debug.Log("AppsFlyer.setAppID: " + appId);
    }

    public static void init(string devKey, string callbackObjectName)
    {
        UnityEngine.Debug.Log("AppsFlyer.init: " + devKey + ", " + callbackObjectName);
    }

    public static void trackAppLaunch()
    {
        UnityEngine.Debug.Log("AppsFlyer.trackAppLaunch");
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        trackedEvents.Add(eventName);
        string values = eventValues == null ? ""
            : string.Join(", ", eventValues.Select(p => p.Key + "=" + p.Value));
        UnityEngine.Debug.Log("AppsFlyer.trackRichEvent: " + eventName + " {" + values + "}");
    }
}
