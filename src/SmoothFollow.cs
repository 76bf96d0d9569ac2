/*
 * Drives the main camera behind an anchor transform. The anchor is chosen from the character
 * manager's camera targets, and each LateUpdate in play mode eases the camera's local position and
 * rotation toward it. A speed level pushes the goal back along -Z and raises the player's boost
 * and particle speed; at the top level it also starts a constant rotational wobble, and each
 * level's distance is eased in over SpeedLevelTime. Shakes run as coroutines that write
 * ShakeVector or the field of view, and LateUpdate adds ShakeVector on top of the smoothed
 * position tpPosition. An optional pause coroutine lowers Time.timeScale along a curve; Awake must
 * run before the other members because it caches the anchors, the player and the default field of
 * view.
 */
using UnityEngine;
using System.Collections;
using System;

[ExecuteInEditMode]
public class SmoothFollow : SingletonBehaviour<SmoothFollow>
{
	/// <summary>
	/// Each value picks one anchor transform in SetCameraTarget; Update applies a changed
	/// cameraTarget on the next frame.
	/// </summary>
	public enum ECameraTarget
	{
		Standard,
		Side,
		Shoulder,
		Ufo,
		Lower,
		MenuMale,
		MenuFemale,
		MenuMaleHero,
		MenuFemaleHero,
		HeightStandard,
        MenuBanner,
	}

    /// <summary>
    /// Chooses the LateUpdate path: Standard, SonicFollow, SonicEnd and Death follow the anchor,
    /// and any other value only refreshes CameraGroundPosition.
    /// </summary>
    public ECameraType type = ECameraType.Standard;

	/// <summary>
	/// Indexed 0 to 5 by ShakeCamera and the shortcut methods, so it needs at least six entries.
	/// </summary>
	public CameraEffect[] Effects;
	
	CameraTargets _targets;

	[SerializeField]
	Transform target = null;

	[SerializeField]
	Vector3 targetLookAtOffset = Vector3.zero;

	[SerializeField]
	Vector3 bumperRayOffset = Vector3.zero;

	[SerializeField]
	float distance = 3f;

	[SerializeField]
	float height = 1f;

	[SerializeField]
	float fallDownDistance = 3.5f;

	[SerializeField]
	float fallDownHeight = 0.13f;

	[SerializeField]
	float damping = 5f;

	[SerializeField]
	float rotationDamping = 2f;

	/// <summary>
	/// Seconds left in a height and distance ease started by MoveLower, MoveHigher or
	/// SetCameraType; zero or less means no ease runs.
	/// </summary>
	float _heightChangeTimer = 0f;

	public float targetHeight;

    public float HeightChangeSpeed = 10f;
	public float heightChangeTime = 3f;
    /// <summary>
    /// Public copy of the measured camera speed in units per second, refreshed every followed
    /// frame.
    /// </summary>
    public float _velocity = 0;
	Vector3 _prevPosition = Vector3.zero;
	float currentVelocity = 0f;
	public float BonusHeightChangeTime = 1f; 

    public Vector3 OffsetRotation = Vector3.zero;

	/// <summary>
	/// The serialized value only shapes the first rotation set in Start, which then replaces it
	/// with Euler(OffsetRotation) for every later rotation goal.
	/// </summary>
	public Quaternion startRotation = Quaternion.identity;
    /// <summary>
    /// Extra rotation multiplied into the goal; the height ease in LateUpdate blends it back toward
    /// identity.
    /// </summary>
    public Quaternion BonusRotation = Quaternion.identity;
    public Quaternion CurrentRotation = Quaternion.identity;

	/// <summary>
	/// Distance used for CameraGroundPosition and SmoothTranspose; eased toward distance during a
	/// height change.
	/// </summary>
	float currentDistnace = 0f;

    public float bonusDistance = 8.3f;
    public float bonusHeight = 7.5f;

    PlayerMove _player;

    public ParticleSystem CrashGlassParticle;
	public ParticleSystem SpeedEffect;
    /// <summary>
    /// Overwritten in Awake by the main camera's field of view; shakes and pauses return the view
    /// to this value.
    /// </summary>
    float _defaultFov = 70f;

