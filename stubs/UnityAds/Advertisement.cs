// Stand-in for the Unity Ads SDK (UnityEngine.Advertisements): Show plays no video and reports
// its result to the caller at once.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        // Test-only switch: the result the next videos report.
        public static ShowResult NextResult = ShowResult.Finished;

        public static void Initialize(string gameId)
        {
            Debug.Log("Advertisement.Initialize: " + gameId);
        }

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("Advertisement.Show: " + placementId + " -> " + NextResult);
            options?.resultCallback?.Invoke(NextResult);
        }
    }
}
