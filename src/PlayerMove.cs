/*
 * Moves a runner character along lane splines as a singleton. Each physics step, FixedUpdate
 * advances a distance value along the current spline and asks SplineMove for the track point and
 * rotation there. It then adds sideways lane-change motion, jump or jetpack height and a downward
 * ground raycast, and finally moves the rigidbody and a detached shadow that the main camera is
 * parented to. GoLeft, GoRight, Jump and Down only set timers, flags and forces, which FixedUpdate
 * and UpdateChangeSpline turn into motion. A request that arrives while a lane change, jump or
 * roll is busy is kept in a single queued action and replayed when that action finishes.
 * Collision, animation and world-node events switch the player between normal lanes, virtual lanes
 * at road crossings and a correction mode used when off track.
 */
using System.Collections;
using UnityEngine;

public class PlayerMove : SingletonBehaviour<PlayerMove>
{
    /// <summary>
    /// Copy of speed written at the start of every Update, so other code can read it through the
    /// class without the instance.
    /// </summary>
    public static float PlayerSpeed;

    public MovementTimers Timers;

    public Transform CharacterPosition;

    /// <summary>
    /// Detached from the player in Awake; SetShadowPosition drives its rigidbody, and the main
    /// camera rides on it.
    /// </summary>
    public PlaneShadow Shadow;

    /// <summary>
    /// Target spline index of the current or last lane change; UpdateChangeSpline eases toward it
    /// and adopts it as currentSpline when a swap completes.
    /// </summary>
    private int nextSpline;

    /// <summary>
    /// Distance along the current spline. FixedUpdate adds PlayerDx each step, and a completed swap
    /// re-expresses it on the new spline through CheckRelativeDistance.
    /// </summary>
    public float pos = 5f;

    public float cameraLookAtPos = 5f;

    /// <summary>
    /// Vertical levels used by UpdateFly while the jetpack binds height; JetPackIndex selects one,
    /// so with three values it ranges from 0 to 2.
    /// </summary>
    public float[] JetPackHeights = new float[] { 0f, 1.5f, 3f };

    public bool ControllEnabled = true;

    public bool AirFreeze;

    public bool IsReseting;

    /// <summary>
    /// One-slot buffer for an input that could not run yet; a newer request overwrites an older
    /// one, and it is replayed when a lane change, jump or roll ends.
    /// </summary>
    private Action NextAction = Action.None;

    public bool Debug_Restart;

    public bool IsUfoPlaying;

    public bool TrackCorrectionEnabled;

    public bool isDoubleJump;

    public bool isGrounded = true;

    public bool isHit;

    private bool isHit2;

    public bool isJetPack;

    private bool isJetPackInit;

    public bool isJumping;

    private bool IsJumpPressed;

    public bool isRolling;

    /// <summary>
    /// True while the jetpack is on; FixedUpdate then takes height from UpdateFly and skips the
    /// ground snap.
    /// </summary>
    private bool isHeightBinded;

    private WorldManager manager;

    /// <summary>
    /// Lane counter on a virtual spline, measured against virtualReferenceSpline; the values -1 and
    /// 1 are where GoLeft and GoRight can leave a crossing.
    /// </summary>
    public int virtualSplineNum = -1;

    public bool sinusEnabled = true;

    /// <summary>
    /// Sideways spacing between virtual lanes, scaled by the lane offset in UpdateChangeSpline.
    /// </summary>
    public float splineDistance = 0.6561641f;

    /// <summary>
    /// Starting target speed per difficulty level, indexed in Awake by UserData.difficultyLevel, so
    /// only levels 0 and 1 have an entry.
    /// </summary>
    public float[] initSpeed = new float[] { 3.4f, 4.0f };

    public float speed = 10f;

    /// <summary>
    /// Seconds left in a lane change. Above zero marks a change in progress and blocks new moves,
    /// jumps and rolls; zero or below, including the -1 set by StartFly and StartRun, means idle.
    /// </summary>
    public float changingSplineTimeLeft;

    /// <summary>
    /// Duration of one lane change, also reused as the duration of a jetpack level change.
    /// </summary>
    public float changingSplineTime = 0.25f;

    private float changingVerticalSplpineTimeLeft;

    /// <summary>
    /// Vertical acceleration added to verticalForce while airborne; Jump overwrites it with a
    /// negative value so the rise ends after jumpTime.
    /// </summary>
    public float gravityDamping = 9.8f;

    public float jumpForce = 50f;

    public float jetPackTimer;

    public float jetPackTime = 1f;

    public float jumpTime = 0.4f;

    public float jumpAmplitude = 1f;

    public float JumpToRollPower = 6f;

    public float TotalDistance;

    /// <summary>
    /// Fraction of a unit carried between physics steps, so distance achievements only receive
    /// whole units.
    /// </summary>
    private float MeterDistance;

    /// <summary>
    /// Set by CheckVertical when it pulled the position down rather than up; FixedUpdate uses it to
    /// choose the sign of the height correction.
    /// </summary>
    private bool CheckLower;

    private bool jumpOffset;

    private CharacterManager _character;

    /// <summary>
    /// Target speed; Update eases speed up toward it.
    /// </summary>
    private float _CurrentSpeed;

    /// <summary>
    /// Target that boostSpeed follows in Update.
    /// </summary>
    private float _currentBoost;

    private float _defaultSpeed;

    /// <summary>
    /// Vertical velocity in units per second; positive rises, and UpdateJump clamps falling at -50.
    /// </summary>
    public float verticalForce;

    public Vector3 PlaneShadowScale;

    private float _height;

    /// <summary>
    /// Height along the track's up axis, produced by UpdateJump or UpdateFly and corrected by the
    /// ground snap.
    /// </summary>
    private float verticalPosition;

    private float distanceToCast;

    private ParticleSystem jetPackEffect;

    /// <summary>
    /// World node on which a track correction began; the correction only eases while this node is
    /// still current, otherwise it snaps.
    /// </summary>
    private MapNode CorrectionNode;

    /// <summary>
    /// Extra sideways shift along track right, set by SetSplineOffset and cleared after each
    /// completed lane swap.
    /// </summary>
    private float Offset;

    /// <summary>
    /// Remaining apex hover time; UpdateJump applies no gravity while it is above zero.
    /// </summary>
    private float jumpWaitTimer;

    private int GroundLayer = 1;

    private Quaternion cameraDefaultRotation = Quaternion.identity;

    private Quaternion orginalRotation = Quaternion.identity;

    private Vector3 orginalPosition = Vector3.zero;

    private Vector3 offsetPosition = Vector3.zero;

    private Vector3 triggerPosition = Vector3.zero;

    private Quaternion trackRotation = Quaternion.identity;

    private Quaternion characterRotation = Quaternion.identity;

    private bool IsDistanceMeasure;

    public float DistanceInAir;

    private bool IsWayChanged;

    public Transform CharacterModelBox;

    private bool jumpStart;

    public UnityEngine.GameObject CurrentSegment;

    public float boostSpeed;

    public float boostSpeedUp = 2f;

    public float verticalLevel;

    private Vector3 positionOnNode = Vector3.zero;

    private Vector3 sideMoveVector = Vector3.zero;

    /// <summary>
    /// Node-relative position used off track and during correction. On track it copies
    /// sideMoveVector, so off-track motion starts from the last lane point.
    /// </summary>
    private Vector3 nextPositionOnNode = Vector3.zero;

    /// <summary>
    /// Node-relative point on the current spline at pos, refreshed each physics step.
    /// </summary>
    private Vector3 positionOnSpline = Vector3.zero;

    public Vector3 worldPositionOnSpline = Vector3.zero;

    /// <summary>
    /// Point movableTargetOffset units behind the lane point along the player's forward direction.
    /// </summary>
    public Vector3 movableTargetOnSpline = Vector3.zero;

    public float movableTargetOffset = 2f;

    private Vector3 ChangingSplineVerticalPosition = Vector3.zero;

    private SplineMove _splineInfo;

    public splineChangeDirection changing;

    private bool isSideJumpVertical;

    /// <summary>
    /// True while a lane change is heading into the new lane; a side hit clears it, so the change
    /// returns and currentSpline stays the same.
    /// </summary>
    private bool splineSwap;

    private UnityEngine.Transform FrontRayPosition;

    private Vector3 rayStartPos = Vector3.zero;

    private Quaternion upRotation = Quaternion.identity;

    private Vector3 positionTodraw = Vector3.zero;

