// Stand-in for Prime31's Flurry analytics plugin. Nothing is sent: the session the game starts is
// kept in memory.
//
// For tests (not part of the plugin):
//   FlurryAnalytics.StandInSessionKey  - the key of the session started (null before).
//   FlurryAnalytics.StandInSessions    - how many times a session was started.
//   FlurryAnalytics.StandInReset()     - forgets both.
namespace Prime31
{
    public static class FlurryAnalytics
    {
        public static string StandInSessionKey { get; private set; }
        public static int StandInSessions { get; private set; }

        public static void StandInReset()
        {
            StandInSessionKey = null;
            StandInSessions = 0;
        }

        public static void startSession(string apiKey, bool enableCrashReporting)
        {
            StandInSessionKey = apiKey;
            StandInSessions++;
        }
    }
}
