/*
 * Lets a menu element receive swipes only while it is shown. Start hooks the subscribe and
 * unsubscribe actions onto the element's show and hide lists, and subclasses implement OnSwipe.
 */
using UnityEngine;

public abstract class MenuSwipe : MonoBehaviour
{
	public MenuElement parentElement;

	void Start()
	{
		// Falls back to a MenuElement on this object. If there is neither, Start throws when it
		// reads menuShowHide.
		if(parentElement == null)
		{
			parentElement = gameObject.GetComponent<MenuElement>() as MenuElement;
		}
		
		parentElement.menuShowHide.onShowAtions.Add("SubscribeSwipeEvent", SubscribeSwipeEvent);
		parentElement.menuShowHide.onHideAtions.Add("UnsubscribeSwipeEvent", UnsubscribeSwipeEvent);		
	}
	
	protected abstract void OnSwipe(TalvemexInputManager.ESwipeDirection swipeDirection);
	
	private void SubscribeSwipeEvent()
	{				
		Debug.Log("Sub");
		TalvemexInputManager.Swipe += OnSwipe;
	}
	
	private void UnsubscribeSwipeEvent()
	{	
		Debug.Log("Unsub");
		TalvemexInputManager.Swipe -= OnSwipe;
	}
	
	private void OnDestroy()
	{
		// A menu destroyed while shown is never hidden, so its handler is removed here.
		TalvemexInputManager.Swipe -= OnSwipe;
	}
};
