/*
 * Button that equips or unequips an owned upgrade tier and shows the state through its material.
 */
using UnityEngine;

public class UpgradeUse : MenuButton 
{
	public GameObject model;
	public Material UnactiveMaterial;
	public EItemUpgrade itemLevel;
	public EItemType itemType;
	
	public UpgradeUse[] otherTierButton;
	
	public void Awake()
	{
		UserData.Load();
		if(UserData.IsItemUsed(itemType, (int)itemLevel))
			gameObject.renderer.material = activeMaterial;
		else
			gameObject.renderer.material = UnactiveMaterial;
		
		UpdateModel();
	}
	
	public void UpdateModel()
	{
		
	}
	
	public void OnBecameVisible()
	{
 		// Refreshes the material whenever the object becomes visible, so a tier changed by another
 		// button shows correctly.
 		if(UserData.IsItemUsed(itemType, (int)itemLevel))
			gameObject.renderer.material = activeMaterial;
		else
			gameObject.renderer.material = UnactiveMaterial;
	}
	
	override public void OnTouch() 
	{
		if(!UserData.IsItemOwned(itemType, (int)itemLevel))
			return;
		// Touching an equipped tier unequips it by using level 0. Equipping a tier sets every
		// button in otherTierButton to its inactive material.
		if(UserData.IsItemUsed(itemType, (int)itemLevel))
		{
			UserData.UseItem(itemType, 0);
			gameObject.renderer.material = UnactiveMaterial; 
		}
		else
		{
			UserData.UseItem(itemType, (int)itemLevel);
			gameObject.renderer.material = activeMaterial;
			foreach(UpgradeUse other in otherTierButton)
				other.gameObject.renderer.material = other.UnactiveMaterial;
		}
		UserData.Save();
		UpdateModel();
	}
}
