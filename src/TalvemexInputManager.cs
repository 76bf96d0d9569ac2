/*
 * Turns touches into calls on Touchable objects under the finger, and into swipe events sent
 * through the static Swipe delegate. Each Update first runs the timed lock countdown, then skips
 * all input while items are locked; otherwise it walks every touch by phase. Lock state is static,
 * so any code can lock input for whichever instance runs.
 */
using UnityEngine;

[AddComponentMenu("Input/Manager")]
public class TalvemexInputManager : MonoBehaviour
{
	public enum ESwipeDirection {NONE, UP, DOWN, RIGHT, LEFT, COUNT};	
	public delegate void OnSwipe(ESwipeDirection swipeDirection);
	/// <summary>
	/// Static, so handlers outlive any one manager instance and must be removed by whoever
	/// subscribed them.
	/// </summary>
	public static OnSwipe Swipe = null;
	
	
	public float swipeTreshholdX = 1.0f;
	public float swipeTreshholdY = 1.0f;
	
	
	private Vector3 begSwipePosition = new Vector3();		
	
	/// <summary>
	/// A manual LockAllItems does not stop a running timed lock, so that timer still unlocks items
	/// when it expires.
	/// </summary>
	private static bool itemsLocked = false;
	private static float itemLockTime = 0;
	private static bool imteLockTimeEnabled = false;
		
	public static void LockAllItems()
	{		
		itemsLocked = true;
	}

	public static void UnlockAllItems()
	{		
		itemsLocked = false;
	}

	public static bool ItemsLocked 
	{
		get
		{
			return itemsLocked;
		}
	}

	/// <summary>
	/// Locks all items for the given number of seconds.
	/// </summary>
	public static void LockAllItemForTime(float sec = 0.75f)
	{
		// The lock starts at once, and the timer replaces any time left from an earlier call.
		LockAllItems();
		imteLockTimeEnabled = true;		
		itemLockTime = sec;
	}

	/// Updates the time lock. call this function in Update.
	static void UpdataTimeLock()	
	{		
		if(!imteLockTimeEnabled)
			return;		

		// Counts down with scaled time, so a lock set while Time.timeScale is 0 does not expire.
		itemLockTime -= Time.deltaTime;		
		if(itemLockTime > 0)
			return;		

		itemLockTime = 0;		
		imteLockTimeEnabled = false;				
		UnlockAllItems();	
	}


	// Use this for initialization
	void Start () 
	{
		Util.CheckIfUniqueObject(typeof(TalvemexInputManager));
	}
	
	void Update () 
	{	
		//update lock time ( if time lock was set)
		UpdataTimeLock();
		
		//if there is locked -> exit
		if(ItemsLocked)
		{		
			Debug.Log("LOCKED");
			return;			
		}		
		
		UpdateInput();
	}

	void UpdateInput()
	{		
		
		
		// Escape, the Android back button, quits the app, but only when items are not locked.
		if ( Application.platform == RuntimePlatform.Android ){
    if ( Input.GetKey (KeyCode.Escape))
        Application.Quit();
}
		
		//handle mouse or touch first
		foreach (Touch touch in Input.touches) 
		{
			Debug.Log("phase" +  touch.phase + " " + touch.fingerId);
			if (touch.phase == TouchPhase.Began)
			{
				UpdateTouch(touch.position);
				
				// Only finger 0 records a swipe start, and only its end is compared against it.
				if(touch.fingerId == 0)
				{
					UpdateSwipeBegin(touch.position);
				}
			}
			else if (touch.phase == TouchPhase.Stationary)
			{
				UpdateHold(touch.position);
			}
			else if (touch.phase ==TouchPhase.Moved )
			{
				UpdateHold(touch.position);
			}
			else if (touch.phase ==TouchPhase.Ended )
			{
				UpdateTouchEnd(touch.position);
				if(touch.fingerId == 0)
				{
					UpdateSwipeEnd(touch.position);
				}
			}							
		} 						
			
	}
	
