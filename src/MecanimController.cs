/*
 * Drives a character's Animator from game calls and keeps its entry bools one-shot. In menu mode,
 * Update waits for the base layer to settle in the state tagged MainIdle, then schedules a random
 * idle animation with Invoke. After StopIdle switches to game mode, Update reads the base layer
 * each frame and clears each entry bool once the Animator is in, or moving toward, the matching
 * state, so one Play call gives one transition. Most Play methods first call ClearParams, and the
 * roll and attack calls show the range mark for 0.25 seconds.
 */
using UnityEngine;
public class MecanimController : MonoBehaviour
{
//--------------------------------------------------------
public delegate void AnimationEventDelegate();
//--------------------------------------------------------

	public GameObject _rangeMark;
	public RuntimeAnimatorController Controller;
	public float jumpType; //0 or 0.5 or 1
	public bool IsOnAlternateSurface;
	public bool IsAttackZone;
	public bool IsThrowing;

//--events--
    public event AnimationEventDelegate OnRollEnd;


	private Animator _animator;

	private AnimatorStateInfo _state;
	private AnimatorStateInfo _nextState;
	private AnimatorStateInfo _prevState;
	private int _hashTagStateJump = Animator.StringToHash("Jump"); 
	private int _hashTagStateHit = Animator.StringToHash("Hit"); 
	private int _hashTagStateRoll = Animator.StringToHash("Roll"); 
	private bool _isIdle = false;
	private bool _waitingForIdleAnimation = false;
	private bool _isAnimatorRoll = false;
	/// <summary>
	/// Starts true so OnRollEnd can fire only after PlayRoll has set it false; it fires once, then
	/// is set true again.
	/// </summary>
	private bool _isRollFinished = true;


	/// <summary>
	/// Set by SetJump when the Animator already sits in a Jump state; the next transition frame
	/// sets Jump again, since Update clears Jump while in that state.
	/// </summary>
	private bool _doDoubleJump = false;

    #region Properties

    private bool IsAnimatorRoll
    {
        get { return _isAnimatorRoll; }
        // The getter reads only the cached field, so a Roll bool changed on the Animator by other
        // means is not seen here; the setter needs _animator assigned.
        set { _animator.SetBool("Roll", value); _isAnimatorRoll = value; }
    }

    #endregion


	// Use this for initialization
	void Awake()
	{
		_rangeMark.gameObject.SetActive( false );
	}

	void Start () 
	{
		// Update and StopIdle fetch the Animator again, so a child Animator added later is still
		// found.
		_animator =	GetComponentInChildren<Animator> ();
		_isIdle = true;
	}

	public void SetAnimationSpeed (float  speed)
	{
		_animator.speed = speed;
	}
	// Update is called once per frame
	void Update () 
	{	
		if (_animator == null)
		{
			_animator = GetComponentInChildren<Animator> ();
		}
		if (_isIdle)
		{
			UpdateMenuAnimator();
		}
		else
		{
			UpdateGameAnimator();
		}
	}


	void StartIdleAnimation ()
	{
		// The remainder mod 7 picks the idle clip; value 2 also moves the character up and shakes
		// the camera 0.85 seconds later.
		int _id  = WorldManager.Random.Next() % 7;


	    if (_id == 2)
	    {
	        CharacterManager.Instance.MoveUp();
            Invoke("ShakeCamera", 0.85f);
	    }
        

        _animator.SetInteger( "IdleAnimation" , _id );		
	}


    public void OnCharacterSwitch()
    {
        // Clearing the flag lets UpdateMenuAnimator schedule a fresh idle on its next pass through
        // MainIdle.
        CancelInvoke("StartIdleAnimation");
        _waitingForIdleAnimation = false;
    }


    private void ShakeCamera ()
    {
        // No main camera while the tavern shows: nothing to shake.
        SmoothFollow follow = Camera.main != null ? Camera.main.GetComponent<SmoothFollow>() : null;

        // The shake is skipped when no main camera exists or it lacks SmoothFollow.
        if (follow != null)
            follow.ShakeCamera(SmoothFollow.EShakeType.Deadth);
    }

	void UpdateMenuAnimator()
	{
		if (_animator.IsInTransition(0) == false)
		{
				_state =  _animator.GetCurrentAnimatorStateInfo(0);

			if (_state.IsTag ("MainIdle"))
			{
				if (_waitingForIdleAnimation == false)
				{
					// For a non-negative Next the delay is 2 to 7 seconds, e.g. Next() = 20 gives
					// 2 + 20 % 6 = 4; the flag stops a new Invoke being queued every frame while
					// waiting.
					int _r =  2 +  WorldManager.Random.Next() % 6;
					Invoke ("StartIdleAnimation", _r);
					_waitingForIdleAnimation = true;
				}
			}
		}
		else
		{

				_nextState =  _animator.GetNextAnimatorStateInfo(0);

			if (_nextState.IsTag ("MainIdle"))
			{
				// Resetting IdleAnimation to -1 on the way back to MainIdle keeps the chosen idle
				// clip from starting again.
				_animator.SetInteger( "IdleAnimation" , -1 );
			}
			_waitingForIdleAnimation = false;
		}
	}

