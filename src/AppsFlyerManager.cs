using System.Collections.Generic;
using UnityEngine;

public class AppsFlyerManager : MonoBehaviour
{
    private string devKey = "YOUR_APPSFLYER_DEV_KEY";

    void Start()
    {
        //Initialization of devkey and setting the app id
        AppsFlyer.setAppsFlyerKey(devKey);
        AppsFlyer.setAppID("YOUR_APP_ID");

        //Initializing AppsFlyer SDK and passing the gameobject where you want to receive the callbacks
        AppsFlyer.init(devKey, "AppsFlyerTrackerCallbacks");

        //calling this method to tell appsflyer about the app launch
        AppsFlyer.trackAppLaunch();

        // AppLaunch is sent on every start, before the session count is read.
        GameHandler.instance.SendAnalyticsEvent("AppLaunch", new Dictionary<string, string>());

        //Session logic for having a seperate event for first app launch
        if (PlayerPrefs.GetInt("Sessions") > 0)
        {
            // Later launches only bump the count.
            PlayerPrefs.SetInt("Sessions", PlayerPrefs.GetInt("Sessions") + 1);
        }
        else if (PlayerPrefs.GetInt("Sessions") == 0)
        {
            // A missing Sessions key reads as 0, so this branch runs on the first launch, after
            // which the count is 1 and later launches take the branch above.
            PlayerPrefs.SetInt("Sessions", PlayerPrefs.GetInt("Sessions") + 1);
            GameHandler.instance.SendAnalyticsEvent("First AppLaunch", new Dictionary<string, string>());
        }
    }
}
