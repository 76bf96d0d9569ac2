/*
 * Runs a scripted tutorial of eight parts, indexed by ActivePart 0 to 7. StartTutorial sets up and
 * calls OnPartComplete, which advances the part, spawns a skeleton on a lane and sets the expected
 * swipe or tap. FixedUpdate pauses time once the player comes within the part's action distance,
 * and OnSwipe or OnTouch then finishes the part. Explanations pause time until OnTouch dismisses
 * them, and completion is saved in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;

public class TutorialController : SingletonBehaviour<TutorialController>
{
	
	
	
	public  int 			ActivePart;
	public	float 			PartDistance			= 40;
	public  float			ActionDistance			= 4;
	
	
	/// <summary>
	/// Lane width, replaced in StartTutorial by the gap between splines 0 and 1.
	/// </summary>
	private float 			_splineOffset			= 0.66f;
	/// <summary>
	/// Sideways shift from the player's lane to the mob's lane, set by Spawn and used in
	/// FixedUpdate's distance check.
	/// </summary>
	private Vector3 		_playerMobOffset		= Vector3.zero;
	
	private Transform 		_playerTransform;
	private ObjectCache 	_mobCache;
	private GameObject		_spawnedMob;
	
	private bool			_started;
	private bool 			_waitingForInput;
	private bool 			_explanationStarted;
	private float			_actionDistance			= 0;
	private bool 			_partsEnd;
	private bool			IntroShown;
	private TouchManager.SwipeDirection 	_targetSwipe;
	

	

	
	/// <summary>
	/// One prompt per part, indexed by ActivePart 0 to 7.
	/// </summary>
	private string[] 			Descriptions =
		new string [] 
	{"Swipe Left To Attack On Your Left", 
		"Swipe Right To Attack On Your Right", 
		"Now Try Swiping Down To Attack Straight", 
		"Now We Will Try Some Special Moves, Swipe Up To Jump", 
		"Swipe Down To Attack from above",
		"Tap To Throw",
		"Tap Again To Finish Your Enemy",
		"Swipe Down To Make Combo Attack"};
	
	
	
	/// <summary>
	/// Each entry is shown after the part before it is done, so entry k belongs to the start of
	/// part k. Entry 8 follows the last part, and the empty entries are never invoked.
	/// </summary>
	private string[] 			Explanations =
		new string[]{"",
			"Good Job but still it could be better, we need to get closer!",
			"Perfect Hit! Look how far he flew",
			"You are getting better!",
			"",
			"Amazing Hit, with better swords you can hit all enemies around you!",
			"",
			"Nicely done, it is good way to finish your enemy before it get closer",
			"Excellent, higher combo means more points! Now you are ready to go!" 
	};
	
	public static bool IsDone = false;
	
	public static bool HitExaplain = false;
	
	private GameObject	FingerAnimation  ;


	void Awake()
	{
		_mobCache = SingletonBehaviour<ObjectManager>.Instance.FindCashe("Skeleton_SwordsMan");
		// A set GameManager.Tutorial flag forces the tutorial to run again; otherwise the saved
		// flag decides.
		if(SingletonBehaviour<GameManager>.Instance.Tutorial) IsDone = false; else IsDone = PlayerPrefs.GetInt("Tutorial") == 1;
	}


	// Use this for initialization
	void Start () 
	{
	
	}

	void FixedUpdate()
	{
		
		// Only parts with a mob are checked, so clearing _spawnedMob after the last part stops
		// this block.
		if(!IsDone && _started && _spawnedMob != null)
		{
			if(!IntroShown)
			{
				ShowText("Welcome to this tutorial,\nwe will show you how it is to be a real Viking");
				IntroShown = true;
				_explanationStarted = true;
				TimeController.Pause();
			}
			
			float distance = (_playerTransform.position + _playerMobOffset - _spawnedMob.transform.position).magnitude;
			
			if(distance < _actionDistance && !_waitingForInput)
			{
				
				SingletonBehaviour<NGuiHud>.Instance.ShowInfo(Descriptions[ActivePart]);
				FingerAnimation.SetActive(true);
				FingerAnimation.GetComponent<AGUIPlayTween>().PlayTweens (true);
				StopGame();
			}
			
		}
	}
	
	
	
	public bool OnHit()
	{
		// Runs once per tutorial run: HitExaplain blocks repeats until OnTouch dismisses the text,
		// which also clears _started.
		if(!HitExaplain && _started)
		{
			ShowText("Watchout for your Rage Bar!!, you will loose rage with time or when hit by obstacles or enemies, you can regain it by killing skeletons!");
			UserData.upgradeLevel_diamonds ++;
			IntroShown = true;
			_explanationStarted = true;
			TimeController.Pause();
			
			HitExaplain= true;
			return true;
		}
		
		return false;
	}
	
	
	
	
	
	
	
	
	public void StartTutorial()
	{
		_splineOffset = (SingletonBehaviour<SplineMove>.Instance.CheckPosition(19.9f, 0) - SingletonBehaviour<SplineMove>.Instance.CheckPosition(19.9f, 1)).magnitude;
		_playerTransform = SingletonBehaviour<PlayerMove>.Instance.transform;
		// Starts at -1 so that the OnPartComplete call below advances to part 0.
		ActivePart = -1;
		OnPartComplete();
		_started = true;
	}
	
	
	public void OnPartComplete()
	{
		// Completing part 7 moves to index 8, schedules the closing explanation after one second,
		// clears the mob and ends the parts.
		if(ActivePart == 7 && !_partsEnd)
		{
			ActivePart++;
			Invoke ("ShowExplanation" , 1);
			_partsEnd  = true;
			FingerAnimation = SingletonBehaviour<NGuiHud>.Instance.TutorialTapObject;
			_spawnedMob = null;
			ResumeGame();
		}else

		if(!_partsEnd)
		{
			ActivePart++;
			switch(ActivePart)
			{
				case 0:
					Spawn(PartDistance, 0);
					_targetSwipe = TouchManager.SwipeDirection.Left;
					FingerAnimation = SingletonBehaviour<NGuiHud>.Instance.TutorialSwipeLeftObject;
					_actionDistance = 4.5f;
				break;

				case 1:
					Spawn(PartDistance, 1);
					_targetSwipe = TouchManager.SwipeDirection.Right;
					FingerAnimation = SingletonBehaviour<NGuiHud>.Instance.TutorialSwipeRightObject;
					_actionDistance = 3.5f;
					Invoke ("ShowExplanation" , 1);
				break;

				case 2:
					Spawn(PartDistance, 1);
					_targetSwipe = TouchManager.SwipeDirection.Down;
					FingerAnimation = SingletonBehaviour<NGuiHud>.Instance.TutorialSwipeDownObject;
					_actionDistance = 4;
					Invoke ("ShowExplanation" , 1);
				break;

				case 3:
					Spawn(PartDistance, 1);
					_targetSwipe = TouchManager.SwipeDirection.Up;
					FingerAnimation = SingletonBehaviour<NGuiHud>.Instance.TutorialSwipeUpObject;
					_actionDistance = 7;
					Invoke ("ShowExplanation" , 1);
				break;
				
				// Parts 4 and 6 spawn nothing and reuse the mob left from the part before.
				case 4:
					_targetSwipe = TouchManager.SwipeDirection.Down;
					FingerAnimation = SingletonBehaviour<NGuiHud>.Instance.TutorialSwipeDownObject;
					_actionDistance = 3f;
				break;
				
				case 5:
					Spawn(PartDistance, 1);
					_targetSwipe = TouchManager.SwipeDirection.None;
					FingerAnimation = SingletonBehaviour<NGuiHud>.Instance.TutorialTapObject;
					_actionDistance = 16;
					Invoke ("ShowExplanation" , 1);
				break;
				
				case 6:
					_targetSwipe = TouchManager.SwipeDirection.None;
					FingerAnimation = SingletonBehaviour<NGuiHud>.Instance.TutorialTapObject;
					_actionDistance = 10;
				break;
				
				
				case 7:
					_targetSwipe = TouchManager.SwipeDirection.Down;
					FingerAnimation = SingletonBehaviour<NGuiHud>.Instance.TutorialSwipeDownObject;
					// Two mobs are placed three units apart, and only the second is kept in
					// _spawnedMob for the distance check.
					Spawn(PartDistance, 1);
					Spawn(PartDistance + 3, 1);
					_actionDistance = 6;
					Invoke ("ShowExplanation" , 2);
				break;
			}
			
			ResumeGame();

		}
	}
	
	
	
	
	public bool OnSwipe(TouchManager.SwipeDirection direction)
	{
		// A None direction never completes a part, so tap parts are left to OnTouch.
		if (_targetSwipe == direction && _waitingForInput && direction != TouchManager.SwipeDirection.None)
		{
			FingerAnimation.GetComponent<AGUIPlayTween> ().ResetPosition();
			FingerAnimation.SetActive(false);
			OnPartComplete();
			
			
			
			
			return true;
		}
		
		return false;
		
	}
	
	public IEnumerator SmoothResumeRoutine()
	{
		float goalScale = 0;
		float myDelta = Time.realtimeSinceStartup;
		// Steps with real time, which keeps running when timeScale is 0. At 5 per second the ramp
		// takes about 0.2 seconds; frames 0.05 s apart give 0.25, 0.5, 0.75 and then 1. The first
		// pass runs before any time has passed, so timeScale drops to about 0 first.
		while(goalScale < 1)
		{
			goalScale += (Time.realtimeSinceStartup - myDelta) * 5;
			myDelta = Time.realtimeSinceStartup;
			if(goalScale > 1)
			{
				Time.timeScale = 1;
			}else
			{
				Time.timeScale = goalScale;
			}
			yield return 0;
		}
		
		
	}


	public IEnumerator SmoothPauseRoutine()
	{
		float goalScale = 1;
		float myDelta = Time.realtimeSinceStartup;
		while(goalScale > 0)
		{
			goalScale -= (Time.realtimeSinceStartup - myDelta) * 5;
			myDelta = Time.realtimeSinceStartup;
			if(goalScale < 0)
			{
				Time.timeScale = 0;
			}else
			{
				Time.timeScale = goalScale;
			}
			yield return 0;
		}
		
		
	}
	
	public bool OnTouch() 
	{
		
		
		
		// A showing explanation takes priority: the tap only dismisses it and resumes time. It
		// returns false so the tap is not treated as a part's tap.
		if(_explanationStarted)
		{
			SingletonBehaviour<NGuiHud>.Instance.HideInfoText();
			_explanationStarted = false;
			TimeController.Run();
			SingletonBehaviour<NGuiHud>.Instance.TutorialTapObject.GetComponent<AGUIPlayTween> ().ResetPosition();
			SingletonBehaviour<NGuiHud>.Instance.TutorialTapObject.SetActive(false);
			
			// After the final explanation, the tutorial is saved as done and the skill and pause
			// HUD groups come back.
			if(_partsEnd)
			{
				IsDone = true;
				SingletonBehaviour<NGuiHud>.Instance.BottomRightSkills.SetActive(true);
				SingletonBehaviour<NGuiHud>.Instance.PauseGroup.SetActive(true);
				PlayerPrefs.SetInt("Tutorial", 1);
			}

			if( HitExaplain)
			{
				
				HitExaplain = false;
					_started= false;
				
			}


			
			return false;
		}

		// Tap parts (target None) complete on any tap while the game is waiting.
		if (_waitingForInput && _targetSwipe == TouchManager.SwipeDirection.None)
		{ 
			FingerAnimation.GetComponent<AGUIPlayTween> ().ResetPosition();
			FingerAnimation.SetActive(false);
			OnPartComplete();
			
			return true;
		}

		
				return false;
		
	}
	
	
	
	#region private helper functions
	
	private void ShowExplanation()
	{
		ShowText(Explanations[ActivePart] + "\n\nTap to continue.");
		_explanationStarted = true;
		// The last explanation, index 8, leaves time running.
		if(ActivePart < Explanations.Length - 1) TimeController.Pause();
	}
	
	
	private void ShowText(string text)
	{
		SingletonBehaviour<NGuiHud>.Instance.ShowInfo(text);
		SingletonBehaviour<NGuiHud>.Instance.TutorialTapObject.SetActive(true);
		SingletonBehaviour<NGuiHud>.Instance.TutorialTapObject.GetComponent<AGUIPlayTween> ().PlayTweens (true);
	}
	
	
	private void StopGame()
	{
		TimeController.Pause();
		_waitingForInput = true;
	}
	
	private void ResumeGame()
	{
		TimeController.Run();
		_waitingForInput = false;
		SingletonBehaviour<NGuiHud>.Instance.HideInfoText();
	}
	
	private void Spawn(float distance, int track)
	{
		int CurrentSpline = SingletonBehaviour<SplineMove>.Instance.currentSpline;
		int moveDir = 0;
		
		// Sign of the lane change: a player on spline 0 with track 1 gives +1, so the offset is
		// one lane width to the player's right.
		if(track < CurrentSpline) moveDir = -1;
		else if(track > CurrentSpline) moveDir = +1;
		
		
		_playerMobOffset = _playerTransform.right * _splineOffset * (float)moveDir;



		


				_spawnedMob = _mobCache.GetElement();
		
		// The mob stands distance units ahead along the current world node, on the target lane,
		// turned 180 degrees in yaw.
		_spawnedMob.transform.position = 
		SingletonBehaviour<PlayerMove>.Instance.worldPositionOnSpline + 
			SingletonBehaviour<WorldManager>.Instance.currentNode.RelatedNode.transform.forward * distance  + _playerMobOffset ;

		
		_spawnedMob.transform.rotation = Quaternion.Euler(0, 180, 0);
		_spawnedMob.SetActive(true);
	}
	#endregion
}
