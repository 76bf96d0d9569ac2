// Stand-in for the Facebook SDK's FB class: sign-in, the Graph API calls the game makes (scores,
// leaderboard, pictures) and the feed dialog. Nothing leaves the machine: what the game posts is kept
// in memory and the answers are made from it, in the JSON shapes the Graph API gives. Callbacks run at
// once, inside the call.
//
// For tests (none of these is part of the SDK):
//   FB.StandInUserId / FB.StandInUserName  - who a login signs in as.
//   FB.StandInFeeds                        - the links of the feed posts made, in order.
//   FB.StandInReset()                      - forgets the session, the scores and the feeds.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Facebook;
using UnityEngine;

public static class FB
{
    class ScoreEntry
    {
        public string Id;
        public string Name;
        public long Score;
    }

    static readonly List<ScoreEntry> _scores = new List<ScoreEntry>();
    static readonly List<string> _feeds = new List<string>();
    static int _postCount;

    public static string StandInUserId = "100000000000001";
    public static string StandInUserName = "Player";

    public static IReadOnlyList<string> StandInFeeds
    {
        get { return _feeds.AsReadOnly(); }
    }

    public static void StandInReset()
    {
        _scores.Clear();
        _feeds.Clear();
        _postCount = 0;
        IsInitialized = false;
        IsLoggedIn = false;
        UserId = "";
        AccessToken = "";
        StandInUserId = "100000000000001";
        StandInUserName = "Player";
    }

    public static bool IsInitialized { get; private set; }
    public static bool IsLoggedIn { get; private set; }
    public static string UserId { get; private set; } = "";
    public static string AccessToken { get; private set; } = "";

    /// <summary>Finishes at once; a session from an earlier login in this process is kept.</summary>
    public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
    {
        IsInitialized = true;
        if (onInitComplete != null)
        {
            onInitComplete();
        }
    }

    public static void Login(string scope, FacebookDelegate callback)
    {
        FBResult result;
        if (!IsInitialized)
        {
            result = Failure("FB.Init() has not been called.");
        }
        else
        {
            IsLoggedIn = true;
            UserId = StandInUserId;
            AccessToken = "stand-in-token-" + StandInUserId;
            result = new FBResult(global::MiniJSON.Json.Serialize(new Dictionary<string, object>
            {
                { "is_logged_in", true },
                { "user_id", UserId },
                { "access_token", AccessToken },
                { "granted_permissions", (scope ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList() }
            }));
        }
        if (callback != null)
        {
            callback(result);
        }
    }

    public static void Logout()
    {
        IsLoggedIn = false;
        UserId = "";
        AccessToken = "";
    }

    public static void API(string query, HttpMethod method, FacebookDelegate callback)
    {
        API(query, method, callback, null);
    }

    /// <summary>
    /// Answers "/me/scores" and "/{user}/scores" (POST keeps the form's "score" for the signed-in user;
    /// GET gives {"data":[{"score":n,"user":{"id","name"}}]}), "/{app}/scores" (every kept score, best
    /// first) and "/{user}/picture" (a blank texture).
    /// </summary>
    public static void API(string query, HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData)
    {
        FBResult result = Answer(query ?? "", method, formData);
        if (callback != null)
        {
            callback(result);
        }
    }

    static FBResult Answer(string query, HttpMethod method, Dictionary<string, string> formData)
    {
        if (!IsInitialized)
        {
            return Failure("FB.Init() has not been called.");
        }
        if (!IsLoggedIn)
        {
            return Failure("An active access token must be used to query information about the current user.");
        }
        string path = query.Split('?')[0].Trim('/');
        string[] parts = path.Split('/');
        if (parts.Length != 2)
        {
            return Failure("Unsupported request: " + query);
        }
        string node = parts[0] == "me" ? UserId : parts[0];
        string edge = parts[1];

        if (edge == "picture" && method == HttpMethod.GET)
        {
            FBResult picture = new FBResult("");
            picture.Texture = new Texture2D(50, 50);
            return picture;
        }
        if (edge == "scores" && method == HttpMethod.POST)
        {
            string text;
            long score;
            if (node != UserId)
            {
                return Failure("(#200) Requires extended permission: publish_actions");
            }
            if (formData == null || !formData.TryGetValue("score", out text)
                || !long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out score))
            {
                return Failure("(#100) The parameter score is required");
            }
            Keep(UserId, StandInUserName, score);
            return new FBResult("{\"success\":true}");
        }
        if (edge == "scores" && method == HttpMethod.GET)
        {
            IEnumerable<ScoreEntry> rows = _scores.Any(s => s.Id == node)
                ? _scores.Where(s => s.Id == node)
                : node == UserId ? Enumerable.Empty<ScoreEntry>() : _scores.OrderByDescending(s => s.Score);
            List<object> data = rows.Select(s => (object)new Dictionary<string, object>
            {
                { "score", s.Score },
                { "user", new Dictionary<string, object> { { "id", s.Id }, { "name", s.Name } } }
            }).ToList();
            return new FBResult(global::MiniJSON.Json.Serialize(new Dictionary<string, object> { { "data", data } }));
        }
        return Failure("Unsupported request: " + method + " " + query);
    }

    static void Keep(string id, string name, long score)
    {
        ScoreEntry e = _scores.FirstOrDefault(s => s.Id == id);
        if (e == null)
        {
            e = new ScoreEntry { Id = id };
            _scores.Add(e);
        }
        e.Name = name;
        e.Score = score;
    }

    static FBResult Failure(string message)
    {
        return new FBResult(global::MiniJSON.Json.Serialize(new Dictionary<string, object>
        {
            { "error", new Dictionary<string, object> { { "message", message } } }
        }), message);
    }

    /// <summary>The feed dialog: the post is kept (its link is printed) and the callback gets its id.</summary>
    public static void Feed(
        string toId,
        string link,
        string linkName,
        string linkCaption,
        string linkDescription,
        string picture,
        string mediaSource,
        string actionName,
        string actionLink,
        string reference,
        Dictionary<string, string[]> properties,
        FacebookDelegate callback)
    {
        FBResult result;
        if (!IsInitialized)
        {
            result = Failure("FB.Init() has not been called.");
        }
        else
        {
            _postCount++;
            _feeds.Add(link ?? "");
            Debug.Log("Facebook feed post: " + link);
            result = new FBResult("{\"post_id\":\"" + (UserId == "" ? StandInUserId : UserId) + "_" + _postCount + "\"}");
        }
        if (callback != null)
        {
            callback(result);
        }
    }
}
