/*
 * Steps the parent's character list when touched and shows a glow for defaultUnclickTime seconds.
 * OnTouch starts the countdown and marks the button. Update counts it down each frame, and once it
 * drops below zero it hides the glow and unmarks the button.
 */
using UnityEngine;

public class CharacterChangeButton : MenuButton {

	private MenuCharacters characters;
	public float defaultUnclickTime = 1f;	
	
	public ScrollAnimTarget animDataHolder;
	public Animation target;
	public string[] animNames;
	
	public ChangeDirection type;
	public bool requiredIncrement = false;
	
	private float timeToUnclick = 0;
	public GameObject Glow;	
	
	void Awake()
	{		
		characters = transform.parent.GetComponent<MenuCharacters>();		
		Glow.active = false;
	}
	
	public void updateClick()
	{
		// Zero means no countdown is running.
		if(timeToUnclick == 0f)
			return;
		
		timeToUnclick -= Time.deltaTime;
		
		if(timeToUnclick < 0)
		{
			Glow.active = false;
			timeToUnclick = 0f;
			Unmark();
		}
	}
	
	public void Update () 
	{
		updateClick();
	}
	
	public override void OnTouch()
	{
		timeToUnclick = defaultUnclickTime;
		Mark();
		Glow.active = true;
		
		 if(type == ChangeDirection.Previous)
			characters.Next();
		 else
			characters.Previous();			
	}
}