    /// <summary>
    /// World point currentDistnace behind the player's spline position along the shadow's facing,
    /// recomputed every played frame.
    /// </summary>
    public Vector3 CameraGroundPosition;
	
	void Awake()
	{
		currentDistnace = distance;
		SpeedEffect.gameObject.SetActive(false);
		// Later members read _targets, _player and _defaultFov without checks, so the character
		// manager, the player and a main camera must exist when this object wakes.
		_targets = CharacterManager.Instance.Cameras;
        _player = SingletonBehaviour<PlayerMove>.Instance;
        _defaultFov = Camera.main.fieldOfView;
	}

    public int EffectSpeedPerLevel = 10;
   public  int EmmisionRatePerLevel = 10;
    /// <summary>
    /// Fallback values only; Start replaces both with the particle system's own settings, which the
    /// speed levels then add to.
    /// </summary>
    float _effectStartSpeed = 30f, _effectStartEmmisionRate = 40f;
	// Use this for initialization
	void Start()
	{
        // currentSpeedUpDistance is still zero here, so the camera starts exactly on the anchor.
        transform.localPosition = target.localPosition - Vector3.forward * currentSpeedUpDistance;

		// Uses the serialized startRotation, before the next line replaces it.
		transform.localRotation = target.localRotation * startRotation * BonusRotation;

        startRotation = Quaternion.Euler(OffsetRotation);
       
		_prevPosition = transform.position;

        _effectStartSpeed = SpeedEffect.startSpeed;
        _effectStartEmmisionRate = SpeedEffect.emissionRate;

        // Seeds the smoothed position so the first LateUpdate damps from the anchor instead of
        // from the origin.
        tpPosition = target.localPosition;
	}
	
	void  OnEnable()
	{
	}
	
	public int _speedLevel = 0;
    public int _maxSpeedLevel = 3;
	/// <summary>
	/// Setting the level, even to the same value, restarts a SpeedLevelTime ease of the pull-back
	/// from its current amount to speedUpInterval times the new level; for example, level 2 with an
	/// interval of 2 ends 4 units behind the anchor.
	/// </summary>
	public int SpeedLevel
	{
		get
		{
			return _speedLevel;
		}
		set
		{

            speedUpDistance = currentSpeedUpDistance;
            _speedLevelTimer = SpeedLevelTime;

            // Out-of-range input is clamped, so key presses past either limit re-apply the
            // boundary level and restart its ease.
            _speedLevel = Mathf.Clamp( value, 0, _maxSpeedLevel );

            // Only the top level gets dust and the endless rotational wobble; any lower level
            // stops both.
            if (_speedLevel == _maxSpeedLevel)
            {
                CharacterManager.Instance.Dust.Play();
                ConstantShake(true);
            }
            else
            {
                CharacterManager.Instance.Dust.Stop();
                ConstantShake(false);
            }

            _player.SetBoost(_speedLevel * 2);

            // Example: a start speed of 30 and 10 per level gives 60 at level 3.
            SpeedEffect.startSpeed = _effectStartSpeed + _speedLevel * EffectSpeedPerLevel;
            SpeedEffect.emissionRate = _effectStartEmmisionRate + _speedLevel * EmmisionRatePerLevel;
		}
	}

    public float SpeedLevelTime = 1f;
    float _speedLevelTimer = 0;
    public float speedUpInterval = 2f;
    float speedUpDistance = 0f;
    float currentSpeedUpDistance = 0f;


    Vector3 wantedPosition = Vector3.zero;
    public Vector3 tpPosition = Vector3.zero;
    public Quaternion tpRotation = Quaternion.identity;
    Vector3 cameraVelocity = Vector3.zero;
    Vector3 lookAtPosition = Vector3.zero;
    public float decreasePercentage = 0.5f;
    public float shakeSpeed = 55f;
    public float numberOfShakes = 3f;

    public enum ECameraType
    {
        Standard        = 0,
        LowerCamera     = 1,
        SonicFollow     = 2,
        SonicEnd        = 3,
        Death           = 4,
        MenuCamera      = 5,
        SideCamera      = 6,
        ShoulderCamera  = 7,
        UfoCamera       = 8,
        HeightStandard  = 9,
    }