	void UpdateGameAnimator()
	{
		if (_animator.IsInTransition(0) == false)
		{
			_state =  _animator.GetCurrentAnimatorStateInfo(0);//get state from current layer
			
			if (_state.IsTag ("Jump"))//if new state is jump set jump to false right now. because we dont have loop on this animation
			{
				_animator.SetBool( "Jump" , false );
			}




			else if (_state.IsTag ("Hit"))//same as jump 
			{
				_animator.SetBool( "Hit" , false );

			
			}
			else if (_state.IsTag ("Roll"))
			{
                // Going through the property keeps the cached roll flag in step, which the
                // OnRollEnd check below depends on.
                IsAnimatorRoll = false;
			}





			if (_state.IsTag("Run") == false)
			{
				// Outside the Run state, the chosen character is pinned to its parent's origin
				// each frame.
				CharacterManager.Instance.chosenCharacter.transform.localPosition = Vector3.zero;
			}
		}
		else //if transition
		{
			_nextState =  _animator.GetNextAnimatorStateInfo(0);

			if (_nextState.IsName("Base Layer.Death"))
			{
				
			}
			else if (_nextState.IsName("Base Layer.Exhausted"))//disable entry bool params
			{
				_animator.SetBool( "Exhausted" , false );
			}

			else if (_nextState.IsName("Base Layer.JetPack"))//disable entry bool params
			{
				_animator.SetBool( "JetPack" , false );
				// JetPackState stays true until SetJetpack(false) clears it.
				_animator.SetBool( "JetPackState" , true );
			}
			else if (_nextState.IsName("Base Layer.AttackLeft"))//disable entry bool params
			{
				_animator.SetBool( "Left" , false );
			}

			else if (_nextState.IsName("Base Layer.AttackRight"))//disable entry bool params
			{
				_animator.SetBool( "Right" , false );
			}
			else if (_nextState.IsName("Base Layer.Run"))//disable entry bool params
			{
				
				_animator.SetBool( "Run" , false );
			}




			// The Throw and ThrowBeer checks run one after the other; the ThrowBeer else branch
			// leaves the IsThrowing that a Throw transition set.
			if (_nextState.IsName("Base Layer.Throw"))//disable entry bool params
			{
				_animator.SetBool( "Throw" , false );

				IsThrowing = true;
			}
			else
			{
				if (IsThrowing == true)
				{
					IsThrowing = false;
				}
			}


			if (_nextState.IsName("Base Layer.ThrowBeer"))//disable entry bool params
			{
				_animator.SetBool( "ThrowBeer" , false );				
				IsThrowing = true;
			}
			else
			{
				// Trace: heading to Run with IsThrowing true, both else branches clear it; heading
				// to Throw, the first block sets it and this check leaves it set.
				if (IsThrowing == true && !_nextState.IsName("Base Layer.Throw"))
				{
					IsThrowing = false;
				}
			}


            if (_doDoubleJump == true)
            {
                _doDoubleJump = false;
                // Jump is set again to restart the jump that SetJump requested while already
                // jumping.
                _animator.SetBool("Jump", true);
            }

			// Fires once per roll when the Animator has left Roll and the roll bool is cleared.
			if (!_nextState.IsTag("Roll") && !_isRollFinished && !IsAnimatorRoll)
			{
                if (OnRollEnd != null) OnRollEnd();
				_isRollFinished = true;
			}


            // Every transition frame resets the chosen character's local position and rotation.
            CharacterManager.Instance.chosenCharacter.transform.localPosition = Vector3.zero;
            CharacterManager.Instance.chosenCharacter.transform.localRotation = Quaternion.identity;

		}

	
	}

	//without any animation set params to false and stop transition
	//it is user for immediately setting state
	void ClearParams ()
	{
        // Jump, Hit, Run, Throw, ThrowBeer and JetPackState are left as they are.
        IsAnimatorRoll = false;
		_animator.SetBool( "Left" , false );
		_animator.SetBool( "Right" , false );
		_animator.SetBool( "Death" , false );
		_animator.SetBool( "Exhausted" , false );
		_animator.SetBool( "Fly" , false );
	}

