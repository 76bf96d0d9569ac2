/*
 * Builds and fills the achievements list. Start clones the item template once per achievement set
 * and wires each clone's named children into parallel arrays indexed by row. It then lays out the
 * grid, loads the data and draws either the active mission or every set. Each collect button is
 * renamed "set_element" so OnRewardCollect can find its achievement. Collecting marks it used and
 * grants its chest, and SetAllAchievements redraws the rows from those flags.
 */
using UnityEngine;
using System;

public class MenuAchivments : SingletonBehaviour<MenuAchivments>
{	
	public Transform AchivmentsContent;	
	public Transform[] Achivments;				
	public Material Localmaterial;
	public Material GlobalMaterial;
	public Material DoneMaterial;
	public UIGrid GridController;
	public GameObject ItemObject;	
	public UILabel CountInfo;
	public UILabel MultiplierInfo;	
	public UILabel MissionSetInfo;
	
	//mission
	public bool MissionsEnabled = false;
	public UISprite[] ProgressBar;
	public UISprite[] ButtonBackground;
	public GameObject[,] CompleteMark;
	public GameObject[,] Prizes;
	public GameObject[] Buttons;
	public UILabel[] Titles;
	public UILabel[] Decription;
	public UILabel[] ProgressInfo;
	public UILabel[] ButtonInfo;	
	public GameObject[] CompleteAchievement;	
		
	void Start()
	{		
		// There is one row per set in the library dictionary. The arrays below are replaced by new
		// ones of this size.
		int size = AchievementLibrary.dict.Count;
		
		Achivments = new Transform[size];
		
		Titles = new UILabel[size];
		Decription = new UILabel[size];
		ProgressInfo = new UILabel[size];
		ProgressBar = new UISprite[size];
		Buttons = new GameObject[size];
		ButtonBackground = new UISprite[size];
		ButtonInfo = new UILabel[size];
		// Each row has three columns, one star and one chest per element. SetAllAchievements
		// indexes them by element, so a set may have at most three elements.
		CompleteMark = new GameObject[size,3];
		CompleteAchievement= new GameObject[size];
		Prizes = new GameObject[size,3];
				
		for(int i = 0; i < size; i++)
		{
			// Row 0 reuses the template itself. Later rows are copies placed under the same parent
			// with the same local transform.
			GameObject achvmentItem = i==0? ItemObject : Instantiate(ItemObject) as GameObject;
			Achivments[i] = achvmentItem.transform;
			
			// The number is zero-padded so names compare in index order as strings: M03 comes
			// before M12, whereas M3 would come after M12.
			achvmentItem.name = i < 10? "M0" + i : "M" + i;						
		
			achvmentItem.transform.parent = ItemObject.transform.parent;		
			achvmentItem.transform.localPosition = ItemObject.transform.localPosition;
			achvmentItem.transform.localRotation = ItemObject.transform.localRotation;
			achvmentItem.transform.localScale = ItemObject.transform.localScale;
			
			// Children are matched by exact name. If a row lacks one, that array slot stays null.
			foreach(Transform child in Achivments[i])
			{				
				switch(child.name)
				{							
				case "Label-Title":					
					Titles[i]			= child.GetComponent<UILabel>();
					break;
				case "Label-Description":			
					Decription[i]		= child.GetComponent<UILabel>();
					break;
				case "Star 1":						
					CompleteMark[i,0]		= child.gameObject;					
					break;
				case "Star 2":						
					CompleteMark[i,1]		= child.gameObject;					
					break;
				case "Star 3":					
					CompleteMark[i,2]		= child.gameObject;					
					break;
				case "Mission - ProgressBar":	
					ProgressBar[i]		= child.GetComponent<UISprite>();
					break;
				case "Label-Progress":			
					ProgressInfo[i]		= child.GetComponent<UILabel>();
					break;
				case "Complete-Mark":			
					CompleteAchievement[i]   = child.gameObject;
					break;
					
				case "BTN Collect":
					Buttons[i]			= child.gameObject;				
					// All collect buttons share one handler, which tells rows apart by the name
					// SetAllAchievements gives each button.
					UIEventListener.Get (Buttons[i]).onClick = OnRewardCollect;
					ButtonBackground[i] = child.FindChild("Button-Background").GetComponent<UISprite>();
					ButtonInfo[i]		= child.FindChild("Button-Label").GetComponent<UILabel>();
					// The chest names matter because OnRewardCollect grants the item named by the
					// chest object.
					Prizes[i,0]    = child.FindChild("Chest3").gameObject as GameObject;
					Prizes[i,1]    = child.FindChild("Chest4").gameObject as GameObject;
					Prizes[i,2]    = child.FindChild("Chest5").gameObject as GameObject;
					break;
				}								
			}			
		}	
		
		GridController.Reposition();
		AchievementLibrary.Load();
		
		if(MissionsEnabled)
			setAchivments();
		else
			SetAllAchievements();
	}
	
