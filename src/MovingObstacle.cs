using UnityEngine;

/// <summary>
/// Moves an obstacle from its start point toward EndPoint, timed so that it arrives about when the
/// player does. It resets after a hit or when disabled, rolling spawnProbability again each time.
/// </summary>
public class MovingObstacle : MonoBehaviour {

    /// <summary>
    /// Object is moving to endpoint from start point
    /// </summary>
    public float speed = 10;
    /// <summary>
    /// If it is true then object is moving to finish
    /// </summary>
    public bool IsEnabled = false;
    /// <summary>
    /// Probability raising the spawn object on road
    /// </summary>
    public double spawnProbability = 0.5;
    /// <summary>
    /// If it is true then object reached its end point or was hit
    /// </summary>
    public bool IsFinish = false;

    /// <summary>
    /// If it is true then object is not moving from beginning of the line
    /// </summary>
    public bool IsStatic = false;
    /// <summary>
    /// Delay before a hit object is reset
    /// </summary>
    public float resetTime = 3f;
    /// <summary>
    /// object transform
    /// </summary>
	[SerializeField] private Transform _object; 
    /// <summary>
    /// object end point transform
    /// </summary>
	[SerializeField] private Transform EndPoint;
    /// <summary>
    /// Start position
    /// </summary>
	private Vector3 StartPoint = Vector3.zero;
    /// <summary>
    /// SmoothFollow scryp on main camera
    /// </summary>
    private SmoothFollow _camera;
    /// <summary>
    /// If it is false then object is reset on next update
    /// </summary>
    private bool IsInit = true;
    /// <summary>
    /// It shows the object is hitted by player then object reset
    /// </summary>
    public bool IsHit = false;
    /// <summary>
    /// Distance from subject to the end goal.
    /// </summary>
    private float endPointDistance;
    /// <summary>
    /// Velocity of subject
    /// </summary>
    private float objectVelocity;
    /// <summary>
    /// This is subject time to goal calculated by subject´s own factors
    /// </summary>
    private float objectTimeToGoal;
    /// <summary>
    /// This is Vector3 initial position of Object
    /// </summary>
    private Vector3 initialPosition;
    /// <summary>
    /// If it is true then object is visible.
    /// </summary>
    private bool IsAwake = false;
    public Animation charAnimation;
    public string animationName = "idle";
    public float normalizedSpeed = 0.5f;

    private Collider _colider;
    private Renderer _renderer;
    private float myProbability;
    private float objectToCameraDistance;
    private float cameraTimeToGoal;
    private float playerStartSpeed;


    #region UnityMethod
    private void Awake()
    {
        if (charAnimation != null)
        {
             charAnimation[animationName].normalizedSpeed = normalizedSpeed;
        }
        _colider = _object.GetComponentInChildren<Collider>();
        _renderer = _object.GetComponentInChildren<Renderer>();
        _object.gameObject.SetActive(false);
    }

    private void Start()
    {
        StartMethod();
        initialPosition = _object.localPosition;
        IsInit = true;
    }

    /// <summary>
    /// Start method. It helps control of initial position of obstacle 
    /// </summary>
    private void StartMethod()
    {
        myProbability = (float)WorldManager.Random.NextDouble();
        // For example spawnProbability 0.5 wakes the obstacle on about half of the resets.
        if (myProbability <= spawnProbability)
        {
            IsAwake = true;
        }
        else
        {
            IsAwake = false;
        }

        if (IsAwake)
        {
            StartPoint = _object.localPosition;//Start posotion determine
            _camera = Camera.main.GetComponent<SmoothFollow>();//Main camera SmoothFollow scryp components
            endPointDistance = (StartPoint - EndPoint.localPosition).magnitude;//Distance from game object to the end goal.
            objectVelocity = speed;//Velocity of subject
            objectTimeToGoal = endPointDistance / objectVelocity;//This is subject time to goal calculated by subject´s own factors
            // Abs keeps the time positive when speed is negative.
            objectTimeToGoal = Mathf.Abs(objectTimeToGoal);
            foreach (Collider abc in gameObject.GetComponentsInChildren<Collider>()) { abc.enabled = true; }
            if (charAnimation != null)
            {
                // The idle animation starts at a random point so that several obstacles do not
                // animate in step.
                charAnimation[animationName].time = (float)WorldManager.Random.NextDouble() * charAnimation[animationName].length;
            }
            if (!IsStatic)
            {
                // Static obstacles stay hidden until Update activates them and plays "start".
                _object.gameObject.SetActive(true);
            }
        }
        else
        {
            _object.gameObject.SetActive(false);
        }
    }

private void PlayIdle()
{
    charAnimation.CrossFade("idle");
}

