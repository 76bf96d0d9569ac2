/*
 * Connects a Unity game to the Facebook SDK for init, login, score sync and a friends leaderboard
 * drawn into a fixed set of UI rows. FBInit runs FB.Init once, and OnInitComplete and
 * LoginCallback both lead to GetLeaderBoards. LeaderBoardsCallback fills RankList and the rows,
 * then starts a chain of picture requests that advances entryPoint one row per callback. Scores go
 * GetScore, ReciveScoreCallback, PostScore, CallbackPostScore, which refreshes the leaderboard
 * again. Status text goes to UILabels and the static lastResponse.
 */
using System.Collections.Generic;
using Facebook;
using Facebook.MiniJSON;
using UnityEngine;
using System;

public class FacebookController : SingletonBehaviour<FacebookController>
{
	public UILabel InfoTexts;
	public UILabel FBLogText;

	/// <summary>
	/// Set only in OnInitComplete, so it turns true once the SDK init callback has run; static, so
	/// every instance sees it.
	/// </summary>
	public static bool isInit = false;
	public static bool isChartBoostInit = false;

	public GameObject PlayerMark;
	public GameObject[] ListEntries;

	/// <summary>
	/// Awake adds one RankEntry per row, so index i here matches ListEntries[i].
	/// </summary>
	private List<RankEntry> RankList = new List<RankEntry>();

	/// <summary>
	/// Zero-based position of the current user in the server's score order; it keeps its old value
	/// if the user is missing from a response.
	/// </summary>
	public static int PlayerPosition;
	/// <summary>
	/// Lower of the response count and the row count: 12 scores with 8 rows gives 8. It bounds the
	/// picture chain.
	/// </summary>
	public static int FriendsCount;
	
	public Action FacebookLoginEvent;

	/// <summary>
	/// Holds FBInit's logIn argument until OnInitComplete reads it.
	/// </summary>
	private bool callLogin;

	public UILabel InitInfo;
	public UILabel LoginInfo;
	public UILabel ScoreInfo;
	public UILabel FriendsInfo;
	public UILabel PictureInfo;
	public UILabel ErrorInfo;
	public UITexture ProfilePicture;

	private Texture2D lastResponseTexture;

	public string ApiQuery = string.Empty;
	
	public int TopScore
	{
		get
		{
			// When logged in this is the first row's score as the server ordered it; before any
			// leaderboard response RankList[0] is still a fresh RankEntry.
			if (FB.IsLoggedIn)
				return RankList[0].Score;
			else
				return UserData.globalPoints;
		}
	}

	private void Awake()
	{
		// Must run before any leaderboard callback, which indexes RankList by row.
		for (int i = 0; i < ListEntries.Length; i++)
			RankList.Add(new RankEntry());
	}

	public void DebugInit()
	{
		FBInit(false);
	}

	public void DebugLogin()
	{
		CallFBLogin();
	}

	/// <summary>
	/// Only re-runs FBInit without login; once initialized and logged in, this refreshes the
	/// leaderboard.
	/// </summary>
	public void DebugScore()
	{
		FBInit(false);
	}

	public void DebugFriends()
	{
		FBInit(false);
	}

	public void DebugPhoto()
	{
		FBInit(false);
	}

    public void FBInit(bool logIn)
    {
		if (!isInit)
		{
			callLogin = logIn;
			FB.Init(OnInitComplete, OnHideUnity);
		} else
		{
            // Already initialized: a logged-in session refreshes the leaderboard, otherwise login
            // starts only if the caller asked for it.
            if (FB.IsLoggedIn)
            {
				FBLogText.text = "You are Logged In";
				GetLeaderBoards();
			}
            else if (logIn)
            {
                CallFBLogin();
            }
			InfoTexts.text = "You are " + (FB.IsLoggedIn ? "logged to Facebook" : "not logged to Facebook");
		}
    }

    private void CallFBPublishInstall()
    {
    }

    private void PublishComplete(FBResult result)
    {
        Debug.Log("publish response: " + result.Text);
    } 