    public enum EShakeType
    { 
        Deadth  = 0,
        Damage  = 1,
        SmallDamage     = 2,
        Hit     = 3,
        AirStrike = 4,
        Test = 5
    }

    Vector3 ShakeVector = Vector3.zero;
    public float HitCameraShakeDistance = 0.6f;
    public float DeadthCameraShakeDistance = 0.6f;
    public float DamageCameraShakeDistance = 0.2f;

    float fovDistance = 0.3f;

    public ECameraTarget cameraTarget = ECameraTarget.Standard;
    ECameraTarget _previousTarget = ECameraTarget.Standard;
	/// <summary>
	/// Values outside the enum match no case and keep the current target.
	/// </summary>
	public void SetCameraTarget(ECameraTarget camTarget)
	{
		switch (camTarget)
		{
            case ECameraTarget.Standard:
            target = _targets.StandardCamera;
                break;
            case ECameraTarget.Shoulder:
            target = _targets.ShoulderCamera;
			break;
            case ECameraTarget.Side:
            target = _targets.SideCamera;
			break;
            case ECameraTarget.Lower:
            target = _targets.LowerCamera;
			break;
            case ECameraTarget.Ufo:
            target = _targets.UfoCamera;
			break;
            case ECameraTarget.MenuMale:
            target = _targets.MenuMaleCamera;
			break;
            case ECameraTarget.MenuFemale:
            target = _targets.MenuFemaleCamera;
			break;
            case ECameraTarget.HeightStandard:
            target = _targets.HeightStandardCamera;
			break;
            case ECameraTarget.MenuMaleHero:
            target = _targets.MenuHeroMaleCamera;
			break;
            case ECameraTarget.MenuFemaleHero:
            target = _targets.MenuHeroFemaleCamera;
			break;
            case ECameraTarget.MenuBanner:
                target = _targets.MenuBannerCamera;
                break;
		}
	}