    /// <summary>
    /// This is Update method 
    /// </summary>
    private void Update()
    {
        if (!IsInit)
        {
            Reset();
        }
        if (!IsEnabled && IsAwake)
        {
            #region Time of camera to goal control
            // Distance is measured from the player's spline target to EndPoint, and not to the
            // obstacle.
            objectToCameraDistance = (EndPoint.position - PlayerMove.Instance.movableTargetOnSpline).magnitude;//Subject distance to Camera
            if (PlayerMove.Instance.speed > 0)
            {
                cameraTimeToGoal = objectToCameraDistance / PlayerMove.Instance.speed;//Time that takes The end goal from camera.
            }
            else
            {
                // A stopped player never reaches the goal, so movement never starts.
                cameraTimeToGoal = float.MaxValue;//Time that takes The end goal from camera.
            }
            #endregion

            // Motion starts once the player would reach EndPoint sooner than the obstacle could at
            // its own speed.
            if (cameraTimeToGoal < objectTimeToGoal)//if meeting times 
            {
                playerStartSpeed = PlayerMove.Instance.speed;
                IsEnabled = true;//Mowing behavior start
                if (IsStatic)
                {
                    _object.gameObject.SetActive(true);
                    charAnimation.Play("start");
                    // Switches to idle at 90% of the start clip's playing time (length over speed),
                    // just before the clip ends.
                    var counter = charAnimation["start"].length/charAnimation["start"].speed*0.9f;
                    Invoke("PlayIdle",counter);
                }
            }
        }
        else if (!IsFinish && IsAwake)//If object is on play
        {           
            #region Object Hitted
            if (IsHit)//If the character has hit the object
            {
                IsFinish = true;
                Invoke("Reset", resetTime);
                // The hit obstacle stops moving and comes back after resetTime seconds.
                return;//Moving animation behavorior is stop IF it is true
            }
            #endregion

            if (!IsStatic)
            {
                #region Speed control
                if (PlayerMove.Instance.speed > playerStartSpeed)
                {
                    // Any player acceleration is also added to the obstacle's velocity.
                    objectVelocity += PlayerMove.Instance.speed - playerStartSpeed;
                    playerStartSpeed = PlayerMove.Instance.speed;
                }
                #endregion

                #region Time of camera to goal control
                objectToCameraDistance = (EndPoint.position - PlayerMove.Instance.movableTargetOnSpline).magnitude;//Subject distance to Camera
                if (PlayerMove.Instance.speed > 0)
                {
                    cameraTimeToGoal = objectToCameraDistance / PlayerMove.Instance.speed;//Time that takes The end goal from camera.
                }
                else
                {
                    cameraTimeToGoal = float.MaxValue;//Time that takes The end goal from camera.
                }
                #endregion

                #region Time of object to goal control
                endPointDistance = (EndPoint.localPosition.z - _object.localPosition.z);//Distance from game object to the end goal.
                objectTimeToGoal = endPointDistance / objectVelocity;

                if (PlayerMove.Instance.speed > 0)
                {
                    // Velocity is rescaled so that both arrive together, for example 20 units
                    // left, player speed 10 and player distance 40 give velocity 5.
                    objectVelocity = (endPointDistance * PlayerMove.Instance.speed) / objectToCameraDistance;
                }
                #endregion

                _object.position += ((EndPoint.position - _object.position).normalized) * objectVelocity * Time.deltaTime;
                // The 0.1 tolerance ends movement before floating-point overshoot past EndPoint.
                if (_object.localPosition.z >= EndPoint.localPosition.z - 0.1f)
                {
                    IsFinish = true;
                }
            }
        }
    }

    /// <summary>
    /// If object is disabled then is colliders was disable
    /// </summary>
    private void OnDisable()
    {
        // Makes the next Update call Reset, which re-rolls spawning after the object is
        // re-enabled.
        IsInit = false;
        IsAwake = false;
        foreach (Collider abc in gameObject.GetComponentsInChildren<Collider>()) { abc.enabled = false; }
        _object.gameObject.SetActive(false);
    }
    #endregion

    /// <summary>
    /// Reseting the status of object
    /// </summary>
    private void Reset()
    {
        IsFinish = false;
        IsEnabled = false;
        IsHit = false;
        // Position is restored before StartMethod, since StartMethod reads it as the new start
        // point.
        _object.localPosition = initialPosition;
        StartMethod();
        IsInit = true;
        _colider.enabled = true;
        _renderer.enabled = true;
    }
}
