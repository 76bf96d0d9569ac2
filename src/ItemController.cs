/*
 * Drives one shop entry: its level, progress markers, price label and purchase flow. Level-based
 * items take prices from a three- or five-step table, chosen by the number of markers, and lock
 * once every marker is lit. Other items use the fixed Cost. Buy first checks funds for the item's
 * category, then charges and applies the purchase. It ends with UserData.UseItem, Save and
 * Prepare, which reloads user data and resets itemLevel from it. Diamond entries also refresh
 * their labels whenever UserData raises OnDataChange.
 */
using UnityEngine;
using System.Collections;

public class ItemController : MonoBehaviour 
{
	public int Count = 0;
	
	private int itemLevel = 1;

	public GameObject[] Markers;
	public UILabel[] CounterText;	
	
	public EItemType itemType;
	private EItemType eit;
	
	public bool IsLocked = false;
	public int Cost = 0;
	
	public UILabel PriceText;
	public UILabel BoughtItemCountLabel;
	private Color _myColor = Color.white;

	private int _itemMaxLevel;
	
	void Awake()
	{
		// The marker count sets the maximum level. With 0 markers the item has no levels and shows
		// its fixed Cost.
		_itemMaxLevel = Markers.Length;

		if (BoughtItemCountLabel != null)
		{
			_myColor = BoughtItemCountLabel.color;
		}
	}
	
	static private int[] PriceTable3 = { 1000, 2500, 5000 };
    static private int[] PriceTable5 = { 500, 1000, 1500, 2500, 5000 };
	
	/// <summary>
	/// Fewer than four markers selects the three-price table. It is indexed by the current level,
	/// so with five markers at level 2 the next purchase costs 1500.
	/// </summary>
	private int[] PriceTable
	{
		get
		{
			if (_itemMaxLevel < 4)
			{
				return PriceTable3;
			} 
			else
			{
				return PriceTable5;
			}
		}
	}

	void Start()
	{
		Prepare();	
		// Prepare has just loaded the stored level into itemLevel, so this applies it to the
		// markers and the price.
		SetItemlevel(itemLevel);
		
		// Only diamond entries subscribe to data changes.
		if(itemType == EItemType.EIT_DIAMONDS)
			UserData.OnDataChange += new UserData.DataChangeHandler(InfoChanged);
	}
	
	public void InfoChanged()
	{
		itemLevel = UserData.GetItemLevel(itemType);
		foreach(UILabel level in CounterText)
			level.text = "" + itemLevel;
	}
	
	void OnDestroy()
	{
		// A new delegate for the same instance and method compares equal, so this removes the
		// handler added in Start. For items that never subscribed it does nothing.
		UserData.OnDataChange -= new UserData.DataChangeHandler(InfoChanged);
	}
	
	public void SetItemlevel(int level)
	{
		if (_itemMaxLevel > 0)
		{
			// Reaching the maximum sets IsLocked and shows SOLD. Otherwise the label shows the
			// next step's price, e.g. 2500 at level 1 of a three-marker item.
			itemLevel = Mathf.Clamp(level, 0, _itemMaxLevel);
			
			if (itemLevel == _itemMaxLevel)
			{
				IsLocked = true;
				
				if (PriceText != null)
				{
					PriceText.text = "SOLD";
				}
			}
			else if (PriceText != null)
			{
				PriceText.text = PriceTable[itemLevel].ToString("N0");
			}
			
		}
		else 
		{
			if (PriceText != null)
			{
				PriceText.text = "" + Cost.ToString("N0");
			}
			
			itemLevel = level;
		}
		
		// Lights the first level markers, using the unclamped value.
		for (int i = 0; i < Markers.Length; i++)
		{
			if (i < level)
			{
				Markers[i].SetActive(true);
			} 
			else 
			{
				Markers[i].SetActive(false);
			}
		}
	}
	
	public void OnBuy()
	{
		Buy();
	}

	IEnumerator WaitToCancel()
	{
		yield return new WaitForSeconds (0.5f);
	}
	
	private void OnNoCoins(int coinsNeed)
	{
		MenuManager.Instance.ShowPopupMoreCoins(coinsNeed);
	}
	