	public void setAchivments()
	{		
		// Each preset row pairs a set index with an element index, and preset row i fills label
		// row i.
		int[,] set = AchievementLibrary.MissionPresets[AchievementLibrary.ActiveMission];		
		MissionSetInfo.text = "" + (AchievementLibrary.ActiveMission+1) + "/" + AchievementLibrary.MissionPresets.Count;
		
		// For example, ActiveMission 3 shows "4/N" above, and here gives +6 and a multiplier of 6
		// pushed to the HUD.
		MultiplierInfo.text = "+"+AchievementLibrary.ActiveMission*2+" Point\nMultiplier";
		NGuiHud.AchievementsMultiplier = AchievementLibrary.ActiveMission*2;
		NGuiHud.Instance.MultiplierLabel.text = "x" + NGuiHud.AchievementsMultiplier;		
		
		if(!AchievementLibrary.IsComplete())
		{
			for(int i = 0; i < set.GetLength(0); i++)
			{
				Achievement achive = AchievementLibrary.dict[set[i,0]].Elements[set[i,1]];
				
				Decription[i].text = achive.Description;
				
				if(achive.Global)
				{
					// For example, GlobalValue 30 of MaxValue 120 gives 0.25, shown as 25. A value
					// past the maximum clamps to 100 and fills the bar.
					float value = ((float)AchievementLibrary.dict[set[i,0]].GlobalValue/(float)achive.MaxValue);
					int percent = (int)Mathf.Clamp(value*100,0,100);					
					
					if(percent < 100)
					{
						ProgressInfo[i].gameObject.SetActive(true);
						ProgressInfo[i].text = percent.ToString()+"\n";	
						ProgressBar[i].fillAmount = value;
					}
					else
					{
						ProgressInfo[i].gameObject.SetActive(false);
						ProgressInfo[i].text = string.Empty;
						ProgressBar[i].fillAmount = 1;
					}
				}
				else
				{				
					ProgressInfo[i].gameObject.SetActive(false);				
					ProgressBar[i].fillAmount = 0;
				}
				
				if(achive.Done)
					ProgressBar[i].fillAmount = 1;
				
			}
		}
		else
		{
			MissionSetInfo.text = "Done!";
			MultiplierInfo.text = "x20";
			
			// The flag is set and saved only the first time every mission is complete.
			if(!UserData.nflRobo)
			{
				UserData.nflRobo = true;
				UserData.Save();
			}
			
			NGuiHud.AchievementsMultiplier = 20;
			NGuiHud.Instance.MultiplierLabel.text = "x" + NGuiHud.AchievementsMultiplier;
			for(int i = 0; i < Achivments.Length; i++)
				Achivments[i].gameObject.SetActive(false);
		}
	}
	