    private void OnInitComplete()
    {
        Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
		InfoTexts.text = "You are " + (FB.IsLoggedIn ? "logged to Facebook" : "not logged to Facebook");
		isInit = true;
		
        // A restored session skips login and fires FacebookLoginEvent and the leaderboard fetch
        // directly; login starts only when not logged in and FBInit was called with true.
        if (!FB.IsLoggedIn && callLogin)
        {
            CallFBLogin();
        }
        else if (FB.IsLoggedIn)
        {
            if(FacebookLoginEvent != null)
                FacebookLoginEvent();
			
			GetLeaderBoards();
			
			if (FB.IsLoggedIn)
			{
				FBLogText.text = "You are Logged In";
			}
        }
		
		InitInfo.text = "FB.Init completed: Is user logged in? " + FB.IsLoggedIn ;
		CallFBPublishInstall();
    }

    private void OnHideUnity(bool isGameShown)
    {
        Debug.Log("Is game showing? " + isGameShown);
    }

	public void CallFBLogin()
	{
		// The outcome arrives in LoginCallback.
		FB.Login("email,publish_actions", LoginCallback);
	}

	/// <summary>
	/// Static so the static CallbackPostScore can write it too.
	/// </summary>
	private static string lastResponse = string.Empty;
	
	/// <summary>
	/// No error but not logged in is treated as a cancel. On success GetScore and GetLeaderBoards
	/// are both sent; this code does not order their responses.
	/// </summary>
	void LoginCallback(FBResult result)
    {
    	if (result.Error != null)
		{
			lastResponse = "Error Response:\n" + result.Error;
		}
        else if (!FB.IsLoggedIn)
        {
            lastResponse = "Login cancelled by Player";
        }
		else
		{
			if(FacebookLoginEvent != null)
				FacebookLoginEvent();
			
			lastResponse = "Login was successful!";
			GetScore();
			GetLeaderBoards();
		}
		
		if (FB.IsLoggedIn)
		{
			FBLogText.text = "You are Logged In";
		}
			
		InfoTexts.text = "You are " + (FB.IsLoggedIn ? "logged to Facebook" : "not logged to Facebook");
		LoginInfo.text = "You are " + (FB.IsLoggedIn ? "logged to Facebook" : "not logged to Facebook");
		ErrorInfo.text = lastResponse;
    }
	
	void CallFBLogout()
	{
		FB.Logout();
	}
	
    /// <summary>
    /// Static because PostScore is static; it reaches the instance through the singleton to reload
    /// the leaderboard after a successful post.
    /// </summary>
    static void CallbackPostScore(FBResult result)
    {
        if (!string.IsNullOrEmpty(result.Error))
        {
            lastResponse = "Error Response:\n" + result.Error;
        }
        else
        {
            lastResponse = "Success Response:\n" + result.Text;
			SingletonBehaviour<FacebookController>.Instance.GetLeaderBoards();
        }
		
		Debug.Log(lastResponse);
    }
	
	public Dictionary<string, string> ScoreData = new Dictionary<string, string>();
	
    void CallbackGetScore(FBResult result)
    {
        if (!string.IsNullOrEmpty(result.Error))
        {
            lastResponse = "Error Response:\n" + result.Error;
        }
        else
        {
			lastResponse = "Success Response:\n" + result.Text;
			if(ScoreData.ContainsKey("score"))
			{
				ScoreInfo.text = "FB: Score recived" + ScoreData["score"];
			} else
				ScoreInfo.text = "FB: Score not found";
        }
		// Parsed even after an error; the "score" value's string form is parsed again as JSON, and
		// its own "score" key replaces the label text set above.
		var dict = Json.Deserialize(result.Text) as Dictionary<string, object>;
		if(dict != null && dict.ContainsKey("score"))
		{
			var scoreDict = Json.Deserialize(dict["score"].ToString()) as Dictionary<string, object>;
			if(scoreDict.ContainsKey("score"))
			{
				ScoreInfo.text = "FB: Score recived" + scoreDict["score"];
				
			}
		}
		
		Debug.Log("FB get response: " + lastResponse);
    }	
	
