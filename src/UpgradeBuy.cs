/*
 * Button that buys one upgrade tier for coins, then gives way to its use button.
 */
using UnityEngine;

public class UpgradeBuy : MenuButton 
{
	public GameObject useButton;
	public EItemUpgrade itemLevel;
	public EItemType itemType;
	public int cost;
	
	public void Awake()
	{
		UserData.Load();
		// Once the item is owned and a use button is set, the use button is shown and this one is
		// hidden.
		if(!UserData.IsItemOwned(itemType, (int)itemLevel))
			return;
		if(! useButton)
			return;
		useButton.active = true;
		gameObject.active = false;
	}
	
	override public void OnTouch() 
	{
		// Touches do nothing when coins are short or the item is already owned. Buying also equips
		// the item, and calling Awake swaps in the use button.
		if(cost > UserData.coins)
			return;
		if(UserData.IsItemOwned(itemType, (int)itemLevel))
			return;
		UserData.coins -= cost;	
		UserData.OwnItem(itemType, (int)itemLevel);
		UserData.UseItem(itemType, (int)itemLevel);
		UserData.Save();
		Awake();
	}
}
