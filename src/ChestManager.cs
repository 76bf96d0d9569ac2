/*
 * Keeps a grid of chest slots, shows the model for each slot's chest, and runs the chest-opening
 * lottery that grants prizes. Inventory holds one value per slot: 0 for empty, or 1 to 6 for the
 * EChestType values. It is stored in PlayerPrefs as a semicolon list. Clicking a slot calls
 * RemoveChest, which opens the lottery panel for that chest. The lottery button then reveals
 * random prize cards, and a second press grants them through AddItem by card name and closes the
 * panel. InventoryCount tracks filled slots and is sent to MenuManager after each change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChestManager : SingletonBehaviour<ChestManager>
{
	//Chest Panel
	public GameObject ChestOpenPanel;
	public GameObject ChestLockPanel;
	public GameObject PrizeHolder;

	public GameObject[] Chests;
	public GameObject[] ChestsPrizeContainer;
	public Animation PrizeAnimation;

	//Inventory stuff  
	public Transform ChestsRoot;
	/// <summary>
	/// One entry per slot, row-major with four columns. Its length also sets how many children of
	/// ChestsRoot Awake reads.
	/// </summary>
	public int[] Inventory;
	/// <summary>
	/// Set once no empty slot is left; AddChest refuses to add while it is true.
	/// </summary>
	public bool IsFull;
   
	/// <summary>
	/// Index of the first empty slot, or -1. AddChest writes into this slot, so UpdateSlots must
	/// compute it before the first add.
	/// </summary>
	private int _emptySlot;
	private int _maxSlots;
	private string _chestPrizeName;
	private int _chosenChestValue;
	private GameObject _chosenChest;
	private GameObject _chosenPrize;
	private List<GameObject> _chosenPrizes = new List<GameObject>();
	/// <summary>
	/// True between revealing prizes and closing the panel, which makes the lottery button
	/// alternate between the two actions.
	/// </summary>
	private bool _LockChestLottery;
	private List<GameObject> _childs = new List<GameObject>();
	private string[] _locksDescription = new string[] { string.Empty };
    
	//Locks ( cannot open chest while the lock is on )
	private class ChestLock
    {
       
    }
    
    public enum EChestType
    {
        Standard = 1, 
        Daily,
        Rare, 
        Epic, 
        Legendary,
		MysteryCard
    }

    public enum ELockType
    {
        FacebookLock = 0, 
        DiamondPackLock, 
        CoinPackLock, 
        ChestBuyLock
    }

	/// <summary>
	/// Save and Load walk rows times columns, which is 24 entries, so Inventory must hold at least
	/// that many.
	/// </summary>
	private int _rows = 6;
	private int _columns = 4;

	private void Awake()
	{
		// Each slot child has seven children. Indexes 0 to 5 are the models for chest types 1 to
		// 6, and UpdateSlots keeps index 6 hidden.
		_chestsTransforms = new Transform[24, 7];
		
		for (int i = 0; i < Inventory.Length; i++)
		{
			Transform parent = ChestsRoot.GetChild(i);

			for(int j = 0; j < 7; j++)
			{
				_chestsTransforms[i, j] = parent.GetChild(j);
			}
			
			_childs.Add(parent.gameObject);
		}

		_maxSlots = Inventory.Length;

		// Restores the stored inventory and runs UpdateSlots, which shows the saved chests and
		// finds the first empty slot.
		OnLoad();
		
		ChestOpenPanel.SetActive(false);
		
		foreach(GameObject g in Chests)
		{
			g.SetActive(false);
		}
		
		// Hides every prize card so that only the cards picked by StartChestLottery become
		// visible.
		foreach(GameObject g in ChestsPrizeContainer)
		{
			foreach(Transform t in g.transform)
			{
				foreach(Transform card in t.GetChild(0).GetChild(0))
				{
					card.gameObject.SetActive(false);
				}
			}
		}

		InventoryCount = GetInventoryCount();

		MenuManager.Instance.UpdateInventoryCount(InventoryCount);
	}

	public bool _debugAdd = false;
	public EChestType _debugChestToAdd = EChestType.Daily;

	private void Update()
	{
		// Ticking _debugAdd in the inspector adds one chest of _debugChestToAdd on the next frame,
		// then clears the flag.
		if (_debugAdd)
		{
			AddChest(_debugChestToAdd);
			_debugAdd = false;
		}
	}

	public Transform[,] _chestsTransforms ;


	private void UpdateSlots()
	{
		_emptySlot = -1;

		for (int i = 0; i < Inventory.Length; i++)
		{
			bool slotIsEmpty = true;

			// A model is shown only when the slot value minus one equals the child index, so a
			// value of 3 shows child 2 and a value of 0 leaves all of them hidden.
			for (int j = 0; j < _chestsTransforms.GetLength(1) - 1; j++)
			{
				if (Inventory[i] - 1 == j)
				{
					slotIsEmpty = false;
					_chestsTransforms[i, j].gameObject.SetActive(true);
				}
				else
				{
					_chestsTransforms[i, j].gameObject.SetActive(false);
				}
			}
			_chestsTransforms[i, _chestsTransforms.GetLength(1) - 1].gameObject.SetActive(false);

			// Only the first empty slot is kept.
			if (slotIsEmpty && _emptySlot == -1)
			{
				_emptySlot = i;
			}
		}
		
		if (_emptySlot == -1)
		{
			IsFull = true;
		}
	}

	/// <summary>
	/// Returns the lowest index whose value is 0, or -1 when every slot is filled.
	/// </summary>
	private int FindNextEmptySlot()
	{
		int emptySlot = -1;
		
		for(int i = 0; i < Inventory.Length; i++)
		{
			if (Inventory[i] == 0)
			{
				emptySlot = i;
				break;
			}
		}
		
		return emptySlot;
	}

	public int InventoryCount = 0;

	/// <summary>
	/// Counts the slots that hold a chest. Only Awake uses it, to seed InventoryCount, which later
	/// moves by one per add or remove.
	/// </summary>
	public int GetInventoryCount()
	{
		int _count = 0;
		
		for(int i = 0; i < Inventory.Length;i++)
		{
			if (Inventory[i] > 0)
				_count++;
		}
		return _count;
	}

	/// <summary>
	/// chestValue is the chest type minus one, so it indexes Chests and ChestsPrizeContainer from 0
	/// (Standard) upward.
	/// </summary>
	private void ShowChestLotteryPanel(int chestValue)
	{
		_chosenChestValue = chestValue;
		_chosenChest = Chests[chestValue];
		_chosenChest.SetActive(true);
		// Rewind, Play, Sample and Stop together pose the chest at the first frame without leaving
		// it playing, ready for StartChestLottery.
		_chosenChest.animation.Rewind();
		_chosenChest.animation.Play();
		_chosenChest.animation.Sample();
		_chosenChest.animation.Stop();
		ChestsPrizeContainer[_chosenChestValue].SetActive(true);
		
		ChestOpenPanel.SetActive(true);
	}
	
	private void HideChestLotteryPanel()
	{
		if (_LockChestLottery)
		{
			// Prizes are granted before the list is cleared; in the other order nothing would be
			// granted.
			AddChestPrize();
			_chosenChest.SetActive(false);
			_chosenPrizes.Clear();
			_LockChestLottery = false;
			ChestsPrizeContainer[_chosenChestValue].SetActive(false);
			ChestOpenPanel.SetActive(false);
		}
	}
	
	private void StartChestLottery()
	{
		if (!_LockChestLottery)
		{
			_LockChestLottery = true;
			_chosenChest.animation.Play();
			
			// Higher chests reveal more cards, one from each of the first scopeDepth prize slots:
			// Standard (value 0) reveals one card and Legendary (value 4) reveals five.
			int scopeDepth = _chosenChestValue + 1;
			
			//Showing random prizes from available lot container
			for(int i = 0; i < scopeDepth; i++)
			{
				Transform tWorld = ChestsPrizeContainer[_chosenChestValue].transform.GetChild(i);
				Transform tParent = tWorld.GetChild(0).GetChild(0);
				
				// Picks one card among the holder's children; with 4 cards, a Next() result of 10
				// picks index 2.
				int randomPrize = WorldManager.Random.Next() % tParent.childCount;

				GameObject card = tParent.GetChild (randomPrize).gameObject;
				card.SetActive(true);
								
				_chosenPrizes.Add(card);

				tWorld.GetComponent<UIPlayTween>().Play(true);
							
			}
		}
	}

	private void AddChestPrize()
	{
		foreach(GameObject gameObject in _chosenPrizes)
		{
			// AddItem picks the reward from the card's GameObject name, so renaming a card changes
			// its prize.
			AddItem(gameObject.name);
			gameObject.gameObject.SetActive (false);
		}

		_chestPrizeName = String.Empty;

	}
	
	private void Save() 
	{
		string chestData = string.Empty;
		
		for(int i = 0; i < _rows; i++)
		{
			for(int j = 0; j < _columns; j++)
			{
				// Every value is followed by ';', which gives a string like "1;0;3;...;" with a
				// trailing separator.
				chestData +=  this.Inventory[i * _columns + j] + ";";
			}
		}
		
		PlayerPrefs.SetString("ChestInventory",chestData);
    }
    
    private void Load() 
	{
		string data = PlayerPrefs.GetString("ChestInventory");
		
		if (!string.IsNullOrEmpty(data))
		{
			// The trailing ';' leaves an empty last piece that the loop never reads. int.Parse
			// throws if a stored entry is not a number.
			string[] chestData = data.Split(new char[]{';'});
			
			for(int i = 0; i < _rows; i++)
			{
				for(int j = 0; j < _columns; j++)
				{
					int index = i * _columns + j;
					
					this.Inventory[index] = int.Parse(chestData[index]);
				}
			}
		}
		
		// Runs even when nothing is saved, so the slot visuals and the empty-slot index are set
		// either way.
		UpdateSlots();
    }   
    
	public bool AddChest(EChestType chestType)
	{
		bool success = false;

		if (!IsFull)
		{
			int type = (int)chestType;

			_chestsTransforms[_emptySlot, type - 1].gameObject.SetActive(true);
			this.Inventory[_emptySlot] = type;
			
			// Example: slots [3,0,2,0,...] with _emptySlot 1. Adding Epic stores 4 in slot 1, and
			// the next empty slot becomes 3.
			_emptySlot = FindNextEmptySlot();
			
			if (_emptySlot == -1)
			{
				IsFull = true;
			}

			success = true;

			InventoryCount++;

			MenuManager.Instance.UpdateInventoryCount(InventoryCount);
		}

		return success;
	}

	public void RemoveChest(int slot)
	{
		// Clicks on empty slots are ignored.
		if(this.Inventory[slot] > 0)
		{		
			// Value 6 (MysteryCard) opens the mystery cards panel; every other type opens the
			// lottery at type minus one.
			_chestsTransforms[slot, this.Inventory[slot] - 1].gameObject.SetActive (false);
			
            
			// Open the chest panel and start the lottery!
			if( this.Inventory[slot] != 6)
				ShowChestLotteryPanel(this.Inventory[slot] - 1);
			else 
				MenuManager.Instance.OnMysteryCardsPanel();
			
			this.Inventory[slot] = 0;
			// This is the lowest free index, which may be this slot or an earlier one.
			_emptySlot = FindNextEmptySlot();
			IsFull = false;

			InventoryCount--;

			MenuManager.Instance.UpdateInventoryCount(InventoryCount);
		}
	}
	
	public void UnlockChest(ELockType lockType)
	{
	}

	public void OnChestLotteryButton()
	{
		if (_LockChestLottery)
		{
			HideChestLotteryPanel();
		}
		else
		{
			StartChestLottery();
		}
	}
    
    public static void OnSave()
    {
        Instance.Save();
    }
    
    public static void OnLoad()
    {
		Instance.Load();
    }
    
    /// <summary>
    /// Only the array and the stored string are cleared here; slot models and InventoryCount are
    /// not touched.
    /// </summary>
    public static void OnReset()
    {
		for(int i = 0; i < Instance.Inventory.Length; i++)
		{
			Instance.Inventory[i] = 0;
		}
		
		OnSave();
	}

	private void OnDestroy()
	{
		OnSave();
    }

	private void ShowMysteryCardsPanel()
	{
		MenuManager.Instance.OnMysteryCardsPanel();
	}
    
	/// <summary>
	/// Grants the reward named by a prize card, then saves user data. A name that is not listed
	/// changes nothing but still triggers the save.
	/// </summary>
	public static void AddItem(string name)
	{
		Debug.Log ("ADD: " + name);
		
		switch(name)
		{
			case "Exp1":
			{
           	    // Adds a share of NextLevelExperience, truncated: with 1050 needed, Exp2 adds
           	    // (int)262.5 = 262.
           	    UserData.Experience += (int)(UserData.NextLevelExperience * 0.1f);
				break;
			}
			case "Exp2":
			{
				UserData.Experience += (int)(UserData.NextLevelExperience * 0.25f);
				break;
			}
			case "Exp3":
			{
                UserData.Experience += (int)(UserData.NextLevelExperience * 0.5f);
				break;
			}
			case "Exp4":
			{
                UserData.Experience += (int)(UserData.NextLevelExperience * 0.75f);
				break;
			}
			//coins
			case "Coin1":
			{
				UserData.Coins += 25;
				break;
			}
			case "Coin2":
			{
				UserData.Coins += 100;
				break;
			}
			case "Coin3":
			{
				UserData.Coins += 500;
				break;
			}
			case "Coin4":
			{
				UserData.Coins += 1000;
				break;
			}
			//diamonds
			case "Diamond1":
			{
				UserData.upgradeLevel_diamonds += 1;
				break;
			}
			case "Diamond2":
			{
				UserData.upgradeLevel_diamonds += 2;
				break;
			}
			case "Diamond3":
			{
				UserData.upgradeLevel_diamonds += 3;
				break;
			}
			case "Diamond4":
			{
				UserData.upgradeLevel_diamonds += 5;
				break;
			}
			// chests
			case "Chest1":
			{
            	// The result of AddChest is ignored, so a chest prize won with a full inventory is
            	// not added.
            	Instance.AddChest(EChestType.Standard);
				break;
			}
			case "Chest2":
			{
                Instance.AddChest(EChestType.Daily);
				break;
			}
			case "Chest3":
			{
                Instance.AddChest(EChestType.Rare);
				break;
			}
			case "Chest4":
			{
                Instance.AddChest(EChestType.Epic);
				break;
			}
			case "Chest5":
			{
                Instance.AddChest(EChestType.Legendary);
				break;
			}			
			//Parts
			case "Item_male_skin_01":
				UserData.Parts.Add(name, 1);
				break;
			case "Item_male_skin_02":
				UserData.Parts.Add(name, 1);
				break;
			case "Item_male_skin_03":
				UserData.Parts.Add(name, 1);
				break;
			case "Item_male_skin_04":
				UserData.Parts.Add(name, 1);
				break;
			case "Item_female_skin_01":
				UserData.Parts.Add(name, 1);
				break;
			case "Item_female_skin_02":
				UserData.Parts.Add(name, 1);
				break;
			case "Item_female_skin_03":
				UserData.Parts.Add(name, 1);
				break;
			case "Item_female_skin_04":
				UserData.Parts.Add(name, 1);
				break;
			case "Item_weapon_01":
				UserData.Parts.Add(name, 1);
				break;
			case "Item_weapon_02":
				UserData.Parts.Add(name, 1);
				break;
			case "Item_weapon_03":
				UserData.Parts.Add(name, 1);
				break;
			case "Item_weapon_04":
				UserData.Parts.Add(name, 1);
				break;
			case "Item_banner_type_01":
				UserData.BannerCollectedParts += 1;
				break;
			case "Item_banner_type_02":
				UserData.BannerCollectedParts += 3;
				break;
			case "Item_banner_type_03":
				UserData.BannerCollectedParts += 5;
				break;
			case "Card":
				// Invoke finds ShowMysteryCardsPanel by name after 1.5 seconds, so that method
				// must keep its name.
				Instance.Invoke("ShowMysteryCardsPanel",1.5f);
				break;
			case "Item":
				break;
				
			default:
				break;
		}
		
		UserData.Save();
	}
	
}