	void ReciveScoreCallback(FBResult result)
	{
		var dict = Json.Deserialize(result.Text) as Dictionary<string, object>;
		if(!string.IsNullOrEmpty(result.Error) || dict == null)
		{
			return;
		}
		// Expects a "data" list; only its first entry is used. JSON numbers come back as long and
		// are narrowed to int.
		List<object> scores = (List<object>) dict ["data"];
		if(scores.Count > 0)
		{
			Dictionary<string, object> firstEntry = (Dictionary<string, object>) scores[0];
			
			if(firstEntry.ContainsKey("score"))
			{
				int score = (int)(long)firstEntry["score"];
				// The higher of server and local score is posted back: server 500, local 300
				// stores and posts 500; server 200, local 300 posts 300. A tie takes the first
				// branch.
				if(score >= UserData.globalPoints)
				{
					UserData.globalPoints = score;
					UserData.Save();
					PostScore(UserData.globalPoints);
				}
				else
					PostScore(UserData.globalPoints);
			}
		}		
	}
	
	void LeaderBoardsCallback(FBResult result)
	{
		if(!string.IsNullOrEmpty(result.Error))
		{
			return;
		}
		var dict = Json.Deserialize(result.Text) as Dictionary<string, object>;
		if(dict == null)
		{
			return;
		}
		List<object> scores = (List<object>) dict ["data"];

		
		// Hiding every row first keeps rows past this response's count hidden.
		foreach (GameObject go in ListEntries)
			go.SetActive(false);
			
		FriendsCount = scores.Count > ListEntries.Length ? ListEntries.Length : scores.Count;
		
		for (int i = 0;i < scores.Count;i ++)
		{
			Dictionary<string, object> score = (Dictionary<string, object>) scores [i];
			var scoreVal = (int)(long)score ["score"];	
			var user = (Dictionary<string, object>)score["user"];
			string id = (string) user["id"];
			
			// PlayerMark is moved under the player's row but keeps its local position, so it sits
			// at the same offset inside the new row.
			if(FB.UserId.Equals(id))
			{
				PlayerPosition = i;
				if(ListEntries.Length > i)
				{
					var tmpPos = PlayerMark.transform.localPosition;
					PlayerMark.transform.parent = ListEntries[i].transform;
					PlayerMark.transform.localPosition = tmpPos;
				}
			}
			
			// Entries past the row count still set PlayerPosition but are not stored or shown.
			if(ListEntries.Length > i)
			{
				RankList[i].Id = id;
				RankList[i].Name = (string) user["name"];
				RankList[i].Score = scoreVal;
				
				ListEntries[i].transform.FindChild("FBName").GetComponent<UILabel>().text = RankList[i].Name;
				ListEntries[i].transform.FindChild("FBScore").GetComponent<UILabel>().text = RankList[i].Score.ToString();
				
				ListEntries[i].SetActive(true);
			}
			
		}
		
		// The chain restarts at row 0, after the table is laid out for the new visibility.
		entryPoint = 0;
		RepositionPanel();
		UpdatePictures();
			
	}
	
	public static void RepositionPanel()
	{
		// Takes the UITable from the parent of the first row.
		SingletonBehaviour<FacebookController>.Instance.ListEntries[0].transform.parent.GetComponent<UITable>().Reposition();
	}
	
	int entryPoint = 0;
	/// <summary>
	/// One request at a time; each callback asks for the next, and the chain ends once entryPoint
	/// reaches FriendsCount.
	/// </summary>
	private void UpdatePictures()
	{
		if(entryPoint < FriendsCount)
		{
			FB.API("/" + RankList[entryPoint].Id + "/picture", HttpMethod.GET, UpdatePictureCallback);
		}
	}
		