	private void Buy() 
	{
		if (BoughtItemCountLabel != null)
		{
			// Starts as a red "+0"; only a successful chest purchase changes it to "+1" in its own
			// color.
			BoughtItemCountLabel.text = "+0";
			BoughtItemCountLabel.color = Color.red;
		}

        // This first pass only checks funds and returns early with a message. The second pass
        // below charges and applies the purchase.
        if (itemType == EItemType.EIT_ENERGY ||
            itemType == EItemType.EIT_MULTIPLIER ||
            itemType == EItemType.EIT_ROCKETS_UPGRADE ||
            itemType == EItemType.EIT_GRENADES_UPGRADE ||
            itemType == EItemType.EIT_IMMORTAL ||
			itemType == EItemType.EIT_BONUSLEVEL)
        {
            if (IsLocked)
            {
                MenuManager.SetText("You reach max level");
                return;
            }
            else
            {
				if (PriceTable[itemLevel] > UserData.coins)
                {
                    MenuManager.SetText("Not Enough Coins");
					// Passes the shortfall: a price of 2500 with 1800 coins asks for 700 more.
					OnNoCoins(PriceTable[itemLevel] - UserData.coins);
                    return;
                }
			}
        }
		else if(itemType == EItemType.EIT_COIN_PACK_1 ||
				itemType == EItemType.EIT_COIN_PACK_2 ||
				itemType == EItemType.EIT_COIN_PACK_3 ||
				itemType == EItemType.EIT_COIN_PACK_4 ||
				itemType == EItemType.EIT_COIN_PACK_5 )
		{
			// Coin packs are paid in diamonds, not coins.
			if (Cost > UserData.upgradeLevel_diamonds)
            {
                MenuManager.Instance.ShowPopupMoreDiamonds(Cost - UserData.upgradeLevel_diamonds);
                return;
            }
		} 
		else
		{
			if (Cost > UserData.coins)
            {
                MenuManager.SetText("Not Enough Coins");
				OnNoCoins(Cost - UserData.coins);
                return;
            }
		}
        
        
        // Level-based items are charged the current level's price before stepping up, so the next
        // purchase checks the next price.
        if (itemType == EItemType.EIT_ENERGY ||
            itemType == EItemType.EIT_MULTIPLIER ||
            itemType == EItemType.EIT_ROCKETS_UPGRADE ||
            itemType == EItemType.EIT_GRENADES_UPGRADE ||
            itemType == EItemType.EIT_IMMORTAL ||
			itemType == EItemType.EIT_BONUSLEVEL)
        {
			Debug.Log("Buying1: "+itemType.ToString());
			UserData.coins -= PriceTable[itemLevel] ;
			SetItemlevel(itemLevel + 1);
        } 
        else if (itemType == EItemType.EIT_SKIPMISSION_1)
        {
            // A mission skip charges only while that mission is not done; otherwise only a message
            // shows.
            if (!AchievementLibrary.GetMissionStatus(0))
            {
                UserData.coins -= Cost;
                ScoreScript.Instance.SkipMission(0);
            }
            else
            {
                MenuManager.SetText("Mission 1 Is Done");
            }
        }
        else if (itemType == EItemType.EIT_SKIPMISSION_2)
        {
            if (!AchievementLibrary.GetMissionStatus(1))
            {
                UserData.coins -= Cost;
                ScoreScript.Instance.SkipMission(1);
            }
            else
            {
                MenuManager.SetText("Mission 2 Is Done");
            }
        }
        else if (itemType == EItemType.EIT_SKIPMISSION_3)
        {
            if (!AchievementLibrary.GetMissionStatus(2))
            {
                UserData.coins -= Cost;
                ScoreScript.Instance.SkipMission(2);
            }
            else
            {
                MenuManager.SetText("Mission 3 Is Done");
            }
        }
        else if (itemType == EItemType.EIT_MYSTERYBOX)
        {
            MysteryBoxManager.Instance.AddMysteryBox();
            
            SetItemlevel(itemLevel + 1);
            
            UserData.coins -= Cost;
        }
		else if (itemType == EItemType.EIT_CHEST_DAILY)
		{
			 // Chest purchases charge only when AddChest found a free slot.
			 bool chestAdd = ChestManager.Instance.AddChest(ChestManager.EChestType.Daily);
			
			if ( chestAdd  )
			{
				UserData.coins -= Cost;
				
				if (BoughtItemCountLabel != null)
				{
					BoughtItemCountLabel.color = _myColor;
					BoughtItemCountLabel.text = "+1";
				}
			} else
			{
				MenuManager.SetText("Inventory is full");
			}
		}
		else if (itemType == EItemType.EIT_CHEST_STANDARD)
		{
			 bool chestAdd = ChestManager.Instance.AddChest(ChestManager.EChestType.Standard);
			
			if ( chestAdd  )
			{
				UserData.coins -= Cost;
				
				if (BoughtItemCountLabel != null)
				{
					BoughtItemCountLabel.color = _myColor;
					BoughtItemCountLabel.text = "+1";
				}
			} else
			{
				MenuManager.SetText("Inventory is full");
			}
		}
		else if (itemType == EItemType.EIT_CHEST_RARE)
		{
			 bool chestAdd = ChestManager.Instance.AddChest(ChestManager.EChestType.Rare);
			
			if ( chestAdd  )
			{
				UserData.coins -= Cost;
				
				if (BoughtItemCountLabel != null)
				{
					BoughtItemCountLabel.color = _myColor;
					BoughtItemCountLabel.text = "+1";
				}
			} else
			{
				MenuManager.SetText("Inventory is full");
			}
		}
		else if (itemType == EItemType.EIT_CHEST_EPIC)
		{
			 bool chestAdd = ChestManager.Instance.AddChest(ChestManager.EChestType.Epic);
			
			if ( chestAdd  )
			{
				UserData.coins -= Cost;
				
				if (BoughtItemCountLabel != null)
				{
					BoughtItemCountLabel.color = _myColor;
					BoughtItemCountLabel.text = "+1";
				}
			} else
			{
				MenuManager.SetText("Inventory is full");
			}
		}
		else if (itemType == EItemType.EIT_CHEST_LEGENDARY)
		{
			 bool chestAdd = ChestManager.Instance.AddChest(ChestManager.EChestType.Legendary);
			
			if ( chestAdd  )
			{
				UserData.coins -= Cost;
				
				if (BoughtItemCountLabel != null)
				{
					BoughtItemCountLabel.color = _myColor;
					BoughtItemCountLabel.text = "+1";
				}
			} else
			{
				MenuManager.SetText("Inventory is full");
			}
		}
		else if (itemType == EItemType.EIT_MYSTERY_CARD)
		{
			 bool chestAdd = ChestManager.Instance.AddChest(ChestManager.EChestType.MysteryCard);
			
			if ( chestAdd  )
			{
				UserData.coins -= Cost;
				
				if (BoughtItemCountLabel != null)
				{
					BoughtItemCountLabel.color = _myColor;
					BoughtItemCountLabel.text = "+1";
				}
			} else
			{
				MenuManager.SetText("Inventory is full");
			}
		}
		else if (itemType == EItemType.EIT_HEALTH || 
				 itemType == EItemType.EIT_ROCKETS)
		{
			// EIT_HEALTH charges only when RefillGrenades returns true, and EIT_ROCKETS only when
			// RefillRockets does.
			if(itemType == EItemType.EIT_HEALTH)
			{
				if (CharacterManager.Instance.RefillGrenades())
				{
					UserData.coins -= Cost;
				}
			}
			else
			{
				if (CharacterManager.Instance.RefillRockets())
				{
					UserData.coins -= Cost;
				} 
			}
		}
		else if (itemType == EItemType.EIT_COIN_PACK_1 ||
				 itemType == EItemType.EIT_COIN_PACK_2 ||
				 itemType == EItemType.EIT_COIN_PACK_3 ||
				 itemType == EItemType.EIT_COIN_PACK_4 ||
				 itemType == EItemType.EIT_COIN_PACK_5)
		{
			MenuManager.UpdateDiamonds(-Cost);
		}
		else
		{
			SetItemlevel(itemLevel + 1);
            UserData.coins -= Cost;   
		}

		// Runs for every branch that did not return above, including full inventories and finished
		// missions. Prepare then overwrites itemLevel with the stored level.
		UserData.UseItem(itemType, itemLevel);
		UserData.Save();
		Prepare();
		
	}
	
	public void Prepare()
	{
		UserData.Load();
		InfoChanged();
	}
    
	public static bool diamondlvl = false;
	
	void Update()
	{
		// While the shared flag is set, every instance finds its "InfoPrice" label again and
		// reapplies its level each frame.
		if(diamondlvl)
		{
			Transform thing = transform.FindChild("InfoPrice");
			if(thing != null)
				PriceText = thing.GetComponent<UILabel>();
			Prepare();
			SetItemlevel(itemLevel);
		}
	}
    
	/// <summary>
	/// Raises the level by one without charging, then stores it the same way Buy does.
	/// </summary>
	public void AddItem()
	{
		SetItemlevel(itemLevel + 1);
		UserData.UseItem(itemType, itemLevel);
		UserData.Save();
		Prepare();
	}
}