    /// <summary>
    /// Last ground hit from CheckVertical or from the jetpack shadow ray; the shadow and gizmos
    /// read it.
    /// </summary>
    private RaycastHit RayInfo2;

    public int CameraLookAtSpline;

    public CharacterCollision collisions;

    public MecanimController _animation;

    public Vector3 GetPositionOnMiddle()
    {
        return _splineInfo.CheckPosition(pos, 1);
    }

    public void Boost(float time)
    {
        // Cancelling the pending BoosOff first means a repeated Boost call extends the boost to
        // the new time instead of ending at the earlier timer.
        CancelInvoke("BoosOff");
        SetMaxBoost(enable: true);
        Invoke("BoosOff", time);
    }

    /// <summary>
    /// Called only by name through Invoke, so the method name must match the string in Boost.
    /// </summary>
    private void BoosOff()
    {
        SetMaxBoost(enable: false);
    }

    /// <summary>
    /// Kinds of buffered input stored in NextAction; None means nothing is queued.
    /// </summary>
    private enum Action
    {
        MoveLeft,
        MoveRight,
        Jump,
        Roll,
        None
    }

    private enum MovmentType
    {
        SplineMove,
        VirtualSpline,
        SplineOffset
    }

    /// <summary>
    /// The values -1 and 1 act as the sign of sideways motion in the virtual-lane formula of
    /// UpdateChangeSpline.
    /// </summary>
    public enum splineChangeDirection
    {
        left = -1,
        right = 1
    }

    private MovmentType _mode;

    public UnityEngine.GameObject Triggers;

    private UnityEngine.GameObject character;

    private void Awake()
    {
        // The front ray child's local height scales the jetpack shadow ray and the debug gizmo.
        FrontRayPosition = CharacterPosition.FindChild("FrontSurfaceRay");
        character = UnityEngine.GameObject.Find("Player");
        Triggers = UnityEngine.GameObject.Find("Triggers");
        _splineInfo = GetComponent<SplineMove>();
        collisions = GetComponent<CharacterCollision>();
        _animation = GetComponent<MecanimController>();
        manager = SingletonBehaviour<WorldManager>.Instance;
        _character = SingletonBehaviour<CharacterManager>.Instance;
        // These handlers feed the roll queue, virtual crossings, exit zones and node changes.
        _animation.OnRollEnd += OnRollEnd;
        collisions.CrossEnterEvent += OnTrippleRoadCross;
        collisions.ExitTrigerEnterEvent += OnExitTriggerEnter;
        collisions.ExitTrigerExitEvent += OnExitTriggerExit;
        SingletonBehaviour<WorldManager>.Instance.OnNodeEnd += OnNodeChange;
        // Replaces the initial mask of 1 for every later ground raycast.
        GroundLayer = 257;
        // Throws if difficultyLevel is outside 0 to 1, because initSpeed holds two entries.
        _defaultSpeed = initSpeed[UserData.difficultyLevel];
        // Detaching the shadow lets it follow its own smoothed path; parenting the camera to it
        // makes the camera follow that smoothing rather than the raw rigidbody.
        Shadow.transform.parent = null;
        PlaneShadowScale = Shadow.GetShadowScale();
        UnityEngine.Camera.main.transform.parent = Shadow.transform;
    }

    private void Start()
    {
        // The model's parent is cached, and its rotation stored, so SetOrientation can restore it
        // after the flight tilt.
        CharacterModelBox = SingletonBehaviour<CharacterManager>.Instance.chosenCharacter.transform.parent;
        orginalRotation = SingletonBehaviour<CharacterManager>.Instance.chosenCharacter.transform.localRotation;
        cameraDefaultRotation = UnityEngine.Camera.main.transform.localRotation;
        pos = GetComponent<SplinePositioning>().position;
        SingletonBehaviour<SplineMove>.Instance.currentSpline = GetComponent<SplinePositioning>().currentSpline;
        _CurrentSpeed = _defaultSpeed;
        // Speed starts at zero; Update then eases it toward _CurrentSpeed once the game runs.
        speed = 0f;
    }

    /// <summary>
    /// Coroutine that pushes the model box along local z for one second. The offset sin(pi*ratio)
    /// peaks at 1 when ratio is 0.5 and returns toward 0; the final assignment clears the small
    /// negative value left when the last frame overshoots.
    /// </summary>
    private IEnumerator JumpOffset()
    {
        float time = 1f;
        while (time > 0f)
        {
            time -= UnityEngine.Time.deltaTime;
            float ratio = 1f - time;
            CharacterModelBox.transform.localPosition = new Vector3(0f, 0f, UnityEngine.Mathf.Sin(UnityEngine.Mathf.PI * ratio));
            yield return 0;
        }
        CharacterModelBox.transform.localPosition = new Vector3(0f, 0f, 0f);
    }

    private void colliderff()
    {
        // Invoked by name 0.2 s after a rolling landing in the attack zone, ending the smash.
        _character.AttackSystem.Smash(false);
    }