    /// <summary>
    /// Setting SpeedLevel to the maximum starts dust and the constant shake, so both are stopped
    /// right after; this path gives the pull-back, boost and particles without them.
    /// </summary>
    public void SetMaxBoost(bool enable)
    {
        if (enable)
        {
            SpeedLevel = _maxSpeedLevel;
        }
        else
        {
            SpeedLevel = 0;
        }

        ConstantShake(false);

        CharacterManager.Instance.Dust.Stop();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.O))
        {
            SpeedLevel = _speedLevel + 1;
        }

        if (Input.GetKeyDown(KeyCode.I))
        {
            SpeedLevel = _speedLevel - 1;
        }

        // Compares against the last applied value so the anchor lookup runs only when cameraTarget
        // changes, for example from the inspector or another script.
        if (_previousTarget != cameraTarget)
        {
            SetCameraTarget(cameraTarget);
            _previousTarget = cameraTarget;
        }
    }
     
    /// <summary>
    /// Set by each shake coroutine while it runs, cleared when a finite shake ends, and cleared by
    /// StopShake and ConstantShake(false).
    /// </summary>
    public bool IsShaking = false;
	
	// Update is called once per frame
    public void LateUpdate()
    {
        // ExecuteInEditMode makes this run in the editor too; the follow logic is skipped there.
        if (Application.isPlaying)
        {
            if (type == ECameraType.Standard || type == ECameraType.SonicFollow || type == ECameraType.SonicEnd || type == ECameraType.Death)
            {
                if (_heightChangeTimer > 0)
                {
                    _heightChangeTimer -= Time.deltaTime;

                    // The ratio climbs from 0 to 1 as the timer runs out, and the cosine ease
                    // turns it into a slow-fast-slow curve, with halfway giving 0.5. Each frame
                    // lerps from the already moved value, so the approach compounds. A timer
                    // started above heightChangeTime puts the ratio below zero, where the eased
                    // value stays between 0 and 1 but rises and falls.
                    float timerRatio = 1f - _heightChangeTimer / heightChangeTime;
                    float SmoothRatio = (-Mathf.Cos(Mathf.PI * timerRatio) + 1) / 2f;

                    height = Mathf.Lerp(height, targetHeight, SmoothRatio);
                    currentDistnace = Mathf.Lerp(currentDistnace, distance, SmoothRatio);

                    BonusRotation = Quaternion.Lerp(BonusRotation, Quaternion.identity, SmoothRatio);
                }

                if (_speedLevelTimer > 0)
                {
                    _speedLevelTimer -= Time.deltaTime;
                    float speedTimerRatio = 1f - _speedLevelTimer / SpeedLevelTime;
                    // The same cosine ease, from the pull-back captured by the SpeedLevel setter
                    // to speedUpInterval times the level.
                    currentSpeedUpDistance = Mathf.Lerp(speedUpDistance, speedUpInterval * SpeedLevel, (-Mathf.Cos(Mathf.PI * speedTimerRatio) + 1) / 2f);

                    if (_speedLevelTimer <= 0)
                    {
                        // Stores the settled value so the next level change eases from it.
                        speedUpDistance = currentSpeedUpDistance;
                    }
                }

                // The pull-back runs along the parent space's -Z axis, whatever the anchor's
                // rotation.
                Vector3 goalPosition = target.localPosition - Vector3.forward * currentSpeedUpDistance;
                // SmoothDamp uses a 0.3 s smooth time, and cameraVelocity carries its state
                // between frames. Smoothing runs on tpPosition, which excludes the shake, so shake
                // offsets never feed back into the follow.
                Vector3 nextPos = Vector3.SmoothDamp(tpPosition, goalPosition, ref cameraVelocity, 0.3f);

                wantedPosition = nextPos; 
                tpPosition = wantedPosition;

                // Compute velocity of object = [(p1 - p0) / deltaTime]
                currentVelocity = ((tpPosition - _prevPosition).magnitude / Time.deltaTime);
                _prevPosition = tpPosition;
                _velocity = currentVelocity;

                // The shake is added only to the applied position.
                transform.localPosition = tpPosition + ShakeVector;
                // For example, rotationDamping 2 at 60 fps covers about 3% of the remaining angle
                // per frame.
                transform.localRotation = Quaternion.Slerp(transform.localRotation, target.localRotation * startRotation * BonusRotation, Time.deltaTime * rotationDamping);
  
            }
            else if (type == ECameraType.Death)
            {
                     transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.LookRotation((target.position - transform.position).normalized, target.up), Time.deltaTime * rotationDamping);
            }
            else if (type == ECameraType.MenuCamera)
            {

            }

            CameraGroundPosition = _player.worldPositionOnSpline - _player.Shadow.transform.forward * currentDistnace;
        }
    }

    /// <summary>
    /// Snaps the camera without smoothing, clears the measured speed and copies the rotation of the
    /// player's shadow; the menu camera type is left untouched.
    /// </summary>
    public void ResetPosition()
    {
        if (type == ECameraType.MenuCamera)
        {
            return;
        }

        // Outside bonus levels the snap point is 2 units below and distance behind the anchor in
        // its own space; in bonus levels it is fallDownDistance behind at anchor height.
        if (!WorldManager.Instance.BonusLevelEnabled)
        {
            wantedPosition = target.TransformPoint(0f, -2f, -distance);
        }
        else
        {
            wantedPosition = target.TransformPoint(0f, 0f, -fallDownDistance);

        }
        tpPosition = wantedPosition; 
        currentVelocity = 0;
        _velocity = currentVelocity;
        transform.localPosition = tpPosition + ShakeVector;
        transform.rotation = SingletonBehaviour<PlayerMove>.Instance.Shadow.transform.rotation;
    }

    /// <summary>
    /// Picks a CameraEffect for the shake type, restarts the positional shake with it and, when the
    /// effect has a pause, restarts the time-scale pause too. The decay, speed and count fields set
    /// per case feed CameraShake and FovShake; CameraShakePosition takes all its values from the
    /// effect.
    /// </summary>
    public void ShakeCamera(EShakeType shakeType)
    {
        float shake = 0;
        // Test and any unmatched value fall back to the sixth effect.
        CameraEffect effect = Effects[5];

        switch (shakeType)
        {
            case EShakeType.Damage:
                shake = DamageCameraShakeDistance;
                decreasePercentage = 0.2f;
                fovDistance = 0.3f;
                shakeSpeed = 55f;
                numberOfShakes = 2f;
                effect = Effects[1];
                break;

            case EShakeType.SmallDamage:
                // Only swaps the effect; the shared shake fields keep their previous values.
                effect = Effects[2];
                break;
            case EShakeType.Deadth:

                shake = DeadthCameraShakeDistance;
                decreasePercentage = 0.5f;
                fovDistance = 0.3f;
                shakeSpeed = 55f;
                numberOfShakes = 3f;
                effect = Effects[0];
                break;

            case EShakeType.Hit:
                shake = HitCameraShakeDistance;
                decreasePercentage = 0.5f;
                fovDistance = 0.3f;
                shakeSpeed = 55;
                numberOfShakes = 2;
                effect = Effects[3];

                break;

            case EShakeType.AirStrike:
                shake = HitCameraShakeDistance * 0.01f;
                decreasePercentage = 0.8f;
                fovDistance = 0.05f;
                shakeSpeed = 70;
                numberOfShakes = 8;
                effect = Effects[4];

                break;
                
        }
        // Stopping a running shake skips its end-of-shake restore, so the view is reset here
        // first.
        Camera.main.fieldOfView = _defaultFov;
        // Coroutines started by name can be stopped by name, so at most one positional shake runs
        // at a time.
        StopCoroutine("CameraShakePosition");
        StartCoroutine("CameraShakePosition", effect);

        // The small threshold skips effects whose pause is zero.
        if (effect.PauseDuration > 0.001f)
        {
            StopCoroutine("ActionPauseRoutine");
            StartCoroutine("ActionPauseRoutine", effect);

        }
    }

    public void StopShake()
    {
        StopCoroutine("CameraShakePosition");
        StopCoroutine("ActionPauseRoutine");
        // What the stopped coroutines would have put back at their end.
        ShakeVector = Vector3.zero;
        Camera.main.fieldOfView = _defaultFov;
        IsShaking = false;
        Time.timeScale = 1f;
    }

    public void ShakeCameraPosition()
    {
        StopCoroutine("CameraShakePosition");
        // Uses the sixth, general effect and leaves any running pause alone.
        StartCoroutine("CameraShakePosition", Effects[5]);
    }

    public float ConstShakeSpeed = 55f;
    public float ConstShakeDistance = 0.8f;

    /// <summary>
    /// Narrows the field of view in half-sine pulses: sin(timer/2) goes from 0 to 1 to 0 as timer
    /// covers 0 to 2π, so with a 70 degree default and 0.3 the view dips to 49 and back. Each pulse
    /// lasts 2π/shakeSpeed seconds of scaled time, about 0.11 s at 55, and the depth is then scaled
    /// by decreasePercentage until numberOfShakes pulses are done.
    /// </summary>
    public IEnumerator FovShake(float shakeDistance)
    {
        float hitTime = Time.time;
        Vector3 originalPosition = transform.localPosition;
        float shakeCounter = numberOfShakes;

        IsShaking = true;
        // This local starts at 0.3 on every run, separate from the shared field.
        float fovDistance = 0.3f;

        while (shakeCounter > 0f)
        {
            float timer = (Time.time - hitTime) * shakeSpeed;

            Camera.main.fieldOfView = Mathf.Lerp(_defaultFov, _defaultFov * (1f - fovDistance), Mathf.Sin(timer * 0.5f));

            if (timer > (Mathf.PI * 2f))
            {
                hitTime = Time.time;
                shakeDistance *= decreasePercentage;
                fovDistance *= decreasePercentage;
                shakeCounter--;
            }
            yield return 0;
        }

        Camera.main.fieldOfView = _defaultFov;

        if (CharacterManager.Instance.IsDead)
        {
            type = ECameraType.Death;
        }

        ShakeVector = Vector3.zero;
        IsShaking = false;
    }
     
    /// <summary>
    /// The same pulse loop as FovShake, but it decays the shared fovDistance field, so the depth
    /// stays reduced for later runs until ShakeCamera sets it again.
    /// </summary>
    public IEnumerator CameraShake(float shakeDistance)
    {
        float hitTime = Time.time;
        Vector3 originalPosition = transform.localPosition;
        float shakeCounter = numberOfShakes;

        IsShaking = true;

        while (shakeCounter > 0f)
        {
            float timer = (Time.time - hitTime) * shakeSpeed;

            Camera.main.fieldOfView = Mathf.Lerp(_defaultFov, _defaultFov * (1f - fovDistance), Mathf.Sin(timer * 0.5f));

            if (timer > (Mathf.PI * 2f))
            {
                hitTime = Time.time;
                shakeDistance *= decreasePercentage;
                fovDistance *= decreasePercentage;
                shakeCounter--;
            }
            yield return 0;
        }

        Camera.main.fieldOfView = _defaultFov;

        if (CharacterManager.Instance.IsDead)
        {
            type = ECameraType.Death;
        }

        ShakeVector = Vector3.zero;
        IsShaking = false;
    }

    public IEnumerator CameraShakePosition(CameraEffect settings)
    {
        // The delay is in scaled time; after it the loop runs on realtimeSinceStartup, so the
        // shake keeps its pace while ActionPauseRoutine lowers Time.timeScale.
        yield return new WaitForSeconds(settings.ShakeDelay);

        float hitTime = Time.realtimeSinceStartup;
        float shakeCounter = settings.ShakeNumber;

        IsShaking = true;

        float shakeDistance = settings.ShakeDistance;
        // Right is also used for any shake type not listed below.
        Vector3 direction = Vector3.right;
        switch (settings.ShakeType)
        {
            case CameraEffect.EShake.AxisX:
                direction = Vector3.right;
                break;
             case CameraEffect.EShake.AxisY:
                direction = Vector3.up;
                break;
             case CameraEffect.EShake.AxisZ:
                direction = Vector3.forward; 
                break;
            case CameraEffect.EShake.Fov:
                direction = Vector3.zero; 
                break;
        }

        while (shakeCounter > 0f)
        {
            float timer = (Time.realtimeSinceStartup - hitTime) * settings.ShakeSpeed;

            if (settings.ShakeType == CameraEffect.EShake.Fov)
            {
                // Fov effects treat ShakeDistance as a fraction of the default view; for example,
                // 0.1 narrows 70 degrees to 63 at the pulse peak.
                Camera.main.fieldOfView = Mathf.Lerp(_defaultFov, _defaultFov * (1f - shakeDistance), Mathf.Sin(timer * 0.5f));
            }
            else
            {
                // One full sine per cycle moves the camera to +shakeDistance, back, to
                // -shakeDistance and back; LateUpdate applies ShakeVector on each followed frame.
                ShakeVector = direction * Mathf.Sin(timer) * shakeDistance;
            }

            if (timer > (Mathf.PI * 2f))
            {
                hitTime = Time.realtimeSinceStartup;
                // For example, a distance of 0.6 with ShakeDecrease 0.5 gives 0.6, 0.3 and 0.15
                // over three cycles.
                shakeDistance *= settings.ShakeDecrease;
                shakeCounter--;
            }
            yield return 0;
        }

        // A death during the shake hands the camera to the Death type once the shake ends.
        if (CharacterManager.Instance.IsDead)
        {
            type = ECameraType.Death;
        }

        ShakeVector = Vector3.zero;
        Camera.main.fieldOfView = _defaultFov;
        IsShaking = false;
    }

    /// <summary>
    /// Rotates the camera about its own up axis by sin(timer)/3.5 degrees each frame, about 0.29 at
    /// most, with the phase running at five times shakeSpeed.
    /// </summary>
    public IEnumerator CameraShakeConst(float shakeDistance)
    {
        float hitTime = Time.time;
        Quaternion orginalRotation = transform.localRotation;
        IsShaking = true;

        while (true)
        {
            // This runs until ConstantShake(false) stops it and clears IsShaking. The rotation is
            // applied on top of the LateUpdate slerp each frame, not restored.
            float timer = (Time.time - hitTime) * shakeSpeed * 5;
            transform.RotateAround(transform.position, (transform.rotation * Vector3.up), Mathf.Sin(timer) / 3.5f);

            if (timer > (Mathf.PI * 2f))
            {
                hitTime = Time.time;
            }

            yield return 0;
        }
    }

    public void ConstantShake(bool enabled)
    {
        // Stopping by name first keeps a single wobble running; after it is turned off, the
        // LateUpdate slerp pulls the rotation back.
        StopCoroutine("CameraShakeConst");

        if (enabled)
        {
            StartCoroutine("CameraShakeConst", 0.2f);
        }
        else
        {
            IsShaking = false;
        }
    }

    /// <summary>
    /// Eases height toward 2.5 over a time shortened by player speed. With heightChangeTime 3 and
    /// speed 8 the timer is 1 s, so the ease starts two thirds of the way in; at speed 12 or more
    /// the timer is not positive and no ease runs.
    /// </summary>
    public void MoveLower()
	{
		targetHeight = 2.5f;
		_heightChangeTimer =  heightChangeTime - PlayerMove.PlayerSpeed * 0.25f;
	}

	/// <summary>
	/// Works like MoveLower, with a target height of 4.
	/// </summary>
	public void MoveHigher()
	{
		targetHeight = 4f;
		_heightChangeTimer = heightChangeTime - PlayerMove.PlayerSpeed * 0.25f;
	}

	/// <summary>
	/// Only Standard, SonicFollow and SonicEnd are handled; other types leave type and timers
	/// unchanged.
	/// </summary>
	public void SetCameraType(ECameraType newType)
	{
		switch (newType)
		{
		case ECameraType.Standard:
			targetHeight = 4f;
            _heightChangeTimer = 2f;
            type = newType;
            break;
        case ECameraType.SonicFollow:
            currentDistnace = distance;
			// Example: heightChangeTime 3 and player speed 4 give 6.5 s; the target height is kept
			// from the last change.
			BonusHeightChangeTime = heightChangeTime * 3.5f - PlayerMove.PlayerSpeed;
			_heightChangeTimer = BonusHeightChangeTime;
			type = newType;
			break;
        case ECameraType.SonicEnd:
			targetHeight = 2.5f;
			_heightChangeTimer = 2f;
			type = newType;
			break;
		}
	}

    public void SetStartCamera()
    {
        SetCameraTarget(ECameraTarget.Standard);
    }

    /// <summary>
    /// Flies the camera from wherever it is to its follow spot behind the player in world space,
    /// then hands over to Standard following.
    /// </summary>
    IEnumerator SmoothTranspose()
	{
		float timer = 6f;

        // The goal is height up and the full distance behind the anchor, shifted so that the
        // anchor's world position is replaced by the player's spline position.
        wantedPosition = target.TransformPoint(0, height, -(currentDistnace + currentSpeedUpDistance));
        wantedPosition = _player.worldPositionOnSpline + (wantedPosition - target.transform.position);
 
        float startDistance = (wantedPosition - transform.position).magnitude;

		float distanceDiff = float.MaxValue;
		float rotationDiff = float.MaxValue;
		float fovDiff = float.MaxValue;

        float waitTime = 1f;
        float waitTmer = waitTime;
        // For one second only the yaw turns to face the player, keeping pitch and roll, while
        // tpPosition tracks the transform so the move starts from the real position.
        while (waitTmer > 0f)
        {
            float ratio = 1f - waitTmer / waitTime;
            float SmoothedRatio = (-Mathf.Cos(Mathf.PI * ratio) + 1) / 2f;

            waitTmer -= Time.deltaTime;

            var lookForward = _player.transform.position - transform.position;
            lookForward.Normalize();
            transform.rotation = Quaternion.Euler(new Vector3(transform.rotation.eulerAngles.x, Quaternion.LookRotation(lookForward, Vector3.up).eulerAngles.y, transform.rotation.eulerAngles.z));

            tpPosition = transform.position;
            yield return 0;
        }

        StartCoroutine(FovChange());
        float newDamping = 0;
        float newRotationDamping = 0;
        // The loop ends once the camera is within 1 degree of the shadow's rotation times
        // startRotation and within 2 units of the goal.
        while (rotationDiff > 1f || distanceDiff > 2f)
        {
            // Damping climbs from zero toward damping, so the move starts gently instead of
            // jumping.
            newDamping = Mathf.Lerp(newDamping, damping, Time.deltaTime * 10);

            Vector3 goalPosition = target.TransformPoint(0, height, -(currentDistnace + currentSpeedUpDistance));
            goalPosition = _player.worldPositionOnSpline + (goalPosition - target.transform.position);


            wantedPosition = Vector3.Lerp(tpPosition, goalPosition, Time.deltaTime * newDamping);

            // While the character is dead the smoothed position stops advancing, which holds the
            // camera in place.
            if (!CharacterManager.Instance.IsDead)
            {
                tpPosition = wantedPosition;
            }

            currentVelocity = ((tpPosition - _prevPosition).magnitude / Time.deltaTime);
            _prevPosition = tpPosition;
            _velocity = currentVelocity;

            transform.position = tpPosition;

            distanceDiff = (transform.position - goalPosition).magnitude;
            newRotationDamping = Mathf.Lerp(newRotationDamping, rotationDamping, Time.deltaTime * 5);

            transform.localRotation = Quaternion.Slerp(transform.localRotation, SingletonBehaviour<PlayerMove>.Instance.Shadow.transform.localRotation * startRotation, Time.deltaTime * newRotationDamping);

            rotationDiff = Quaternion.Angle(transform.localRotation, SingletonBehaviour<PlayerMove>.Instance.Shadow.transform.localRotation * startRotation);
			yield return 0;
		}
        // Turns on the speed particles that Awake switched off.
        SpeedEffect.gameObject.SetActive(true);
        type = ECameraType.Standard;
	}

    IEnumerator FovChange()
    {
        float waitTime = 0.5f;
        float waitTmer = waitTime;
        while (waitTmer > 0f)
        {
            waitTmer -= Time.deltaTime;
            float ratio = 1f - waitTmer / waitTime;
            float SmoothedRatio = (-Mathf.Cos(Mathf.PI * ratio) + 1) / 2f;

            yield return 0;
        }
    }

    void ActionShakeAndPause()
    {
        // Restarts the pause and then the positional shake, both with the sixth effect.
        ActionPause();
        ShakeCameraPosition();
    }

    void ActionPause()
    {
        StopCoroutine("ActionPauseRoutine");
        StartCoroutine("ActionPauseRoutine", Effects[5]);
    }

    /// <summary>
    /// Lowers Time.timeScale to 1 minus the pause curve for PauseDuration seconds of real time;
    /// dividing deltaTime by timeScale undoes the slowdown this loop applies. For example, a curve
    /// value of 0.9 runs the game at 0.1 speed.
    /// </summary>
    IEnumerator ActionPauseRoutine(CameraEffect settings)
    {
        float ratio = 0f;

        float curveTime = settings.PauseDuration;
        float timer = 0f;
        while (timer < curveTime)
        {
            timer += Time.deltaTime / Time.timeScale;
            // Clamping makes the last step evaluate both curves at exactly 1.
            if (timer > curveTime)
            {
                timer = curveTime;
            }

            ratio = settings.PauseCurve.Evaluate(timer / curveTime);

            if (settings.FovAnimation)
            {
                float fovRatio = settings.FovCurve.Evaluate(timer / curveTime);
                // For example, a 70 degree default with FovTarget -10 and a curve value of 0.5
                // gives 65.
                Camera.main.fieldOfView = _defaultFov + settings.FovTarget * fovRatio;
            }

            Time.timeScale = 1f - ratio;

            yield return 0;
        }

        if (settings.FovAnimation)
        {
            Camera.main.fieldOfView = _defaultFov;
        }

        // Normal speed is restored here when the loop runs to the end, or by StopShake. A restart
        // of this coroutine goes on from whatever time scale was last set.
        Time.timeScale = 1f;
    }
}
