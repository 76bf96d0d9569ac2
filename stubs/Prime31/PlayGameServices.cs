// Stand-in for Prime31's Google Play Game Services plugin (PlayGameServices, GPGManager, GPGScore).
// Sign-in succeeds, scores and achievements are kept in memory, and each submitted score and the
// leaderboard and achievement screens are reported with a console line. Events fire at once, inside
// the call.
//
// For tests (none of these is part of the plugin):
//   PlayGameServices.StandInScores          - leaderboard id -> every score submitted, in order.
//   PlayGameServices.StandInAchievements    - the achievement ids unlocked.
//   PlayGameServices.StandInReset()         - signs out and forgets the rest (GPGManager's events too).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public static class PlayGameServices
    {
        static readonly Dictionary<string, List<long>> _scores = new Dictionary<string, List<long>>();
        static readonly List<string> _achievements = new List<string>();
        static bool _signedIn;
        static bool _debugLog;

        public static IReadOnlyDictionary<string, List<long>> StandInScores
        {
            get { return _scores; }
        }

        public static IReadOnlyList<string> StandInAchievements
        {
            get { return _achievements.AsReadOnly(); }
        }

        public static void StandInReset()
        {
            _scores.Clear();
            _achievements.Clear();
            _signedIn = false;
            _debugLog = false;
            GPGManager.StandInReset();
        }

        public static void enableDebugLog(bool shouldEnable)
        {
            _debugLog = shouldEnable;
        }

        public static bool isSignedIn()
        {
            return _signedIn;
        }

        public static void authenticate()
        {
            _signedIn = true;
            GPGManager.RaiseAuthenticationSucceeded("gpg-player-1");
        }

        public static void submitScore(string leaderboardId, long score, string scoreTag)
        {
            if (!_signedIn)
            {
                GPGManager.RaiseSubmitScoreFailed(leaderboardId, "Not signed in");
                return;
            }
            List<long> list;
            if (!_scores.TryGetValue(leaderboardId, out list))
            {
                _scores[leaderboardId] = list = new List<long>();
            }
            list.Add(score);
            Debug.Log("Google Play: score " + score + " submitted to " + leaderboardId);
            GPGManager.RaiseSubmitScoreSucceeded(leaderboardId, new Dictionary<string, object>
            {
                { "leaderboardId", leaderboardId },
                { "score", score }
            });
        }

        public static void showLeaderboards()
        {
            Debug.Log("Google Play: the leaderboards screen was asked for");
        }

        public static void showAchievements()
        {
            Debug.Log("Google Play: the achievements screen was asked for");
        }

        public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
        {
            if (!_achievements.Contains(achievementId))
            {
                _achievements.Add(achievementId);
            }
            if (_debugLog)
            {
                Debug.Log("Google Play: achievement " + achievementId + " unlocked");
            }
        }
    }

    /// <summary>The plugin's events, raised by PlayGameServices.</summary>
    public static class GPGManager
    {
        public static event Action<string> authenticationSucceededEvent;
        public static event Action<string> authenticationFailedEvent;
        public static event Action userSignedOutEvent;
        public static event Action<string, Dictionary<string, object>> submitScoreSucceededEvent;
        public static event Action<string, string> submitScoreFailedEvent;
        public static event Action<List<GPGScore>> loadScoresSucceededEvent;
        public static event Action<string, string> loadScoresFailedEvent;

        internal static void RaiseAuthenticationSucceeded(string playerId)
        {
            if (authenticationSucceededEvent != null)
            {
                authenticationSucceededEvent(playerId);
            }
        }

        internal static void RaiseSubmitScoreSucceeded(string leaderboardId, Dictionary<string, object> report)
        {
            if (submitScoreSucceededEvent != null)
            {
                submitScoreSucceededEvent(leaderboardId, report);
            }
        }

        internal static void RaiseSubmitScoreFailed(string leaderboardId, string error)
        {
            if (submitScoreFailedEvent != null)
            {
                submitScoreFailedEvent(leaderboardId, error);
            }
        }

        internal static void StandInReset()
        {
            authenticationSucceededEvent = null;
            authenticationFailedEvent = null;
            userSignedOutEvent = null;
            submitScoreSucceededEvent = null;
            submitScoreFailedEvent = null;
            loadScoresSucceededEvent = null;
            loadScoresFailedEvent = null;
        }
    }

    /// <summary>A leaderboard score; the game only names it in its load-scores handler, which nothing raises here.</summary>
    public class GPGScore
    {
    }
}
