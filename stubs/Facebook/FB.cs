// Stand-in for the Facebook Unity SDK (Facebook.Unity): init and login always succeed in process,
// share/request/invite only log, and FB.API answers "/me/friends" from a local list.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    public interface IShareResult : IResult
    {
    }

    public interface IAppRequestResult : IResult
    {
    }

    public interface IAppInviteResult : IResult
    {
    }

    public class Result : ILoginResult, IGraphResult, IShareResult, IAppRequestResult, IAppInviteResult
    {
        public Result(string error, string rawResult)
        {
            Error = error;
            RawResult = rawResult;
        }

        public string Error { get; private set; }
        public string RawResult { get; private set; }
    }

    public static class FB
    {
        // Names FB.API returns for "/me/friends"; empty until a test adds some.
        public static List<string> friends = new List<string>();

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        public static void Init(InitDelegate onInit, HideUnityDelegate onHideUnity)
        {
            IsInitialized = true;
            onInit?.Invoke();
        }

        public static void ActivateApp()
        {
            UnityEngine.Debug.Log("FB.ActivateApp");
        }

        public static void LogAppEvent(string logEvent)
        {
            UnityEngine.Debug.Log("FB.LogAppEvent: " + logEvent);
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            // Permissions are ignored and login succeeds at once without a dialog; the SDK asks
            // the user, who may cancel.
            IsLoggedIn = true;
            callback?.Invoke(new Result(null, "{}"));
        }

        public static void LogOut()
        {
            IsLoggedIn = false;
        }

        public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL,
            FacebookDelegate<IShareResult> callback = null)
        {
            UnityEngine.Debug.Log("FB.ShareLink: " + contentURL + " \"" + contentTitle + "\" \"" + contentDescription + "\"");
            callback?.Invoke(new Result(null, "{}"));
        }

        public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters,
            IEnumerable<string> excludeIds, int? maxRecipients, string data, string title,
            FacebookDelegate<IAppRequestResult> callback = null)
        {
            UnityEngine.Debug.Log("FB.AppRequest: \"" + title + "\" \"" + message + "\"");
            callback?.Invoke(new Result(null, "{}"));
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            // Only "/me/friends" is answered, from friends, whatever the method; the SDK sends any
            // Graph path to the server.
            Result result = query == "/me/friends"
                ? new Result(null, JsonSerializer.Serialize(new { data = friends.Select(n => new { name = n }) }))
                : new Result("Unsupported query in stand-in: " + query, "{}");
            callback?.Invoke(result);
        }

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
            {
                UnityEngine.Debug.Log("FB.Mobile.AppInvite: " + appLinkUrl);
                callback?.Invoke(new Result(null, "{}"));
            }
        }
    }
}
