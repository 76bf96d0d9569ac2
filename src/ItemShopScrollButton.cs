/*
 * Steps a shared animation position forward or backward through animNames when touched.
 * ScrollAnimTarget holds the current clip name. An increase plays that clip forward and changes
 * the name on the next Update. A decrease plays the previous clip in reverse and changes the name
 * at once.
 */
using UnityEngine;

public class ItemShopScrollButton : MenuButton
{
	public ScrollAnimTarget animDataHolder;
	public Animation target;
	public string[] animNames;
	public EAnimsType type;
	public bool requiredIncrement;
	private float timeToUnclick = 0.0f;
	public float defaultUnclickTime = 1.0f;

	public void updateClick()
	{
		// After a touch, timeToUnclick counts down from defaultUnclickTime; reaching zero calls
		// Unmark once.
		if(timeToUnclick == 0)
			return;
		timeToUnclick -= Time.deltaTime;
		if(timeToUnclick < 0)
		{
			timeToUnclick = 0;
			Unmark();
		}
	}

	private void updateAnim()
	{
		if(!requiredIncrement)
			return;
		int i;
		// Stops before the last name, so the final clip never advances further.
		for(i = 0; i<animNames.Length-1; i++)
		{
			Debug.Log("anime "+animNames[i]+" and "+animDataHolder.currentAnimationName);
			if(!animNames[i].Equals(animDataHolder.currentAnimationName))
				continue;
			animDataHolder.currentAnimationName = animNames[i+1];
			break;
		}
		requiredIncrement = false;
	} 

	public void Update()
	{
		updateClick();
		updateAnim();
	}

	override public void OnTouch()
	{
		timeToUnclick = defaultUnclickTime;
		Mark();
		int i;
		for(i = 0; i<animNames.Length; i++)
		{
			if(!animNames[i].Equals(animDataHolder.currentAnimationName))
				continue;
			if(type == EAnimsType.EAT_Increase)
			{
				if(i==animNames.Length-1)
					break;
				target[animNames[i]].normalizedSpeed = 1;
				target[animNames[i]].normalizedTime = 0;
				target.Play(animNames[i]);
				requiredIncrement = true;
			}
			else
			{
				if(i == 0)
					break;
				// Speed -1 from normalized time 1 plays the earlier clip backwards from its end.
				target[animNames[i-1]].normalizedSpeed = -1;
				target[animNames[i-1]].normalizedTime = 1;
				target.Play(animNames[i-1]);
				animDataHolder.currentAnimationName = animNames[i-1];
			}
			break;
		}
	} 
}
