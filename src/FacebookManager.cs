 /*
  * Connects the game to the Facebook SDK. Awake initializes the SDK, or reuses it if it is already
  * initialized, and SetInit then records an app activation and shows or hides two lists of objects
  * to match the login state. Logging in requests three read permissions, and AuthCallBack syncs
  * the menus once the result arrives. Logging out switches the menus straight away. The remaining
  * methods log app events, open the share, request and invite dialogs, and query the friends list.
  * OnHideUnity pauses game time while the SDK's interface covers the game.
  */
 using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;
using Facebook.Unity;
using Facebook.MiniJSON;
using System.Collections.Generic;
using DG.Tweening;
using System;

public class FacebookManager : MonoBehaviour
{

    public static FacebookManager instance;

    [SerializeField] List<GameObject> fbLoggedInObjects;
    [SerializeField] List<GameObject> fbLoggedOutObjects;

    static FacebookDelegate<IGraphResult> gr;

    // Start is called before the first frame update
    void Start()
    {

    }

    private  void Awake()
    {
        // FB.Init runs only once per session; an Awake that runs later calls SetInit itself, so its
        // menus show the login state.
        if (!FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            FB.Init(SetInit, OnHideUnity);
        }
        else
        {
            SetInit();
        }
        // instance is set only if it is empty, but later copies are not destroyed, so each copy
        // still runs the init step above and syncs its own menus.
        if (!instance)
        {
            instance = this;
        }
    }
    public void LogFBEvent(string  msg)
    {
        FB.LogAppEvent(msg);
    }
    /// <summary>
    /// SetInit serves both as the FB.Init callback and as a direct call, and in either case it ends
    /// by matching the menus to FB.IsLoggedIn.
    /// </summary>
    void SetInit()
    {
        if (FB.IsInitialized)
        {
            // Signal an app activation App Event
            FB.ActivateApp();
            // Continue with Facebook SDK
            if (FB.IsLoggedIn)
                Debug.Log("User Is Already Logged in");
            else
                Debug.Log("User Is not Logged in");
        }
        else
        {
            FB.ActivateApp();

            Debug.Log("Facebook not Initialized");
        }
        HandleFBMenus(FB.IsLoggedIn);

    }
    /// <summary>
    /// FB.Init registers this as its hide handler: a timeScale of 0 freezes time-scaled updates
    /// while the game is hidden, and a timeScale of 1 resumes them.
    /// </summary>
    private void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }

    public void FBLogin()
    {
        Debug.Log("FB Login");
        // All three permissions are requested in one login, and the outcome arrives later in
        // AuthCallBack rather than when this call returns.
        List<string> permissions = new List<string>();
        permissions.Add("public_profile");
        permissions.Add("email");
        permissions.Add("user_friends");
        FB.LogInWithReadPermissions(permissions, AuthCallBack);
    }
    public void FBLogout()
    {
        Debug.Log("FB Logout");
        FB.LogOut();
        // The menus are switched at once because LogOut is given no callback to wait for.
        HandleFBMenus(false);
    }
    public void FacebookShareGame()
    {
        Debug.Log("FB ShareGame");
        FB.ShareLink(new System.Uri("https://play.google.com/store/apps/details?id=com.BraleZa.droneescape"),
            "Check Out our other games !", "Can you escape ?",
            new System.Uri("https://i.imgur.com/Wgry7xS.png"));

    }
    public void FacebookGameRequest()
    {
        Debug.Log("FB GameRequest");
        // No recipients, filters or callback are passed, so nothing here learns who was asked.
        FB.AppRequest(
        "Come and play Word Wide with me.",
        null,
        null,
        null,
        null,
        string.Empty,
        "Word Wide",
        callback: null
        );

    }
    public void FacebookInvite()
    {
        Debug.Log("FB AppInvite");
        FB.Mobile.AppInvite(callback: null, appLinkUrl: new Uri("https://play.google.com/store/apps/details?id=com.BraleZa.droneescape"));
    }
    public void GetFriendsPlayingThisGame()
    {
        string query = "/me/friends";
        // MiniJSON turns the raw response into a dictionary, and the cast and the "data" lookup
        // expect a JSON object that has that key.
        FB.API(query, HttpMethod.GET, result =>
        {
            var dictionary = (Dictionary<string, object>)Json.Deserialize(result.RawResult);
            var friendsList = (List<object>)dictionary["data"];

        });
    }
    void AuthCallBack(IResult result)
    {
        // On error the menus stay as they were; only a result without an error re-syncs them.
        if (result.Error != null)
        {
            Debug.Log(result.Error);
        }
        else
        {

            if (FB.IsLoggedIn)
                Debug.Log("User Is Logged in");
            else
                Debug.Log("User Is not Logged in");

            HandleFBMenus(FB.IsLoggedIn);

        }
    }
    /// <summary>
    /// The two lists are always set to opposite states: logging in shows fbLoggedInObjects and
    /// hides fbLoggedOutObjects, and logging out does the reverse.
    /// </summary>
    public void HandleFBMenus(bool isLoggedIn)
    {
        if (isLoggedIn)
        {
            foreach (GameObject go in fbLoggedInObjects)
            {
                go.SetActive(true);
            }
            foreach (GameObject go in fbLoggedOutObjects)
            {
                go.SetActive(false);
            }
        }
        else
        {
            foreach (GameObject go in fbLoggedInObjects)
            {
                go.SetActive(false);
            }
            foreach (GameObject go in fbLoggedOutObjects)
            {
                go.SetActive(true);
            }
        }
    }
}
