/*
 * A rightward swipe shows the hidden bar and a leftward swipe hides the shown bar. Other
 * directions are ignored.
 */
using UnityEngine;

public class MenuSwipeBar : MenuSwipe
{
	public MenuShowHide bar;
		
	protected override void OnSwipe(TalvemexInputManager.ESwipeDirection swipeDirection)
	{
		if(swipeDirection == TalvemexInputManager.ESwipeDirection.RIGHT)
			if(!bar.Shown)
				bar.Show();
		
		if(swipeDirection == TalvemexInputManager.ESwipeDirection.LEFT)
			if(bar.Shown)
				bar.Hide();
	}
}