	private void UpdateTouch(Vector3 position)
	{		
		Touchable[] touchables = FindTouchable(position);
		
		foreach (Touchable touchable in touchables)	
		{
			if (touchable.Locked == false)
			{				
				touchable.OnTouch(position);
				OnItemClicked();
			}
			else
			{
				OnLockedItemClicked();
			}
		}
	}
	
	
	
	private void UpdateTouchEnd(Vector3 position)
	{		
		Touchable[] touchables = FindTouchable(position);
		foreach (Touchable touchable in touchables)	
		{
			if (touchable.Locked == false)
			{				
				touchable.OnTouchEnd();
				OnItemClicked();
			}
			else
			{
				OnLockedItemClicked();
			}
		}
	}
	
	private void UpdateHold(Vector3 position)
	{		
		Touchable[] touchables = FindTouchable(position);		
		foreach (Touchable touchable in touchables)
		{
			if (touchable.Locked == false)
			{				
				touchable.OnHold(position);
			}
		}
	}
	
	private void UpdateSwipeBegin(Vector3 position)
	{			
		begSwipePosition = position;
	}
	
	private void UpdateSwipeEnd(Vector3 endSwipePosition)
	{		
		float endSwipePositionX = endSwipePosition.x;
		float endSwipePositionY = endSwipePosition.y;
		
		float begSwipePositionX = begSwipePosition.x;
		float begSwipePositionY = begSwipePosition.y;
		
		// Deltas are in screen pixels, and each axis is checked on its own. A start of (100,100)
		// and an end of (160,40) with thresholds of 1 fires RIGHT and then DOWN.
		float dX = endSwipePositionX - begSwipePositionX;
		float dY = endSwipePositionY - begSwipePositionY;

		
		//handle x axis
		if(Mathf.Abs(dX) >= swipeTreshholdX)
		{						
			// swipe right
			if (dX > 0)
			{				
				if (null != Swipe)
				{
					Swipe(ESwipeDirection.RIGHT);
				}
			}
			else
			{
				if (null != Swipe)
				{
					Swipe(ESwipeDirection.LEFT);
				}
			}
		}
		//handle y axis
		if(Mathf.Abs(dY) >= swipeTreshholdY)
		{									
			// swipe up
			if (dY > 0)
			{			
				if (null != Swipe)
				{
						Swipe(ESwipeDirection.UP);
				}
			}
			else
			{
				if (null != Swipe)
				{
						Swipe(ESwipeDirection.DOWN);
				}
			}
		}				
	}
	
	private Touchable[] FindTouchable(Vector3 position)
	{	
		Touchable[] touchables = null;
		
		Ray ray = Camera.main.ScreenPointToRay(position);
		RaycastHit[] hits = Physics.RaycastAll(ray);		
		
		// Counts Touchable hits first to size the array, then fills it in hit order in a second
		// pass. A miss gives an empty array, and the ray needs Camera.main to be set.
		int hitsByType = 0;
		foreach(RaycastHit h in hits)
		{
			if (h.transform.GetComponent<Touchable>() != null)			
				hitsByType++;			
		}	
		touchables = new Touchable[hitsByType];				
		
		for(int i = 0, j = 0; i < hits.Length; i++)
		{				
			if (hits[i].transform.GetComponent<Touchable>() != null)			
			{
				GameObject go = hits[i].transform.gameObject;
				Touchable t = go.GetComponent<Touchable>();
				touchables[j] = t;				
				j++;
			}
		}	
		
		return touchables;
	}
	
	
	/// <summary>
	/// Hooks for subclasses, called once per Touchable found on touch and on touch end:
	/// OnItemClicked for unlocked ones, OnLockedItemClicked for locked ones.
	/// </summary>
	public virtual void OnLockedItemClicked(){}	
	public virtual void OnItemClicked(){}
}