	public void SetAllAchievements()
	{		
		AchievementSet[] achives = AchievementLibrary.GetAchievementSets();
		
		int done = 0;
		int dones = 0;
		
		// Each set walks its elements in order. Collected ones before the current element only
		// update their text and stars, then continue. The walk stops at the first element not yet
		// collected, so the row shows that element's button, chest and progress.
		for(int i = 0; i < achives.Length;i++)
		{	
			for(int e = 0; e < achives[i].Elements.Length; e++)
			{
				Achievement achive = achives[i].Elements[e];
				
				Decription[i].text = achive.Description;
				Titles[i].text = achive.Name;
				
				CompleteMark[i,e].SetActive(achive.Done);
				CompleteAchievement[i].SetActive(false);
				
								
				if(achive.Used)
				{
					dones++;
					
					// The row shows as finished, with its button hidden, only when its last
					// element is collected.
					if(e == achives[i].Elements.Length-1)
					{
						Buttons[i].SetActive(false);
						
						CompleteAchievement[i].SetActive(true);
					}
					else
						continue;
				}
				else if(achive.Done)
				{
					dones++;
					ButtonBackground[i].color = Color.white;
					ButtonInfo[i].text = "Collect";
				}
				else
				{
					ButtonBackground[i].color = new Color(0,0,0,0.25f);
					ButtonInfo[i].text = "Reward";
				}
				
				// All chests are hidden, then the one for this element is shown, so e picks
				// Chest3, Chest4 or Chest5.
				for(int p = 0; p < achives[i].Elements.Length; p++)
					Prizes[i,p].SetActive(false);				
				Prizes[i,e].SetActive(true);
				
				// For example, set 4, element 1 becomes "4_1", which OnRewardCollect parses back.
				Buttons[i].name =  "" + i + "_" + e;
				
				if(achive.Global)
				{
					ProgressBar[i].gameObject.SetActive(true);
					float value = ((float)achives[i].GlobalValue/(float)achive.MaxValue);
					int percent = (int)Mathf.Clamp(value*100,0,100);					
					
					if(percent < 100)
					{
						ProgressInfo[i].gameObject.SetActive(true);
						ProgressInfo[i].text = percent.ToString()+"%";	
						ProgressBar[i].fillAmount = value;
					}
					else
					{
						ProgressInfo[i].gameObject.SetActive(false);
						ProgressInfo[i].text = string.Empty;
						ProgressBar[i].fillAmount = 1;
					}
				}
				else
				{				
					ProgressInfo[i].gameObject.SetActive(false);				
					ProgressBar[i].gameObject.SetActive(false);
				}
				
				if(achive.Done && !achive.Used)
					break;
				
				if(!achive.Done) break;			
				
				done++;
			}			
		}
		
		// dones counts collected and collectable elements across all sets. For example, a set with
		// two collected elements and a third ready adds 3, but adds 2 if the third is not done.
		MissionSetInfo.text = dones + "/48";
	}
	
	void Update()
	{		
	}
	
	public void UpdateInfo(int index)
	{	
	}	
	
	public void OnRewardCollect(GameObject rewardElement)
	{		
		// The name must have the "set_element" form that SetAllAchievements writes.
		string[] indexes = rewardElement.name.Split('_');
		AchievementSet[] sets = AchievementLibrary.GetAchievementSets();
		
		int set = int.Parse(indexes[0]);
		int element = int.Parse(indexes[1]);		
		
		Achievement achive = sets[set].Elements[element];
		
		// An achievement that is not done or is already used is ignored, so a second click grants
		// nothing. The row is not redrawn here.
		if(achive.Done && !achive.Used)
		{			
			achive.Used = true;
			ChestManager.AddItem(Prizes[set,element].name);
			
			foreach(UITweener tw in Prizes[set,element].GetComponents<UITweener>())
				tw.PlayForward();
			
			Debug.Log("Ach Used");
		}
		Debug.Log("try Ach");
	}
	
	
	public void OnCollect()
	{
		SetAllAchievements();
	}
}
