/*
 * Runs the daily challenge countdown. When time runs out, it resets the current challenge or moves
 * to the next one, then redraws the previews and day strip. The time left and the moment it was
 * measured are saved in PlayerPrefs on destroy and reloaded, so real time passing while closed
 * counts down too. Every texture shows a cell of one atlas, chosen by offsetting _uvStartRect.
 */
using UnityEngine;
using System;
using System.Globalization;

public class MenuDailyChallange : SingletonBehaviour<MenuDailyChallange>
{
	public UILabel TimerText;
	public UITexture[] DaysTextures;
	public UITexture[] PreviewTexture;
	public float MaxTime = 240;
	
	private float _timeLeft;
	private int multiplier = 1;
	
	public static DateTime currentDateTime;
	public static bool AddChallangeCoins = false;
	private static string TimeTicks = string.Empty;
	
	public static Rect _uvStartRect;
	
	public bool UpdatePart = false;
	
	public Transform DayMark;
	public UILabel[] PrizeText;
	public int[] Prizes;
	 
	private void Awake()
	{
		TimeTicks = PlayerPrefs.GetString("TimeTicks");					
		if(TimeTicks != string.Empty)
		{
			// OnDestroy writes the round-trip "O" format, so ParseExact with "O" reads it back.
			currentDateTime = DateTime.ParseExact(TimeTicks,"O",CultureInfo.InvariantCulture);
		}	
		else
			currentDateTime = DateTime.Now;		
	}
	
	void Start()
	{		
		// PrizeText and Prizes need at least seven entries, one per day.
		for(int i = 0; i < 7; i ++)
			PrizeText[i].text = Prizes[i].ToString();
		
		Init();
	}
	
	public void GivePrize()
	{
		UserData.Coins += Prizes[DailyChallenge.Instance.ChallengeId];
		UserData.Save();
	}
	
	void Update()
	{	
		if(UpdatePart)
		{
			SetMaterials();
			ResetMaterial();	
			
			UpdatePart = false;
		}
		
		// Time elapsed since the saved moment is subtracted from the stored time each frame. For
		// example, 240 stored and 250 s elapsed gives -10, which triggers a reset.
		float diff = (float)(DateTime.Now-currentDateTime).TotalSeconds;				
		float left = _timeLeft -  diff;
		
		if(left <= 0)
		{	
			ResetChallanges();			
			// ResetChallanges has set _timeLeft to MaxTime, so the timer shows the full time
			// again.
			left = _timeLeft;
		}
		
		TimeSpan time = TimeSpan.FromSeconds(left);
		TimerText.text = string.Format("{0:D2}:{1:D2}:{2:D2}",time.Hours,time.Minutes,time.Seconds);		
	}
	
	public void Init()
	{		
		Load();
		SetMaterials();
		ResetMaterial();
		SetMark();
	}
	
	private void ResetChallanges()
	{		
		currentDateTime = DateTime.Now;
		_timeLeft = MaxTime;
		
		PlayerPrefs.SetFloat("ChallangeTime",_timeLeft);
		
		if(DailyChallenge.Instance.PartNumber < DailyChallenge.TotalParts)
			DailyChallenge.Instance.Reset();
		else
			DailyChallenge.Instance.GoToNextChallange();
		
		NextChallange();
		
		multiplier++;
	}
	
	private void Load()
	{
		_timeLeft = PlayerPrefs.GetFloat("ChallangeTime");
	}	
	
	private void SetMaterials()
	{
		for(int i = 0; i < DailyChallenge.TotalParts; i ++)
		{
			if(i < DailyChallenge.Instance.PartNumber)
			{
				Rect PartUvRect = _uvStartRect;				
				// Each earned part shows a quarter of the day's cell: i%2 picks the horizontal
				// half and i/2 the vertical half. For example, part 3 of challenge 2 with cell
				// height h gets x plus width/2 and y 2h+h/2.
				PartUvRect.x = PartUvRect.x + (i%2)*PartUvRect.width*0.5f;
				PartUvRect.width = PartUvRect.width*0.5f;
				PartUvRect.y = DailyChallenge.Instance.ChallengeId*PartUvRect.height + (i/2)*(PartUvRect.height*0.5f);
				PartUvRect.height = PartUvRect.height * 0.5f;
				PreviewTexture[i].uvRect = PartUvRect;
			}
			else
			{				
				Rect PartUvRect = _uvStartRect;				
				// Parts not yet earned show the cell one row past the last challenge.
				PartUvRect.y = (DailyChallenge.MaxChallengeId+1)*PartUvRect.height;							
				PreviewTexture[i].uvRect = PartUvRect;
			}
		}
	}
	
	private void ResetMaterial()
	{
		// Days up to the current one show their own row, except the current day while its parts
		// are unfinished. The second loop gives that day and all later days the row past the last
		// challenge.
		for(int i = 0; i <= DailyChallenge.Instance.ChallengeId; i++)
		{			
			if(i == DailyChallenge.Instance.ChallengeId && DailyChallenge.Instance.PartNumber < DailyChallenge.TotalParts )
				continue;
			
			Rect UvRect = _uvStartRect;
			UvRect.y = i * UvRect.height;			
			DaysTextures[i].uvRect = UvRect;
		}
		
		for(int i = DailyChallenge.Instance.ChallengeId; i <= DailyChallenge.MaxChallengeId; i++)
		{
			if(i == DailyChallenge.Instance.ChallengeId  && DailyChallenge.Instance.PartNumber == DailyChallenge.TotalParts )
				continue;
			
			Rect UvRect = _uvStartRect;
			UvRect.y = (DailyChallenge.MaxChallengeId+1) * UvRect.height;			
			DaysTextures[i].uvRect = UvRect;
		}
	}
	
	private void SetMark()
	{
		DayMark.parent = DaysTextures[DailyChallenge.Instance.ChallengeId].transform;
		DayMark.localPosition = Vector3.zero;
	}
	
	private void NextChallange()
	{
		Init();
	}
	
	private void OnDestroy()
	{
		// Saves the time left at this moment together with the current timestamp, so the next run
		// subtracts only the time since closing.
		PlayerPrefs.SetFloat("ChallangeTime",_timeLeft - (float)(DateTime.Now-currentDateTime).TotalSeconds);
		PlayerPrefs.SetString("TimeTicks",DateTime.Now.ToString("O"));	
	}
	
}
