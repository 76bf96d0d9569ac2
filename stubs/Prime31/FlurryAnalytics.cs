// Stand-in for Prime31's Flurry analytics plugin. Nothing is sent: the session the game starts is
// reported with a console line, with its key.
using UnityEngine;

namespace Prime31
{
    public static class FlurryAnalytics
    {
        public static void startSession(string apiKey, bool enableCrashReporting)
        {
            Debug.Log("Flurry: session started with key " + apiKey);
        }
    }
}