    private void CalculateHeight()
    {
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.L))
        {
            // The L key runs the same enemy sweep that Respawn uses.
            CleanWay();
        }
        PlayerSpeed = speed;
        if (!_character.IsDead && SingletonBehaviour<GameManager>.Instance.State == GameManager.EGameState.Run)
        {
            // Each frame boostSpeed closes deltaTime*5 of its gap; at 0.02 s frames that is a
            // tenth of the distance to _currentBoost.
            boostSpeed = UnityEngine.Mathf.Lerp(boostSpeed, _currentBoost, UnityEngine.Time.deltaTime * 5f);
            // Speed is only raised here, never lowered, so a value above the target, such as
            // StartFly's 12, stays. From 0 toward 3.4 with 0.02 s frames, the first step is 0.17.
            if (speed < _CurrentSpeed - 0.01f)
            {
                speed = UnityEngine.Mathf.Lerp(speed, _CurrentSpeed, UnityEngine.Time.deltaTime * 2.5f);
            }
        }

        // The flag that StartRun sets lasts until the first grounded frame.
        if (IsReseting && isGrounded)
        {
            IsReseting = false;
        }
    }

    public void SetSplineOffset(float offset)
    {
        Offset = offset;
    }

    /// <summary>
    /// Forward speed including the eased boost: the same sum that FixedUpdate integrates.
    /// </summary>
    public float TotalSpeed
    {
        get
        {
            return speed + boostSpeed;
        }
    }

    /// <summary>
    /// The order matters. pos advances first, then the track rotation and spline point are read at
    /// the new pos and height is updated. UpdateChangeSpline then produces sideMoveVector, and only
    /// after that is the final position assembled and ground-snapped; the shadow comes last, using
    /// this step's raycast.
    /// </summary>
    private void FixedUpdate()
    {
        if (!_character.IsDead && SingletonBehaviour<GameManager>.Instance.State == GameManager.EGameState.Run)
        {
            // With speed 4, no boost and 0.02 s steps, PlayerDx is 0.08; GameTimeScale scales it,
            // and bullet time cuts it to 0.008.
            PlayerDx = ((speed * (float)UnityEngine.Time.deltaTime) + (boostSpeed * (float)UnityEngine.Time.deltaTime));
            PlayerDx *= TimeController.GameTimeScale;
            if (CharacterSkills.CharacterState == CharacterSkills.ECharacterSkills.BulletTime)
            {
                PlayerDx = PlayerDx * 0.1f;
            }
        }
        else
        {
            // When dead or not running, distance stops, but the rest of the step still runs, so
            // position and shadow keep updating.
            PlayerDx = 0;
        }
        pos += PlayerDx;
        MeterDistance += PlayerDx;
        // Only the whole part is reported and the fraction is kept: a carry of 0.95 plus 0.08
        // reports 1 and keeps 0.03.
        SingletonBehaviour<ScoreScript>.Instance.OnAchivment(Achievement.EAchivmentType.Distance, true, (int)MeterDistance, false);
        MeterDistance -= (int)MeterDistance;
        if (TutorialController.IsDone)
        {
            TotalDistance += PlayerDx;
        }
        cameraLookAtPos = pos;
        // The index -1 asks SplineMove for the current spline.
        trackRotation = SingletonBehaviour<SplineMove>.Instance.GetRotation(pos, -1);
        if (!collisions.IsOffTrack && SingletonBehaviour<GameManager>.Instance.State == GameManager.EGameState.Run)
        {
            rigidbody.MoveRotation(trackRotation);
        }
        positionOnSpline = SingletonBehaviour<SplineMove>.Instance.GetPosition(pos, -1);
        if (isHeightBinded)
        {
            verticalPosition = UpdateFly(verticalPosition, UnityEngine.Time.deltaTime);
        }
        else
        {
            verticalPosition = UpdateJump(verticalPosition, UnityEngine.Time.deltaTime);
        }
        characterRotation = trackRotation;
        UpdateChangeSpline();
        // The node-relative lane point plus the node position gives the world lane point without
        // height.
        worldPositionOnSpline = manager.currentNode.Position + sideMoveVector;
        movableTargetOnSpline = worldPositionOnSpline - (transform.forward * movableTargetOffset);
        // Height and Offset are rotated by the track rotation, so up and right follow the track's
        // tilt.
        positionOnNode = worldPositionOnSpline + trackRotation * (new Vector3(0, verticalPosition, 0) + Offset * Vector3.right);
        if (!_character.IsDead)
        {
            if (!TrackCorrectionEnabled)
            {
                // Off track, the player leaves the spline and moves straight along its own forward
                // from the last lane point; during a lane change it stays on the interpolated lane
                // point.
                if (collisions.IsOffTrack)
                {
                    if (changingSplineTimeLeft > 0f)
                    {
                        nextPositionOnNode = sideMoveVector;

                    }
                    else
                    {
                        nextPositionOnNode += PlayerDx * transform.forward;

                    }
                    // Off track, the height is applied along the body's own up axis instead of the
                    // track's.
                    positionOnNode = manager.currentNode.Position + nextPositionOnNode + transform.rotation * new Vector3(0, verticalPosition, 0);
                    if (!isHeightBinded)
                    {
                        positionOnNode = CheckVertical(positionOnNode);
                    }
                }
                else
                {
                    nextPositionOnNode = sideMoveVector;

                    if (!isHeightBinded)
                    {

                        // The snap distance is fed back into verticalPosition. For example, ground
                        // 0.2 below lowers verticalPosition by 0.2, so the next step starts from
                        // the surface.
                        Vector3 temCheckPos = CheckVertical(positionOnNode);
                        if (CheckLower)
                        {
                            verticalPosition -= (temCheckPos - positionOnNode).magnitude;

                        }
                        else
                        {

                            verticalPosition += (temCheckPos - positionOnNode).magnitude;
                        }
                        positionOnNode = temCheckPos;
                    }

                }
            }
            else if (TrackCorrectionEnabled)
            {
                // In correction mode, the position follows nextPositionOnNode, which
                // UpdateChangeSpline eases toward the new lane.
                positionOnNode = manager.currentNode.Position + nextPositionOnNode + transform.rotation * new Vector3(0, verticalPosition, 0);
                if (!isHeightBinded)
                {
                    positionOnNode = CheckVertical(positionOnNode);
                }
            }
        }
        else
        {
            // A dead player is still snapped to the ground, so the body rests on the surface.
            positionOnNode = CheckVertical(manager.currentNode.Position + nextPositionOnNode + transform.rotation * new Vector3(0, verticalPosition, 0));
        }

        if (!collisions.IsOffTrack)
        {

            // characterRotation may carry the lean or the slerp toward the target lane set in
            // UpdateChangeSpline.
            rigidbody.MoveRotation(characterRotation);
        }
        rigidbody.MovePosition(positionOnNode + trackRotation * ChangingSplineVerticalPosition);
        SetShadowPosition(positionOnNode);
    }

    /// <summary>
    /// Debug drawing in play mode: the last ground normal, the shadow ray, the snapped point and
    /// the node-relative lane point.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (Application.isPlaying)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawLine(RayInfo2.point, RayInfo2.point + RayInfo2.normal * 2);
            Gizmos.color = Color.green;
            Gizmos.DrawLine(transform.position + trackRotation * Vector3.up * 1, transform.position + trackRotation * Vector3.up * 1 - (trackRotation * Vector3.up * FrontRayPosition.localPosition.y * 10));
            Gizmos.DrawSphere(RayInfo2.point, 0.35f);
            Gizmos.color = Color.blue;

            Gizmos.DrawSphere(positionTodraw, 0.25f);

            Gizmos.color = Color.black;
            Gizmos.DrawSphere(manager.currentNode.Position + nextPositionOnNode, 0.15f);

            Gizmos.color = Color.blue;
        }
    }

    /// <summary>
    /// Removes the part of vec along planeNormal, which must have unit length; for example, (1,2,3)
    /// with normal (0,1,0) gives (1,0,3).
    /// </summary>
    public static Vector3 ProjectOntoPlane(Vector3 vec, Vector3 planeNormal)
    {
        return vec - Vector3.Dot(vec, planeNormal) * planeNormal;
    }

    /// <summary>
    /// Places the detached shadow under the player and sets its size and fade from the player's
    /// height above the last ground hit.
    /// </summary>
    private void SetShadowPosition(Vector3 position)
    {
        Vector3 shadowTransportLevel = Vector3.zero;

        if (isGrounded && isRolling)
        {
            shadowTransportLevel = trackRotation * Vector3.up * 1f;
        }
        else
        {
            shadowTransportLevel = trackRotation * Vector3.up * 2f;
        }
        if (isHeightBinded)
        {
            // Only in jetpack mode does this cast its own ray, with a length scaled by the front
            // ray height; otherwise the hit from this step's CheckVertical is used.
            isHit2 = UnityEngine.Physics.Raycast(position + shadowTransportLevel, -(trackRotation * Vector3.up * FrontRayPosition.localPosition.y), out RayInfo2, 10, GroundLayer);
        }
        Shadow.rigidbody.MoveRotation(UnityEngine.Quaternion.Slerp(Shadow.rigidbody.rotation, trackRotation, UnityEngine.Time.deltaTime * 4));
        Vector3 positionShadow = RayInfo2.point + trackRotation * Vector3.up * 0.1f;

        Vector3 t = manager.currentNode.Position + nextPositionOnNode;
        Vector3 target = Vector3.Lerp(Shadow.rigidbody.position, t, UnityEngine.Time.deltaTime * 5f);
        // t projected off track right keeps its forward and up parts, while the lerped target
        // projected off forward and then up keeps only its sideways part. Adding them makes the
        // shadow match forward position and height at once but lag sideways.
        Vector3 temp = ProjectOntoPlane(t, trackRotation * Vector3.right);
        Vector3 temp9 = ProjectOntoPlane(target, trackRotation * Vector3.forward);
        Vector3 temp34 = ProjectOntoPlane(temp9, trackRotation * Vector3.up);

        target = temp + temp34;

        Shadow.rigidbody.MovePosition(target);
        Vector3 temp22 = UnityEngine.Vector3.Lerp(Shadow.Shadow.transform.localPosition, positionShadow - (manager.currentNode.Position + nextPositionOnNode), UnityEngine.Time.deltaTime * 6);

        // The distance from the ground hit to the body drives both scale and fade.
        float shadowDistance = (RayInfo2.point - rigidbody.position).magnitude;

        Shadow.SetShadowLocalPosition(positionShadow - transform.forward * 0.65f + transform.right * (-0.13f));

        // The scale grows by half the base per unit of distance. At 2 units the shadow is twice
        // its base size with opacity 0.85*0.6 = 0.51; at 5 units or more it is fully transparent.
        Shadow.SetShadowScale(PlaneShadowScale + (0.5f * PlaneShadowScale) * shadowDistance);
        Shadow.Shadow.renderer.material.SetFloat("_Opacity", 0.85f * Mathf.Clamp01(1f - (shadowDistance / 5f)));
     }

    /// <summary>
    /// Casts down from above the point (2 units, or 1 when grounded and rolling) for up to 10 units
    /// and returns the point moved onto the surface. Along the way it detects landings and walking
    /// off edges; the surface is found only if it lies between that start height and 10 units below
    /// it.
    /// </summary>
    private Vector3 CheckVertical(Vector3 position)
    {
        Vector3 shadowTransportLevel = Vector3.zero;

        if (isGrounded && isRolling)
        {
            shadowTransportLevel = trackRotation * Vector3.up * 1f;
        }
        else
        {
            shadowTransportLevel = trackRotation * Vector3.up * 2f;
        }
        isHit2 = UnityEngine.Physics.Raycast(position + shadowTransportLevel, -(trackRotation * Vector3.up), out RayInfo2, 10, GroundLayer);

        if (isHit2)
        {
            float diff = (position - RayInfo2.point).magnitude;
            positionTodraw = position;
            // An angle of 90 degrees or more means the point is at or below the hit, so diff turns
            // negative.
            float angle = Vector3.Angle(trackRotation * Vector3.up, (position - RayInfo2.point).normalized);
            if (angle >= 90)
            {
                diff = diff * -1;
                // A landing only counts while falling, which keeps the take-off frame of a jump
                // from being treated as a landing.
                if (!isGrounded && verticalForce < 0)
                {
                    isGrounded = true;
                    isJumping = false;
                    isDoubleJump = false;
                    if (IsJumpPressed)
                    {

                        IsJumpPressed = false;
                        _character.LandingParticles.Play();
                        // A rolling landing inside the attack zone plays the smash effects and
                        // ends the smash 0.2 s later.
                        if (isRolling && _animation.IsAttackZone)
                        {
                            _character.SmashParticle.Play();
                            UnityEngine.Camera.main.GetComponent<SmoothFollow>().ShakeCamera(SmoothFollow.EShakeType.AirStrike);
                            Invoke("colliderff", 0.2f);
                        }
                    }
                }
            }
            // More than 0.5 above ground without a jump starts a fall from zero velocity.
            // IsJumpPressed then blocks the downward snap, so UpdateJump handles the fall. Ground
            // 0.3 below is snapped and sets CheckLower; ground 0.7 below starts a fall.
            if (diff > 0.5f && !isJumping)
            {
                isGrounded = false;
                isJumping = true;
                verticalForce = 0;
                IsJumpPressed = true;
            }
            if (diff > 0 && !IsJumpPressed)
            {
                position -= trackRotation * UnityEngine.Vector3.up * UnityEngine.Mathf.Abs(diff);
                CheckLower = true;
            }
            else
            {
                CheckLower = false;
            }
            // A point below the surface is lifted by its depth.
            if (diff < 0)
            {
                position += trackRotation * UnityEngine.Vector3.up * UnityEngine.Mathf.Abs(diff);
            }
        }

        return position;
    }

    /// <summary>
    /// Per-step forward distance, static so other classes can read it.
    /// </summary>
    public static float PlayerDx = 0;

    public void ResetAirFreezeTimer()
    {
        jumpWaitTimer = 0;
        AirFreeze = false;
        jumpStart = false;
    }

    /// <summary>
    /// Moves between JetPackHeights levels: isJumping rises one level and isRolling descends one,
    /// each eased over changingSplineTime with (1 - cos(pi*ratio))/2, and the index changes on
    /// arrival. Rising from 0 to 1.5, 0.125 s into 0.25 s gives ratio 0.5, ease 0.5 and height
    /// 0.75.
    /// </summary>
    private float UpdateFly(float position, float dt)
    {
        if (isJumping)
        {
            // At the top level, a rise request is dropped.
            if (JetPackIndex >= JetPackHeights.Length - 1)
            {
                isJumping = false;

                changingVerticalSplpineTimeLeft = 0;
                return position;
            }
            changingVerticalSplpineTimeLeft -= dt;
            float ratio = 1 - (changingVerticalSplpineTimeLeft / changingSplineTime);
            float time = (-Mathf.Cos(ratio * Mathf.PI) + 1f) / 2f;
            float toHeight = JetPackHeights[JetPackIndex + 1];
            if (position < JetPackHeights[JetPackIndex + 1])
            {
                // The first move after UseJetPack starts from the height the player had, not from
                // a level.
                if (isJetPackInit)
                {
                    position = UnityEngine.Mathf.Lerp(initPos, toHeight, time);
                }
                else
                {
                    position = UnityEngine.Mathf.Lerp(JetPackHeights[JetPackIndex], toHeight, time);
                }
            }
            else
            {
                isJumping = false;
            }

            if (position >= toHeight)
            {
                position = toHeight;
                JetPackIndex++;
                isJumping = false;
                changingVerticalSplpineTimeLeft = 0;
                isJetPackInit = false;

            }
        }
        else if (isRolling)
        {
            // At the bottom level, a descend request is dropped.
            if (JetPackIndex <= 0)
            {
                isRolling = false;

                changingVerticalSplpineTimeLeft = 0;
                return position;
            }
            changingVerticalSplpineTimeLeft -= dt;
            float ratio = 1 - (changingVerticalSplpineTimeLeft / changingSplineTime);
            float time = (-Mathf.Cos(ratio * Mathf.PI) + 1f) / 2f;
            float toHeight = JetPackHeights[JetPackIndex - 1];
            if (position > JetPackHeights[JetPackIndex - 1])
            {
                if (isJetPackInit)
                {
                    position = UnityEngine.Mathf.Lerp(initPos, toHeight, time);

                }
                else
                {
                    position = UnityEngine.Mathf.Lerp(JetPackHeights[JetPackIndex], toHeight, time);
                }
            }
            else
            {
                isRolling = false;
            }

            if (position <= toHeight)
            {
                position = toHeight;
                JetPackIndex--;
                isRolling = false;
                changingVerticalSplpineTimeLeft = 0;
                isJetPackInit = false;

            }
        }
        return position;
    }

    public int JetPackIndex;

    /// <summary>
    /// Height captured when the jetpack turns on.
    /// </summary>
    public float initPos;

    /// <summary>
    /// Length of the apex hover in seconds.
    /// </summary>
    private float jumpWaitTime = 0.3f;

    private float gRot;

    /// <summary>
    /// Integrates verticalForce into height while airborne. After a Jump with force 50 and jumpTime
    /// 0.4, gravity is -125: the rise stops after 0.4 s at about 10 units, the player hovers for
    /// 0.3 s, then falls at up to 50 units per second.
    /// </summary>
    private float UpdateJump(float position, float dt)
    {
        if ((!isGrounded && isJumping) || (isGrounded && verticalForce > 0))
        {
            // Starting from prevVerticalPosition means any ground-snap change FixedUpdate made to
            // verticalPosition since the last call is dropped while airborne.
            position = prevVerticalPosition;
            if (isJumping)
            {
                if (_character.IsDead)
                {
                    // A dead player keeps falling but cannot rise further.
                    if (verticalForce > 0)
                    {
                        verticalForce = 0;
                    }
                }
                float multiplier = (Mathf.Pow(1 - Mathf.Abs(verticalForce / jumpForce), 2)) * gravityDamping;

                if (jumpWaitTimer <= 0)
                {
                    if (!isRolling)
                    {
                        if (CharacterSkills.CharacterState == CharacterSkills.ECharacterSkills.BulletTime)
                        {
                            if (verticalForce < 0)
                            {
                                // While falling in bullet time, both gravity and movement for this
                                // step use a tenth of dt, and the animation slows to match.
                                dt *= 0.1f;
                                _animation.SetAnimationSpeed(0.1f);
                            }
                            else
                            {
                                _animation.SetAnimationSpeed(1);
                            }
                        }

                        verticalForce += gravityDamping * (dt);
                    }
                    else
                    {
                        // Rolling in the air multiplies gravity by JumpToRollPower, so with the
                        // default 6 a rise stops six times sooner and a fall builds six times
                        // faster.
                        verticalForce += gravityDamping * (dt) * JumpToRollPower;
                    }
                }
                else
                {
                    jumpWaitTimer -= dt;
                    if (jumpWaitTimer <= 0)
                    {
                        AirFreeze = false;
                    }
                }
                if (verticalForce <= 0)
                {
                    // Hovering at the apex only happens when Jump set jumpStart, which it does
                    // outside bonus levels.
                    if (jumpStart)
                    {
                        verticalForce = 0;
                        jumpStart = false;
                        jumpWaitTimer = jumpWaitTime;
                        AirFreeze = true;
                    }
                }
                if (verticalForce < -50)
                {
                    verticalForce = -50;
                }
                position += verticalForce * (dt);
            }
            else
            {
                // Grounded with upward force but not jumping pins the height to 0.
                position = 0;
            }
        }
        // Stored on every call, including when the airborne branch did not run.
        prevVerticalPosition = position;

        return position;
    }

    private float prevVerticalPosition;

    /// <summary>
    /// Advances or finishes a lane change. While the timer runs, it blends from the current lane
    /// point to the target lane or reverses after a side hit; in correction mode it eases
    /// nextPositionOnNode onto the already-switched lane. When idle, it commits a finished swap and
    /// then replays a queued action.
    /// </summary>
    private void UpdateChangeSpline()
    {
        if (changingSplineTimeLeft > 0f)
        {
            if (!TrackCorrectionEnabled)
            {
                float handRotate = 0f;
                collisions.SideCollisionEnabled = true;
                // The timer counts down by frame time; once it reaches 0, the next call takes the
                // idle branch and commits the swap.
                changingSplineTimeLeft -= UnityEngine.Time.deltaTime;

                // update timer
                if (changingSplineTimeLeft < 0f)
                {
                    changingSplineTimeLeft = 0f;
                }

                // setup a new position
                Vector3 offset = Vector3.zero;
                float ratio = 0f;
                float PositionCorrectionDistance = 0f;

                if (changing == splineChangeDirection.left)
                {
                    if (!collisions.isSideHit && !collisions.isChangeLineCollision)
                    {
                        splineSwap = true;
                        ratio = 1 - (changingSplineTimeLeft / changingSplineTime);
                    }
                    else
                    {

                        if (!collisions.isChangeLineCollision)
                        {
                            splineSwap = false;
                            collisions.isChangeLineCollision = true;
                            // After a side hit, the remaining time is mirrored so the way back
                            // takes as long as the way out, and ratio counts down. A hit 0.1 s
                            // into a 0.25 s change leaves 0.1 s, so ratio continues from 0.4.
                            changingSplineTimeLeft = changingSplineTime - changingSplineTimeLeft;
                            _animation.PlayHit();
                            _character.HitParticles.Play();
                            _character.ChangeLineParticleLeft.Stop();
                            _character.ChangeLineParticleRight.Stop();
                        }
                        ratio = (changingSplineTimeLeft / (changingSplineTime));


                    }

                    if (!_character.IsDead && !SingletonBehaviour<WorldManager>.Instance.BonusLevelEnabled)
                    {
                        float maximumAngle = -45f;
                        // The lean rises and falls with sin(pi*ratio), peaking at -45 degrees
                        // halfway; it is skipped when dead or on a bonus level.
                        handRotate = Mathf.Lerp(0f, maximumAngle, Mathf.Sin(Mathf.PI * ratio));
                    }
                    // The target point is taken at the equivalent distance on nextSpline, so the
                    // two lanes line up even where the splines differ in length.
                    PositionCorrectionDistance = SingletonBehaviour<SplineMove>.Instance.CheckRelativeDistance(pos, nextSpline);
                    Vector3 temppos = SingletonBehaviour<SplineMove>.Instance.CheckPosition(PositionCorrectionDistance, nextSpline);
                    // Ease-out curve sin(pi*ratio/2): ratio 0.5 gives about 0.71 of the way.
                    ratio = (Mathf.Sin((Mathf.PI * ratio)*0.5f));
                    offset = Vector3.Lerp(positionOnSpline, temppos, ratio);
                }
                else if (changing == splineChangeDirection.right)
                {
                    if (!collisions.isSideHit && !collisions.isChangeLineCollision)
                    {
                        splineSwap = true;
                        ratio = 1 - (changingSplineTimeLeft / changingSplineTime);
                    }
                    else
                    {
                        if (!collisions.isChangeLineCollision)
                        {
                            splineSwap = false;
                            collisions.isChangeLineCollision = true;
                            changingSplineTimeLeft = changingSplineTime - changingSplineTimeLeft;
                            _animation.PlayHit();
                            _character.HitParticles.Play();
                            _character.ChangeLineParticleLeft.Stop();
                            _character.ChangeLineParticleRight.Stop();
                        }

                        
                        ratio = (changingSplineTimeLeft / (changingSplineTime));


                    }

                    if (!_character.IsDead && !SingletonBehaviour<WorldManager>.Instance.BonusLevelEnabled)
                    {
                        float maximumAngle = 45f;
                        handRotate = Mathf.Lerp(0f, maximumAngle, Mathf.Sin(Mathf.PI * ratio));
                    }
                    PositionCorrectionDistance = SingletonBehaviour<SplineMove>.Instance.CheckRelativeDistance(pos, nextSpline);
                    Vector3 temppos = SingletonBehaviour<SplineMove>.Instance.CheckPosition(PositionCorrectionDistance, nextSpline);
                    ratio = (Mathf.Sin((Mathf.PI * ratio)*0.5f));
                    offset = Vector3.Lerp(positionOnSpline, temppos, ratio);
                }
                cameraLookAtPos = PositionCorrectionDistance;
                if (!collisions.IsOffTrack && !_splineInfo.IsOnVirtualSpline)
                {
                    Quaternion temp10 = SingletonBehaviour<SplineMove>.Instance.GetRotation(pos, nextSpline);
                   // The body turns toward the target spline's rotation by the same eased ratio.
                   characterRotation = Quaternion.Slerp(base.rigidbody.rotation, temp10, ratio);
                }


                if (_splineInfo.IsOnVirtualSpline)
                {
                    // Virtual lanes offset sideways from the reference spline in splineDistance
                    // units. With reference 1, virtualSplineNum 0, moving right at eased ratio
                    // 0.5, the offset is 0.5*0.656, about 0.33.
                    sideMoveVector = positionOnSpline + 
                        transform.right * splineDistance *
                        (((virtualSplineNum + 1) - _splineInfo.virtualReferenceSpline) + (int)changing * ratio);
                }
                else
                {
                    sideMoveVector = offset;
                }
                if (isJumping)
                {
                    // In the air, the lean becomes a turn around track up and replaces the slerp.
                    characterRotation = trackRotation * Quaternion.Euler(0, handRotate, 0);
                }
            }
            else
            {
                // GoLeft and GoRight already switched currentSpline, so its point is the
                // destination. This timer does not count down; the change ends only when
                // nextPositionOnNode comes within 0.0025.
                sideMoveVector = SingletonBehaviour<SplineMove>.Instance.GetPosition(pos, _splineInfo.currentSpline);
                positionOnNode = SingletonBehaviour<WorldManager>.Instance.currentNode.Position + sideMoveVector + transform.rotation * new Vector3(0, verticalPosition, 0);
                rigidbody.MoveRotation(Quaternion.RotateTowards(transform.rotation, trackRotation, UnityEngine.Time.fixedDeltaTime * speed * 90f));

                // A lerp toward a point one unit along the direction, with t =
                // fixedDeltaTime*speed*1.5, moves exactly that far; speed 10 with 0.02 s steps
                // gives 0.3 per step. It snaps once closer than that or once the node has changed.
                if (Time.fixedDeltaTime * speed * 1.5f < (sideMoveVector - nextPositionOnNode).magnitude && CorrectionNode == SingletonBehaviour<WorldManager>.Instance.currentNode)
                {
                    nextPositionOnNode = Vector3.Lerp(nextPositionOnNode, nextPositionOnNode + (sideMoveVector - nextPositionOnNode).normalized, UnityEngine.Time.fixedDeltaTime * speed * 1.5f);
                }
                else
                {
                    nextPositionOnNode = sideMoveVector;
                }
                if ((nextPositionOnNode - sideMoveVector).magnitude < 0.0025f)
                {
                    changingSplineTimeLeft = 0;
                }
            }

        }
        else
        {
            sinusEnabled = true;
            collisions.SideCollisionEnabled = false;
            collisions.isChangeLineCollision = false;
            // On a completed swap, pos is re-expressed on nextSpline except on virtual lanes,
            // which stay on the reference spline, and the virtual lane counter follows the
            // direction.
            if (splineSwap)
            {
                if (CharacterSkills.CharacterState == CharacterSkills.ECharacterSkills.BulletTime)
                {
                    _animation.SetAnimationSpeed(0.1f);
                }
                if (!_splineInfo.IsOnVirtualSpline)
                {
                    pos = SingletonBehaviour<SplineMove>.Instance.CheckRelativeDistance(pos, nextSpline);
                    cameraLookAtPos = pos;
                    if (!collisions.IsOffTrack)
                    {
                        transform.rotation = SingletonBehaviour<SplineMove>.Instance.GetRotation(pos, nextSpline);
                    }
                }
                _character.ChangeLineParticleLeft.Stop();
                _character.ChangeLineParticleRight.Stop();
                splineSwap = false;
                if (changing == splineChangeDirection.left)
                {
                    virtualSplineNum--;
                    _splineInfo.currentSpline = nextSpline;
                }
                else if (changing == splineChangeDirection.right)
                {
                    virtualSplineNum++;
                    _splineInfo.currentSpline = nextSpline;
                }
                SetSplineOffset(0f);
            }
            // A finished correction also ends off-track mode.
            if (TrackCorrectionEnabled)
            {
                collisions.IsOffTrack = false;
                TrackCorrectionEnabled = false;
                _character.ChangeLineParticleLeft.Stop();
                _character.ChangeLineParticleRight.Stop();
            }

            if (SingletonBehaviour<CharacterManager>.Instance.chosenCharacter.transform.localPosition != Vector3.zero)
            {
                SingletonBehaviour<CharacterManager>.Instance.chosenCharacter.transform.localPosition = Vector3.zero;
            }
            // The lane point is recomputed on the current spline; on virtual lanes it uses the
            // reference point plus the lane offset.
            sideMoveVector = SingletonBehaviour<SplineMove>.Instance.GetPosition(pos, -1);
            if (_splineInfo.IsOnVirtualSpline)
            {
                sideMoveVector = positionOnSpline + transform.right * splineDistance * ((virtualSplineNum + 1) - _splineInfo.virtualReferenceSpline);
            }

            // Replaying a queued action can start a new change at once and overwrite NextAction.
            if (NextAction == Action.MoveLeft)
            {
                GoLeft();
            }
            if (NextAction == Action.MoveRight)
            {
                GoRight();
            }
            if (NextAction == Action.Roll)
            {
                Down();
            }
            if (NextAction == Action.Jump)
            {
                Jump();
            }
        }

    }

    private void OnJumpEnd()
    {
        // Clears the jump state, then replays a jump that was queued while airborne.
        isJumping = false;
        jetPackUsed = false;
        if (!_character.IsDead && NextAction == Action.Jump)
        {
            NextAction = Action.None;
            Jump();
        }
    }

    private bool jetPackUsed;

    /// 
    /// ANIMATIONS
    /// 

    public void Jump(int forceMultiplier = 1)
    {
        // A jump starts when not airborne, or once more in the air with the DoubleJump skill;
        // during a lane change, or while rolling on a bonus level, it is queued. Force and gravity
        // are chosen so the rise lasts jumpTime*forceMultiplier: 50 up with -125 gravity, or for a
        // double jump 25 with -62.5, both 0.4 s.
        if (!isJumping || ((CharacterSkills.CharacterState == CharacterSkills.ECharacterSkills.DoubleJump) && !isDoubleJump))
        {
            if (changingSplineTimeLeft <= 0f)
            {
                if (isJumping)
                {
                    isDoubleJump = true;
                }

                if (GameManager.IsBonusLevel && isRolling)
                {
                    NextAction = Action.Jump;
                }
                else
                {
                    if (changingSplineTimeLeft > 0)
                    {
                        JetPackIndex--;
                    }

                    // The jetpack level timer is mirrored, so an idle timer of 0 gets the full
                    // 0.25 s.
                    changingVerticalSplpineTimeLeft = changingSplineTime - changingVerticalSplpineTimeLeft;

                    NextAction = Action.None;
                    if (isDoubleJump)
                    {
                        verticalForce = jumpForce * forceMultiplier * 0.5f;
                    }
                    else
                    {
                        verticalForce = jumpForce * forceMultiplier;
                    }
                    gravityDamping = (-verticalForce) / (jumpTime * forceMultiplier);

                    if (!GameManager.IsBonusLevel)
                    {
                        Audio.Instance.PlayJump(1);
                        if (!SingletonBehaviour<WorldManager>.Instance.DisableAnimations && !_animation.IsOnAlternateSurface)
                        {
                            _animation.PlayJump();
                            // A stronger jump sets the distance-measure flag and calls
                            // JumpAnimation by name 0.4 s later.
                            if (forceMultiplier > 1)
                            {
                                IsDistanceMeasure = true;
                                Invoke("JumpAnimation", 0.4f);
                            }
                        }


                        jumpStart = true;
                    }
                    isGrounded = false;
                    isJumping = true;
                    isRolling = false;
                    // IsJumpPressed stops CheckVertical from snapping the player down and lets the
                    // landing effects play.
                    IsJumpPressed = true;
                    _character.JumpParticles.Play();
                }
            }
            else
            {
                NextAction = Action.Jump;
            }
        }
        else
        {
            NextAction = Action.Jump;
        }
    }

    public void Down()
    {
        // Starts a roll when alive, not rolling and not changing lanes; otherwise the roll is
        // queued for OnRollEnd or the end of the lane change.
        if (!_character.IsDead)
        {
            if (changingSplineTimeLeft <= 0f && !isRolling)
            {
                if (GameManager.IsBonusLevel && isJumping)
                {
                    NextAction = Action.Roll;
                }
                else
                {
                    if (changingSplineTimeLeft > 0)
                    {
                        JetPackIndex++;
                    }
                    changingVerticalSplpineTimeLeft = changingSplineTime - changingVerticalSplpineTimeLeft;

                    if (isHeightBinded)
                    {
                        // With the jetpack on, clearing isJumping lets UpdateFly take its descend
                        // branch.
                        isJumping = false;
                    }

                    NextAction = Action.None;
                    if (!GameManager.IsBonusLevel)
                    {
                        if (!SingletonBehaviour<WorldManager>.Instance.DisableAnimations)
                        {
                            _animation.PlayRoll();
                        }
                        if (CharacterSkills.CharacterState == CharacterSkills.ECharacterSkills.BulletTime)
                        {
                            _animation.SetAnimationSpeed(1f);
                        }
                    }

                    // The collider is halved unless animations are disabled outside jetpack mode.
                    if (!SingletonBehaviour<WorldManager>.Instance.DisableAnimations || isJetPack)
                    {
                        ColliderHeight(true);
                    }
                    isRolling = true;
                    jetPackTimer = 0;
                    jetPackUsed = false;
                    _character.SwipeDownParticles.Play();
                }

            }
            else
            {
                NextAction = Action.Roll;
            }

        }

    }

    private void OnRollEnd()
    {
        // In bullet time, the slowed animation speed is restored. Then a queued roll is replayed;
        // if none is queued, the full-height collider returns.
        if (CharacterSkills.CharacterState == CharacterSkills.ECharacterSkills.BulletTime)
        {
            _animation.SetAnimationSpeed(0.1f);
        }
        if (!_character.IsDead && NextAction == Action.Roll)
        {
            NextAction = Action.None;
            Down();
        }
        else
        {
            ColliderHeight(false);
        }
        isRolling = false;
    }

    /// 
    /// MOVEMENT LOGIC CONTROLLS
    /// 

    public void GoLeft()
    {
        // Starts a left lane change, or a track correction when off track on a left turn; if a
        // change is still running, the move is queued.
        if (!_character.IsDead && !collisions.IsSplineBlocked)
        {
            if (changingSplineTimeLeft <= 0f && !splineSwap)
            {
                if (CharacterSkills.CharacterState == CharacterSkills.ECharacterSkills.BulletTime)
                {
                    _animation.SetAnimationSpeed(1);
                }
                changingSplineTimeLeft = changingSplineTime;
                if (isGrounded)
                {
                    _character.ChangeLineParticleLeft.Play();
                }

                // In correction, nextSpline becomes DangerZoneLevel whenever that differs from the
                // current spline; if they are equal, nextSpline keeps its previous value.
                if (collisions.IsOffTrack && !collisions.RightTurn)
                {
                    TrackCorrectionEnabled = true;
                    if (_splineInfo.currentSpline == 0)
                    {
                        if (collisions.DangerZoneLevel == 1)
                        {
                            nextSpline = 1;
                        }
                        else if (collisions.DangerZoneLevel == 2)
                        {
                            nextSpline = 2;
                        }
                    }
                    if (_splineInfo.currentSpline == 1)
                    {
                        if (collisions.DangerZoneLevel == 0)
                        {
                            nextSpline = 0;
                        }
                        else if (collisions.DangerZoneLevel == 2)
                        {
                            nextSpline = 2;
                        }
                    }
                    if (_splineInfo.currentSpline == 2)
                    {
                        if (collisions.DangerZoneLevel == 0)
                        {
                            nextSpline = 0;
                        }
                        else if (collisions.DangerZoneLevel == 1)
                        {
                            nextSpline = 1;
                        }
                    }
                    if (_splineInfo.currentSpline != nextSpline)
                    {
                        // A two-lane move from spline 0 converts pos through spline 1; a one-lane
                        // move converts directly onto nextSpline. currentSpline switches at once.
                        if (Mathf.Abs(_splineInfo.currentSpline - nextSpline) == 2)
                        {
                            if (_splineInfo.currentSpline == 0)
                            {
                                pos = SingletonBehaviour<SplineMove>.Instance.CheckRelativeDistance(pos, 1);
                            }
                        }
                        else
                        {
                            pos = SingletonBehaviour<SplineMove>.Instance.CheckRelativeDistance(pos, nextSpline);
                        }
                        _splineInfo.currentSpline = nextSpline;
                    }

                    CorrectionNode = SingletonBehaviour<WorldManager>.Instance.currentNode;
                }
                else
                {


                    NextAction = Action.None;
                    if (!GameManager.IsBonusLevel && !SingletonBehaviour<WorldManager>.Instance.DisableAnimations && !isJumping)
                    {
                        _animation.PlayLeft();
                    }
                    // At spline 0 the clamp keeps nextSpline at 0, and the check below cancels the
                    // timer.
                    nextSpline = Mathf.Clamp(_splineInfo.currentSpline - 1, 0, 2);
                    CameraLookAtSpline = nextSpline;
                    changing = splineChangeDirection.left;
                    if (!isJumping)
                    {
                        isSideJumpVertical = true;
                    }
                    else
                    {
                        isSideJumpVertical = false;
                    }
                    if (_splineInfo.currentSpline == nextSpline)
                    {
                        changingSplineTimeLeft = 0;
                    }
                    // From the leftmost virtual lane inside an exit zone, the player leaves the
                    // crossing onto spline 0 in correction mode; because IsWayChanged is set,
                    // OnNodeChange later resets the spline to 1.
                    if (CanChangeWay && virtualSplineNum == -1)
                    {
                        _splineInfo.IsOnVirtualSpline = false;
                        _splineInfo.currentSpline = 0;
                        CanChangeWay = false;
                        IsWayChanged = true;
                        TrackCorrectionEnabled = true;
                        CorrectionNode = SingletonBehaviour<WorldManager>.Instance.currentNode;
                        changingSplineTimeLeft = changingSplineTime;
                    }
                }
            }
            else
            {
                NextAction = Action.MoveLeft;
            }
        }
    }

    public void GoRight()
    {
        // Mirror of GoLeft for right moves and right-turn corrections.
        if (!_character.IsDead && !collisions.IsSplineBlocked)
        {
            if (changingSplineTimeLeft <= 0f && !splineSwap)
            {
                if (CharacterSkills.CharacterState == CharacterSkills.ECharacterSkills.BulletTime)
                {
                    _animation.SetAnimationSpeed(1);
                }
                changingSplineTimeLeft = changingSplineTime;
                if (isGrounded)
                {
                    _character.ChangeLineParticleRight.Play();
                }
                // In correction, nextSpline becomes 2 minus DangerZoneLevel whenever that differs
                // from the current spline.
                if (collisions.IsOffTrack && collisions.RightTurn)
                {
                    TrackCorrectionEnabled = true;
                    if (_splineInfo.currentSpline == 0)
                    {
                        if (collisions.DangerZoneLevel == 0)
                        {
                            nextSpline = 2;
                        }
                        else if (collisions.DangerZoneLevel == 1)
                        {
                            nextSpline = 1;
                        }
                    }
                    if (_splineInfo.currentSpline == 1)
                    {
                        if (collisions.DangerZoneLevel == 0)
                        {
                            nextSpline = 2;
                        }
                        else if (collisions.DangerZoneLevel == 2)
                        {
                            nextSpline = 0;
                        }
                    }
                    if (_splineInfo.currentSpline == 2)
                    {
                        if (collisions.DangerZoneLevel == 1)
                        {
                            nextSpline = 1;
                        }
                        else if (collisions.DangerZoneLevel == 2)
                        {
                            nextSpline = 0;
                        }
                    }
                    if (_splineInfo.currentSpline != nextSpline)
                    {
                        // A two-lane move from spline 2 converts pos through spline 1.
                        if (Mathf.Abs(_splineInfo.currentSpline - nextSpline) == 2)
                        {
                            if (_splineInfo.currentSpline == 2)
                            {
                                pos = SingletonBehaviour<SplineMove>.Instance.CheckRelativeDistance(pos, 1);
                            }
                        }
                        else
                        {
                            pos = SingletonBehaviour<SplineMove>.Instance.CheckRelativeDistance(pos, nextSpline);
                        }
                        _splineInfo.currentSpline = nextSpline;
                    }

                    CorrectionNode = SingletonBehaviour<WorldManager>.Instance.currentNode;
                }
                else
                {


                    NextAction = Action.None;
                    if (!GameManager.IsBonusLevel && !SingletonBehaviour<WorldManager>.Instance.DisableAnimations && !isJumping)
                    {
                        _animation.PlayRight();
                    }
                    changingSplineTimeLeft = changingSplineTime;
                    nextSpline = Mathf.Clamp(_splineInfo.currentSpline + 1, 0, 2);
                    CameraLookAtSpline = nextSpline;
                    changing = splineChangeDirection.right;
                    if (!isJumping)
                    {
                        isSideJumpVertical = true;
                    }
                    else
                    {
                        isSideJumpVertical = false;
                    }
                    if (_splineInfo.currentSpline == nextSpline)
                    {
                        changingSplineTimeLeft = 0;
                    }
                    // From the rightmost virtual lane inside an exit zone, the player leaves the
                    // crossing onto spline 2.
                    if (CanChangeWay && virtualSplineNum == 1)
                    {
                        _splineInfo.IsOnVirtualSpline = false;
                        _splineInfo.currentSpline = 2;
                        CanChangeWay = false;
                        IsWayChanged = true;
                        TrackCorrectionEnabled = true;
                        CorrectionNode = SingletonBehaviour<WorldManager>.Instance.currentNode;
                        changingSplineTimeLeft = changingSplineTime;
                    }
                }
            }
            else
            {
                NextAction = Action.MoveRight;
            }
        }
    }

    public void StartFly()
    {
        // Switches to flight: it hides the shadow, tilts the model, raises the camera, halves the
        // collider and sets the height to 0.6. The old speed is kept as the target and speed set
        // to 12; if that target is above 12, Update still raises speed toward it.
        _animation.IsOnAlternateSurface = false;
        if (isJetPack)
        {
            jetPackUsed = false;
            jetPackTimer = 0;
        }
        Shadow.Display(false);
        TrackCorrectionEnabled = false;
        collisions.IsOffTrack = false;
        isJumping = false;
        isRolling = false;
        SetOrientation(true);
        UnityEngine.Camera.main.GetComponent<SmoothFollow>().MoveHigher();
        _animation.PlayFly();
        _height = 0.6f;
        verticalPosition = 0.6f;
        virtualSplineNum = 0;
        NextAction = Action.None;
        changingSplineTimeLeft = -1;
        splineSwap = false;
        ColliderHeight(true);
        _CurrentSpeed = speed;
        speed = 12f;
    }

    public void StartRun(bool isRespawn)
    {
        // Returns to running: it restores orientation, shows the shadow and resets the distance to
        // 5. Without a respawn, the player starts 6 up with zero force and not grounded, and
        // CheckVertical's walked-off check then begins the fall.
        _animation.IsOnAlternateSurface = false;
        SetOrientation(false);
        if (!isRespawn)
        {
            _animation.PlaySalto();
            UnityEngine.Camera.main.transform.localRotation = cameraDefaultRotation;
            _height = 6f;
            verticalPosition = 6f;
            prevVerticalPosition = verticalPosition;
            verticalForce = 0;
            isGrounded = false;
            ColliderHeight(false);
            NextAction = Action.None;
        }
        else
        {
            _animation.StopIdle();
            _animation.PlayRun();
        }
        Shadow.Display(true);
        virtualSplineNum = 0;
        changingSplineTimeLeft = -1;

        splineSwap = false;
        pos = 5;

        IsReseting = true;
    }

    public void Stop()
    {
        // Update raises speed again toward _CurrentSpeed while the game runs and the player lives.
        speed = 0;
    }

    public void Revive()
    {
        SingletonBehaviour<CharacterManager>.Instance.PlayRespawnEffect();

        // _CurrentSpeed is set before Respawn; RespawnSpeed then captures speed, holds both at
        // zero and ramps back up.
        _CurrentSpeed = speed;
        UnityEngine.Camera.main.GetComponent<SmoothFollow>().type = SmoothFollow.ECameraType.Standard;
        Respawn();
        SingletonBehaviour<CharacterManager>.Instance.RemoveImmortal();
        _animation.Revive();
        _splineInfo.currentSpline = 1;
        verticalPosition = verticalLevel;
        collisions.IsBlocked = false;
    }

    public void Restart()
    {
        // Plays the death sequence, turns off triggers and shows the death counter 3 s later
        // through QuickRestart.
        SingletonBehaviour<CharacterManager>.Instance.PlayOnDie();
        Shadow.Display(false);
        NextAction = Action.None;
        _animation.PlayDeath(SingletonBehaviour<CharacterManager>.Instance.HitDeath);
        if (collisions.IsManHoleCollision)
        {
            StartCoroutine("RotateCharacter");
        }
        Triggers.SetActive(false);
        Invoke("QuickRestart", 3f);
    }

    public void QuickRestart()
    {

        SingletonBehaviour<NGuiHud>.Instance.ShowDeathCOunter();
        return;
    }
    public void Respawn()
    {
        // Clears off-track, blocking and collision state, then shows the shadow and ramps speed.
        // It sweeps nearby enemies before the player counts as alive again.
        TrackCorrectionEnabled = false;
        collisions.IsOffTrack = false;
        collisions.IsSplineBlocked = false;
        collisions.CleanCollisions();

        Shadow.Display(true);
        UnityEngine.Camera.main.GetComponent<SmoothFollow>().MoveHigher();
        StartCoroutine("RespawnSpeed");

       CleanWay();
        _character.IsDead = false;
    }

    private void CleanWay()
    {
        // Sweeps a 10-unit sphere on physics layer 25 for objects tagged Enemy, knocking each away
        // and adding rage. An enemy 3 units ahead on z receives the force (0,6,3)*8 = (0,48,24).
        Collider[] enemyColliders = Physics.OverlapSphere(transform.position, 10, 1 << 25);

        for (var i = 0; i < enemyColliders.Length; i++)
        {
            if (enemyColliders[i].tag == "Enemy")
            {
                EnemyBaseController tempEnemy = enemyColliders[i].gameObject.GetComponent<EnemyBaseController>();
                tempEnemy.SetDamage(8,
                    12,
                    (Vector3.up * 6 + (tempEnemy.transform.position - transform.position)) * 8, Vector3.up * 12, false);
                SingletonBehaviour<CharacterManager>.Instance.UpdateRage((int)(tempEnemy.MaxHP * 10), false);
            }
        }
    }

    private IEnumerator RespawnSpeed()
    {
        // Zeroing the target as well as speed keeps Update from pulling speed up during the pause.
        // After 0.7 s the triggers return, and speed ramps linearly over 1 s, reaching half the
        // captured value at 0.5 s.
        float targetSpeed = speed;
        _CurrentSpeed = 0;
        speed = 0;
        yield return new WaitForSeconds(0.7f);
        float recoverTime = 1f;
        Triggers.SetActive(true);
        while (recoverTime > 0f)
        {
            recoverTime -= Time.deltaTime;
            float ratio = 1f - recoverTime;
            speed = Mathf.Lerp(0, targetSpeed, ratio);
            yield return 0;
        }
        _CurrentSpeed = targetSpeed;
    }
    /// 
    /// COLLIDERS COPMPONENT
    /// 

    private void ColliderHeight(bool half)
    {
        // Halves the capsule and the trigger box for rolls and flight, or restores full height;
        // the center moves so the capsule's bottom stays near the feet.
        if (half)
        {
            GetComponent<CapsuleCollider>().height = 0.9f;
            GetComponent<CapsuleCollider>().center = new Vector3(0, 0.4f, 0);
            Triggers.transform.localScale = new Vector3(1, 0.5f, 1);
        }
        else
        {
            GetComponent<CapsuleCollider>().height = 1.7f;
            GetComponent<CapsuleCollider>().center = new Vector3(0, 0.85f, 0);
            Triggers.transform.localScale = new Vector3(1, 1, 1);
        }
    }

    public void SetColliders(bool enabled)
    {
        // Disabling the triggers also clears the collision state, so stale contacts do not
        // persist.
        Triggers.SetActive(enabled);
        if (!enabled)
        {
            collisions.CleanCollisions();
        }
    }

    /// 
    /// TRANSFORMING CHARACTER OPTIONS
    /// 

    private void SetOrientation(bool bonus)
    {
        // Flight tilts the model 45 degrees about x; running restores the rotation stored in
        // Start.
        if (bonus)
        {
            offsetPosition = Vector3.zero;
            CharacterModelBox.localRotation = Quaternion.AngleAxis(45, Vector3.right);
        }
        else
        {
            offsetPosition = orginalPosition;
            CharacterModelBox.localRotation = orginalRotation;
        }
    }

    public void ResetPosition()
    {
        // Writes the transform directly. The track rotation is used for placement and then reset
        // to identity, and the shadow is parked 50 units along world forward.
        _splineInfo.currentSpline = 1;
        trackRotation = SingletonBehaviour<SplineMove>.Instance.GetRotation(pos, -1);
        transform.rotation = trackRotation;
        positionOnSpline = SingletonBehaviour<SplineMove>.Instance.GetPosition(pos, -1);
        verticalPosition = 0f;
        verticalForce = 0f;
        isRolling = false;
        transform.position = positionOnSpline + transform.rotation * new UnityEngine.Vector3(0, verticalPosition, 0);
        transform.rotation = Quaternion.identity;
        _character.IsDead = false;
        Shadow.transform.position = transform.position + Vector3.forward * 50;
        Shadow.transform.rotation = Quaternion.identity;

        UnityEngine.Camera.main.GetComponent<SmoothFollow>().ResetPosition();
    }

    private void OnTrippleRoadCross()
    {
        // Enters virtual-lane mode with a zero offset; crossing on spline 2 gives reference 2 and
        // virtualSplineNum 1, so (1+1-2) = 0.
        _splineInfo.virtualReferenceSpline = _splineInfo.currentSpline;
        _splineInfo.IsOnVirtualSpline = true;
        virtualSplineNum = _splineInfo.virtualReferenceSpline - 1;
    }

    private void OnNodeChange()
    {
        // A new node ends virtual-lane mode, and after a way change the player returns to spline
        // 1.
        if (_splineInfo.IsOnVirtualSpline)
        {
            _splineInfo.IsOnVirtualSpline = false;
        }
        if (IsWayChanged)
        {
            _splineInfo.currentSpline = 1;
        }
        IsWayChanged = false;
    }

    /// <summary>
    /// True only while inside an exit trigger; GoLeft and GoRight consume it to leave a crossing.
    /// </summary>
    bool CanChangeWay = false;
    private void OnExitTriggerEnter()
    {
        CanChangeWay = true;
    }
    private void OnExitTriggerExit()
    {
        CanChangeWay = false;
    }

    public void PlayRunAnimation()
    {
        _animation.StopIdle();
        _animation.PlayRun();
    }

    public void UseJetPack(bool enable)
    {
        // Turning the jetpack on starts a rise from the current height, using the jetpack level
        // timer.
        isHeightBinded = enable;
        if (enable)
        {
            int sel = -1;
            for (int i = 0; i < JetPackHeights.Length - 1; i++)
            {
                if (JetPackHeights[i + 1] > verticalPosition)
                {
                    if (Mathf.Abs(JetPackHeights[i + 1] - verticalPosition) > Mathf.Abs(JetPackHeights[i] - verticalPosition))
                    {
                        sel = i;
                    }
                    else
                    {
                        sel = i + 1;
                    }
                }
            }
            sel = JetPackHeights.Length - 2;
            isJumping = true;
            isRolling = false;
            isJetPackInit = true;
            initPos = verticalPosition;
            // With the index at the second-to-last level (1 for the default table), the first rise
            // runs from initPos to the top height.
            JetPackIndex = sel;
            changingVerticalSplpineTimeLeft = changingSplineTime;
        }
        _character.SetJetPack(enable);
        _animation.SetJetpack(enable);
    }

    public void SetMaxBoost(bool enable)
    {
        SingletonBehaviour<SmoothFollow>.Instance.SetMaxBoost(enable);
        // The target is recomputed from the camera's SpeedLevel after SmoothFollow is updated, so
        // on disable it depends on what SpeedLevel reads then.
        _currentBoost = UnityEngine.Camera.main.GetComponent<SmoothFollow>().SpeedLevel * boostSpeedUp * 4;
    }

    public void SetBoost(float boostLevel)
    {
        _currentBoost = boostLevel;
    }

    public Vector3 GetNeutralPosition()
    {
        // World position of spline 1 at the current distance on the current node.
        return SingletonBehaviour<WorldManager>.Instance.currentNode.Position + SingletonBehaviour<SplineMove>.Instance.GetPosition(pos, 1);
    }

}