	public void StopIdle()
	{
		_animator =	GetComponentInChildren<Animator> ();
		_animator.SetBool( "Idle" , false );
		_isIdle = false;

		CancelInvoke("StartIdleAnimation");
	}

	public void SetAttackZone (bool enable)
	{
		IsAttackZone = enable;
		
		_animator.SetBool( "AttackZone" , enable );

	}


	float currentSpeed = 0f;
	public float speedFactor = 0.05f;

	public void SpeedUp ()
	{
		// Speed is clamped to 0..1; with the default factor of 0.05, twenty calls from zero reach
		// 1.
		currentSpeed =  Mathf.Clamp01(currentSpeed + speedFactor);
		_animator.SetFloat( "Speed" , currentSpeed );
	}

	void SetJump ()
	{
		ClearParams();
		_animator.SetFloat( "JumpType" , jumpType );
		_animator.SetBool( "Jump" , true );
	    // Jump has already been set above; this only decides whether a repeat jump is needed on
	    // the next transition frame.
	    if (_animator.IsInTransition(0) == false)
		{
			_state =  _animator.GetCurrentAnimatorStateInfo(0);
			
			if (_state.IsTag ("Jump"))//if new state is jump set jump to false right now. because we dont have loop on this animation
			{
			    _doDoubleJump = true;
            }

        }
	}

	public void PlayJump ()
	{	
		float r = (float)WorldManager.Random.NextDouble();

		// Each jump type comes about a third of the time.
		if (r > 0.666f)
		{
			jumpType = 0;
		}
		else if (r > 0.333f)
		{
			jumpType = 0.5f;
		}
		else
		{
			jumpType = 1f;
		}

		SetJump ();
	}

	public void PlaySalto ()
	{	
		jumpType = 1f;
		SetJump ();
	}		

	public void PlayRoll ()
	{
		ClearParams();

		_isRollFinished = false;
		
        // RollType is 0 until TutorialController.IsDone is true, then the remainder mod 5.
        int _id = (TutorialController.IsDone == true) ? (WorldManager.Random.Next() % 5) : 0;

		_animator.SetInteger( "RollType" , _id );
		IsAnimatorRoll = true;
		_rangeMark.gameObject.SetActive( true );

		 
		// Cancelling first makes a repeat call restart the 0.25 second window instead of letting
		// an earlier Invoke hide the mark early.
		CancelInvoke("HideRangeMark");
		Invoke("HideRangeMark", 0.25f);
	}

	public void StopRoll ()
	{
	}

	public void PlayLeft ()
	{
		ClearParams();

		_animator.SetBool( "Left" , true );
		_rangeMark.gameObject.SetActive( true );

		CancelInvoke("HideRangeMark");
		Invoke("HideRangeMark", 0.25f);
	}

	public void PlayRight ()
	{
		ClearParams();
		_animator.SetBool( "Right" , true );
		_rangeMark.gameObject.SetActive( true );
	
		CancelInvoke("HideRangeMark");
		Invoke("HideRangeMark", 0.25f);

	}

	private void HideRangeMark ()
	{
		_rangeMark.gameObject.SetActive( false );
	}

	public void PlayRun ()
	{
		ClearParams();
	}

	public void PlayThrow ()
	{
		// While a throw transition is under way, new throw requests are dropped.
		if (IsThrowing == false)
		{
			_animator.SetBool( "Throw" , true );
		}

	}

	public void PlayThrowBeer ()
	{
		if (IsThrowing == false)
		{
			_animator.SetBool( "ThrowBeer" , true );
		}
	}
	public void Revive ()
	{
		// Speed starts again from zero, so SpeedUp builds it back up step by step.
		currentSpeed = 0f;

		_animator.SetBool( "Death" , false );
		_animator.SetFloat( "Speed" , currentSpeed );
	    _animator.SetBool("Run", true);
	}

	public void PlayHit ()
	{


		_animator.SetBool( "Hit" , true );
	}

	public void PlayDeath (bool hit)
	{
		_animator.SetBool( "Run" , false );
		// A hit leads to Death and anything else to Exhausted; Hit is cleared in both cases.
		if (hit == true)
		{
			_animator.SetBool( "Death" , true );
		}
		else
		{		
			_animator.SetBool( "Exhausted" , true );	
		}
		_animator.SetBool( "Hit" , false );


	}

	public void PlayFly ()
	{
		_animator.SetBool( "Fly" , true );
		
	}

	public void SetJetpack (bool enable)
	{
		ClearParams();

		if (enable == true)
		{
			_animator.SetBool( "JetPack" , true );
		}
		else
		{
			// Turning the jetpack off clears the JetPackState that the JetPack transition set.
			_animator.SetBool( "JetPackState" , false );
		}
	}
}
