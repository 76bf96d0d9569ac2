/*
 * Tracks a sequence of treasure-hunt goals in Value, each with a timed window. Awake restores the
 * window start and loads state through Init, which sets the static IsDone and Left from
 * UserData.HunTreasure. Awake then pays any pending weekly prize for the loaded hunt index. Update
 * shows the remaining time and, on expiry, starts a new window and moves to the next hunt or back
 * to the first. OnDestroy saves the remaining time with a timestamp.
 */
using UnityEngine;
using System;
using System.Globalization;

public class WeeklyHunt : MonoBehaviour
{	
	public UILabel TimerText;
	public UILabel TimerDescription;
	public float MaxTime = 240;
	
	private int ChallengeId;
	private float _timeLeft;

	public Material Normal;
	public Material Done;
	public UILabel[] CountText;
	public UISprite[] HuntBackground;
	public int[] Value;
	
	public static DateTime currentDateTime;
	private static string TimeTicks = string.Empty;	
	
	public static bool IsDone;
	public static int Left;
	public static bool AddWeeklyPrize = false;
	
	private bool HuntComplete = false;
	
	public bool Debug_Reset;
	
	private void Awake()
	{			
		TimeTicks = PlayerPrefs.GetString("HuntTimeTicks");					
		if(TimeTicks != string.Empty)
		{
			currentDateTime = DateTime.ParseExact(TimeTicks,"O",CultureInfo.InvariantCulture);
		}	
		else
			currentDateTime = DateTime.Now;		
		
		Init();
		
		if(AddWeeklyPrize)
		{	
			// Only hunt ids 0 to 3 pay a prize. Any other id pays nothing, but the flag is still
			// cleared.
			switch(ChallengeId)
			{
			case 0:
				UserData.Coins = UserData.Coins + 500;
				break;
			case 1:
				UserData.Coins = UserData.Coins + 2000;
				break;
			case 2:
				UserData.upgradeLevel_immortal = UserData.upgradeLevel_immortal + 5;
				break;
			case 3:
				UserData.upgradeLevel_diamonds = UserData.upgradeLevel_diamonds + 10;
				break;
			}
			
			AddWeeklyPrize = false;
		}
	}
	
	void Start()
	{				
	}
	
	void Update()
	{	
		if(!HuntComplete)
		{
			float diff = (float)(DateTime.Now-currentDateTime).TotalSeconds;				
			float left = _timeLeft -  diff;
			
			if(left <= 0)
			{	
				ResetChallanges();			
			}			
			
			TimeSpan time = TimeSpan.FromSeconds(left);		
			
			int day = time.Days;
			
			if(day == 0)
				TimerText.text = string.Format("{0:D2}:{1:D2}:{2:D2}",time.Hours,time.Minutes,time.Seconds);
			else
				TimerText.text = (day+1).ToString()+ " Days left";  
		}
		else
		{
			TimerDescription.renderer.enabled = false;
			TimerText.text = "Hunting Complete";
		}
			
		if(Debug_Reset)
		{
			Reset();
			Debug_Reset = false;
		}
	}
	
	public void Init()
	{		
		Load();
		SetMaterials();
		ResetMaterial();
		SetMark();
		
		// Progress is capped at the goal, so reaching the goal more than once does not go past it.
		// An id equal to the number of hunts has no goal left: every hunt is done.
		if(ChallengeId == Value.Length)
		{
			IsDone = true;
			Left = 0;
		}
		else if(UserData.HunTreasure >= Value[ChallengeId])
		{
			IsDone = true;
			UserData.HunTreasure = Value[ChallengeId];			
			Left = 0;
		}
		else
		{
			IsDone = false;
			Left = Value[ChallengeId] - UserData.HunTreasure;
			Debug.Log ("Hunt Left: " + Left);
		}
		
		Debug.Log ("Load: " + UserData.HunTreasure);
	}
	
	private void ResetChallanges()
	{		
		currentDateTime = DateTime.Now;
		_timeLeft = MaxTime;
		
		PlayerPrefs.SetFloat("HuntTime",_timeLeft);
		PlayerPrefs.SetString("HuntTimeTicks",currentDateTime.ToString("O"));
		
		// If the goal was missed, the id becomes -1, so NextChallange stores 0 and the sequence
		// restarts at the first hunt. Otherwise it stores the next id.
		if(UserData.HunTreasure < Value[ChallengeId])
			ChallengeId = -1;
		
		NextChallange();
		// Init has reloaded the new hunt and progress was zeroed, so Left is that hunt's full
		// goal.
		if(!IsDone)
			Left = Value[ChallengeId];		
	}
	
	private void Load()
	{
		_timeLeft = PlayerPrefs.GetFloat("HuntTime");
		ChallengeId = PlayerPrefs.GetInt("HuntId");
		
		// HuntComplete stops the timer once the id is past the last hunt or the last hunt's goal
		// is met. The && checks the id first, so Value is indexed only when the id is valid.
		if(ChallengeId == HuntBackground.Length)
			HuntComplete = true;
		if(ChallengeId+1 == HuntBackground.Length && UserData.HunTreasure >= Value[ChallengeId])
			HuntComplete = true;
	}	
	
	private void SetMaterials()
	{
	}
	
	private void ResetMaterial()
	{
	}
	
	private void SetMark()
	{
		for(int i = 0; i < CountText.Length; i++)
		{
			// Earlier hunts show full, the current one shows progress, and later ones show zero.
			// For example, id 1, Value {10,20,30} and treasure 5 give 10/10, 5/20, 0/30.
			if(ChallengeId == i)
				CountText[i].text = UserData.HunTreasure.ToString()+"/"+Value[i];
			else if(i < ChallengeId)
				CountText[i].text = Value[i]+"/"+Value[i];
			else
				CountText[i].text = "0/"+Value[i];
		}
	}
	
	private void NextChallange()
	{		
		UserData.HunTreasure = 0;
		
		PlayerPrefs.SetInt("HuntId",ChallengeId+1);
		PlayerPrefs.Save();
		
		Init();
	}
	
	public void Reset()
	{		
		ChallengeId = 0;
		_timeLeft  = 0;
		
		PlayerPrefs.SetInt("HuntId",ChallengeId);
		// The stored time is zero or below, so after Init reloads it, the next Update finds the
		// window expired and starts a new one.
		PlayerPrefs.SetFloat("HuntTime",_timeLeft - (float)(DateTime.Now-currentDateTime).TotalSeconds);
		PlayerPrefs.SetString("HuntTimeTicks",DateTime.Now.ToString("O"));		
		PlayerPrefs.Save();
		
		Init();
	}
	
	private void OnDestroy()
	{
		PlayerPrefs.SetFloat("HuntTime",_timeLeft - (float)(DateTime.Now-currentDateTime).TotalSeconds);
		PlayerPrefs.SetString("HuntTimeTicks",DateTime.Now.ToString("O"));
		PlayerPrefs.Save();
		Debug.Log ("Save: " + UserData.HunTreasure);
	}
	
	
}