	void UpdatePictureCallback(FBResult result)
	{
		if (result.Texture != null)
		{
			// Row 0 is the top-ranked entry, not necessarily the player, yet its picture also goes
			// to the HUD profile image.
			if(entryPoint == 0)
			{
				SingletonBehaviour<NGuiHud>.Instance.SetProfilePicture(result.Texture);
			}
			Debug.Log("Picture Downloaded");
			RankList[entryPoint].picture = result.Texture;
			
			ListEntries[entryPoint].transform.FindChild("FBPhoto").GetComponent<UITexture>().mainTexture = result.Texture;
		}
		
		// Advances even without a texture, so one failed download does not stop the chain.
		entryPoint ++;
		UpdatePictures();
	}

	
    public static void PostScore(int score)
    {	
        // Logged out, the score only goes into the first row's FBScore label.
        if(FB.IsLoggedIn)
		{
			var scoreData = new Dictionary<string, string>() {{"score", score.ToString()}};
			Debug.Log("Try Post Score: " + score.ToString());
			FB.API("/me/scores", HttpMethod.POST, CallbackPostScore, scoreData);
			
		}
		else
		{
			SingletonBehaviour<FacebookController>.Instance.ListEntries[0].transform.FindChild("FBScore").GetComponent<UILabel>().text = score.ToString();
		}
    }
	
    public void GetScore()
    {	
		FB.API("/me/scores", HttpMethod.GET, ReciveScoreCallback);
    }
	
    public void GetLeaderBoards()
    {	
		// Asks the app's scores endpoint, using the configured app id, for the score field only.
		FB.API("/"+PluginsConfiguration.FacebookAppId+"/scores?fields=score", HttpMethod.GET, LeaderBoardsCallback);
    }
	
	
    /// <summary>
    /// When the response carries a texture it also replaces the status text set above with "Texture
    /// Found".
    /// </summary>
    void Callback(FBResult result)
    {
		lastResponseTexture = null;
		if (!string.IsNullOrEmpty (result.Error)) {
			lastResponse = "Error Response:\n" + result.Error;
		} else if (ApiQuery.Contains("/picture")) {
			lastResponseTexture = result.Texture;
			ProfilePicture.GetComponent<GUITexture>().texture = lastResponseTexture;
			lastResponse = "Success Response:\n";
		} else {
			lastResponse = "Success Response:\n" + result.Text;
		}
		
        if(result.Texture != null)
		{
			ProfilePicture.mainTexture = result.Texture;
			lastResponse = "Texture Found:\n";
		}
		
		PictureInfo.text = lastResponse;
	
		Debug.Log("response" + lastResponse);
    }
	
	private int score = 10000;
	
    void LogCallback(FBResult response)
    {
        if (!string.IsNullOrEmpty (response.Error)) {
            Debug.Log ("FBShare Error Response:\n" + response.Error);
        } else if (!string.IsNullOrEmpty (response.Text)) {
			
			var dict = Json.Deserialize(response.Text) as Dictionary<string, object>;
			if(!UserData.fbShared)
			{
				// The +10 reward is granted at most once: only while fbShared is false and the
				// response has neither a cancelled nor an error key, then saved.
				if(!dict.ContainsKey("cancelled") && !dict.ContainsKey("error"))
				{
					MenuManager.SetText("Share Success +10 Revives");
					UserData.upgradeLevel_diamonds += 10;
					UserData.fbShared = true;
					UserData.Save();
				}
			}
        }
    }
	
	public void Share()
	{
		// When logged out this only starts login; Share must be called again to post.
		if(!(FB.IsLoggedIn))
			CallFBLogin();
		else
	        FB.Feed(
	                string.Empty,
					"https://store.example/apps/game",
					"Hey, I`ve just finished playing SolviNix Adventure. This game is awesome. \nJoin SolviNix Fan Club in our quest!",
	                "Solvinix Calls You!",
	                "Solvinix Adventure",
					"http://images.example/share.jpg",
	                string.Empty,
	                string.Empty,
	                string.Empty,
	                string.Empty,
	                null,
	                LogCallback);
    }

    //--------jsonparse----------------------
    public static Dictionary<string, string> DeserializeJSONProfile(string response)
    {
        // Returns only first_name, or an empty dictionary when that key is absent.
        var responseObject = Json.Deserialize(response) as Dictionary<string, object>;
        object nameH;
        Dictionary<string, string> retVal = new Dictionary<string, string>();

        //Profile
        if (responseObject.TryGetValue("first_name", out nameH))
        {
            retVal["first_name"] = (string)nameH;
        }

        return retVal;
    }
	
}
