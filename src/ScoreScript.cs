/*
 * Counts per-session scores by achievement type name and checks them against the active local and
 * global achievements in AchievementLibrary. OnAchivment is the entry point: AddScore updates the
 * session count, then each active achievement that reaches its MaxValue is announced, marked done
 * and followed by UpdateMissions, which advances mission presets, rebuilds the ActiveMissions text
 * and saves the library.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ScoreScript : SingletonBehaviour<ScoreScript>
{
    public delegate void OnScoreAdded(string name);

	public float StopComboTime = 5.0f;

	public bool AchievementsDone;
	public Dictionary<Guid, List<string>> Combos;
	private float comboTimeLeft;
	private Dictionary<string, int> dict;

	public event OnScoreAdded ScoreAdded;

	public string[] ActiveMissions;

	public AchievementSet[] Sets;

	public bool OnlyMissions;

	public bool Reset;

	public bool bSkipMission;

	private void Awake()
	{
		Combos = new Dictionary<Guid, List<string>>();
		dict = new Dictionary<string, int>();
		
		Sets = AchievementLibrary.dict.Values.ToArray();
	}
	// Use this for initialization
	private void Start()
	{
	}

	private void BuildActiveMissionsArray() {
		// Each row of the preset holds a set index into Sets in column 0 and an element level in
		// column 1, so Sets must keep the order it got from AchievementLibrary.dict in Awake.
		int[,] index = AchievementLibrary.MissionPresets[AchievementLibrary.ActiveMission];
		ActiveMissions = new string[index.GetLength(0)];
		for (int i = 0; i < ActiveMissions.Length; i++) {
			ActiveMissions[i] = Sets[index[i, 0]].Name + " Level: " + index[i,1] + " Complete: " + Sets[index[i, 0]].Elements[index[i,1]].Done;
		}
	}
		
	public void OnAchivment(Achievement.EAchivmentType type, bool ShowText = true, int value = 1, bool useMaxValue = false)
	{
		string competition = type.ToString();
		AddScore(competition, value, useMaxValue);

		AchievementSet set = AchievementLibrary.Get((int) type, OnlyMissions);
		if (set != null)
		{
			Achievement localActive = set.GetActive(false);
			if (localActive != null)
			{
				// The key is always present here because AddScore has just written it.
				if (dict[competition] >= localActive.MaxValue)
				{
					if (ShowText)
						ShowInfo(set.GetActiveIndex(false), localActive);
					set.SetDone(false);
					AchievementLibrary.OnAchievementDone(localActive);
					UpdateMissions();
				}
				set.GameValue = dict[competition];
			}
			Achievement globalActive = set.GetActive(true);
			if (globalActive != null)
			{
				// The global total adds value on every call, even when useMaxValue keeps the
				// session count at a maximum; with value 1 and MaxValue 3 the third call completes
				// it.
				set.GlobalValue += value;
				if (set.GlobalValue >= globalActive.MaxValue)
				{
					if (ShowText)
						ShowInfo(set.GetActiveIndex(true), globalActive);
					set.SetDone(true);
					AchievementLibrary.OnAchievementDone(globalActive);
					UpdateMissions();
				}
			}
		}
	}

	private void ShowInfo(int index, Achievement achievement)
	{
		NGuiHud.Instance.ShowAchievementInfo(index,achievement.Description + "\nComplete");
	}


	private void AddScore(string competition, int value = 1, bool useMaxValue = false)
	{
		// Any score restarts the combo countdown.
		comboTimeLeft = StopComboTime;
		if (dict.ContainsKey(competition))
		{
			if (useMaxValue)
				dict[competition] = Mathf.Max(dict[competition], value);
			else
				dict[competition] = dict[competition] + value;
		}
		else
		{
			dict[competition] = value;
		}
		if (ScoreAdded != null)
		{
			ScoreAdded(competition);
		}
	}

	public void UpdateMissions()
	{
		// Once the library reports complete, later calls neither rebuild the mission text nor
		// save.
		if (!AchievementsDone)
		{
			if (OnlyMissions && AchievementLibrary.IsMissionComplete())
				AchievementLibrary.NextMissions();
            if (AchievementLibrary.IsComplete())
            {
                AchievementsDone = true;
            }
			
			BuildActiveMissionsArray();
			AchievementLibrary.Save();
		}
	}


	// Update is called once per frame
	private void Update()
	{
	}

	public void SkipMission(int i)
	{
		AchievementLibrary.SkipMission(i);
		UpdateMissions();
		// Refreshes the achievements menu after the library has moved to the next mission.
		SingletonBehaviour<MenuAchivments>.Instance.setAchivments();
	}
}
