/*
 * Buys the chosen character with coins if it is not owned and its price is zero or more and
 * affordable. Otherwise it shows a message saying why.
 */
using UnityEngine;

public class BuyRoboButton : MenuButton {	
		
	void Start () 
	{					
	}
	
	void Update ()
	{				
	}
	
	public override void OnTouch ()
	{		
		bool owned = UserData.IsCharacterOwned();		
		int price = MenuCharacters.Instance.CharactersPrice[UserData.chosenCharacterIndex];
		
		if(price <= UserData.coins && price >=0 && !owned)
		{
			UserData.coins -= price;
			UserData.OwnCharacter();
			UserData.Save ();

			MenuAchivments.Instance.setAchivments();				
		}
		else
		{
			// A negative price means coins cannot buy this character. An owned character gets no
			// message.
			if(price < 0)
				MenuManager.SetText("Complete Achievements");
			else if(price > UserData.coins && !owned)
				MenuManager.SetText("Not Enough Coins");
		}
	}
}
