/*
 * Tracks up to MAX_FINGERS touches and sums them into the static InputCounter. Update must run
 * once per frame, since the finger timers subtract Time.deltaTime on each call; it matches each
 * Input touch to a pooled FingerInfo by fingerId, and each FingerInfo keeps its own start
 * position, timers, swipe direction, screen side and double-tap state. Fingers not seen in a frame
 * are dropped unless still waiting for a double tap, and InputCounter is then rebuilt from scratch
 * from those left. Distances are measured in viewport units, 0 to 1 across the screen, against
 * _comfortZone.
 */
using UnityEngine;
using System.Collections.Generic;

public class TouchManager
{
    public static int MAX_FINGERS = 3;
    public static bool TouchEnabled = true;
    
    /// <summary>
    /// A second tap must begin within half a second of the first.
    /// </summary>
    private static float DoubleTapTime = 0.5f;
    /// <summary>
    /// 0.03 viewport units, 3% of the screen, is the limit below which a move still counts as a tap
    /// and above which it counts as a swipe.
    /// </summary>
    private static float _comfortZone = 0.03f;
    
    public enum ScreenPart
    {
        None,
        Left,
        Right,
        Top,
        Bottom
    }

    public enum SwipeDirection
    {
        None,
        Left,
        Right,
        Up,
        Down,
        UpperLeft,
        UpperRight,
        BottomLeft,
        BottomRight
    }

    #region Field

    
    /// <summary>
    /// Holds one finger's state between frames; the pooled instances are reused for new touches
    /// through ResetFinger.
    /// </summary>
    public class FingerInfo
    {
        public int Id;
        public bool IsDirty;
         
        public Vector3 BeginTouchPosition = Vector3.zero; // Screen beginning touch coordinates.
        public Vector3 TouchPosition = Vector3.zero; // Screen touch coordinates.
        public Vector3 DoubleTapPosition = Vector3.zero; // Screen double tap coordinates.
        /// <summary>
        /// IsBeginZone stays true for this long, 0.1 seconds, after a Began phase.
        /// </summary>
        private float _beginTime = 0.1f;
        public ScreenPart ScreenPartTouched;
        public SwipeDirection SwipeDirection;
        public SwipeDirection SwipeDirectionBegin;
        public bool IsJoystickUsage = false;
        public bool IsDoubleTap;
        public float DoubleTapTimer;
        public GameObject touchedObject;
        public TouchPhase Phase;
        
        private float _beginTimer;
        private Vector3 flickVector = Vector3.zero;
        private float xDistance, yDistance, flickDistance;
        #endregion Field

        #region Property
        public bool IsWaitingForDoubleTap {
            get {
                if (DoubleTapTimer > 0)
                    return true;
                return false;
            }
        }


        public bool IsBeginZone {
            get {
                if (_beginTimer > 0)
                    return true;
                return false;
            }
        }

        #endregion Property

        #region Update

        public void UpdateFingerInfo()
        {
            // Double tap detection
            if (DoubleTapTimer > 0)
                DoubleTapTimer -= Time.deltaTime;

            // A finger that gets only this call, with no touch this frame, is marked Ended; the
            // overload overwrites it with the real phase.
            Phase = TouchPhase.Ended;
        }
        public void UpdateFingerInfo(TouchPhase touchPhase, Vector3 touchPosition)
        {
        	
            // Runs first so the double-tap timer is already reduced when UpdateDoubleTap checks it
            // below.
            UpdateFingerInfo();
            
            // Beginning touch detection
            if (_beginTimer > 0)
                _beginTimer -= Time.deltaTime;

            // Update finger state
            IsDoubleTap = UpdateDoubleTap(touchPhase, touchPosition);

            switch (touchPhase) {
                case TouchPhase.Began:
                    // Only BeginTouchPosition is set here; TouchPosition keeps its last value
                    // until the finger moves or rests.
                    _beginTimer = _beginTime;
                    BeginTouchPosition = touchPosition;
                    // Start and current position coincide here, so the distance is zero and the
                    // result is Left or Right by screen half.
                    ScreenPartTouched = GetTouchedScreenPart(touchPosition);
                    break;
                case TouchPhase.Moved:
                    TouchPosition = touchPosition;
                    SwipeDirection previousDirection = SwipeDirection;
                    
                    // Joystick mode uses the eight-way overload, otherwise the four-way one.
                    if (IsJoystickUsage) {
                        SwipeDirection = GetSwipeDirection(TouchPosition);
                    }
                    else {
                        SwipeDirection = GetSwipeDirection(TouchPosition, true);
                    }
                    // Once the finger has moved 0.03 from its start this becomes None, so a side
                    // is only reported for touches that stay put.
                    ScreenPartTouched = GetTouchedScreenPart(TouchPosition);

                    // SwipeDirectionBegin holds a direction only from the Moved frame where
                    // SwipeDirection first leaves None until the next Moved or Ended frame.
                    if (previousDirection != SwipeDirection && previousDirection == SwipeDirection.None)
                        SwipeDirectionBegin = SwipeDirection;
                    else
                        SwipeDirectionBegin = SwipeDirection.None;
                    break;
                case TouchPhase.Stationary:
                    TouchPosition = touchPosition;
                    break;
                case TouchPhase.Ended:
                case TouchPhase.Canceled:
                    _beginTimer = 0;
                    ScreenPartTouched = ScreenPart.None;
                    // SwipeDirection itself is not cleared on Ended, so it still reads the last
                    // direction until CleanInfo.
                    if (SwipeDirection != SwipeDirection.None || touchPhase == TouchPhase.Canceled)
                        DoubleTapTimer = 0; // Force double tap detection to fail after a swipe or a cancel.
                    SwipeDirectionBegin = SwipeDirection.None;
                    break;
            }
            Phase = touchPhase;
        }

        public void UpdateCollisionWithObject()
        {
        }

        private bool UpdateDoubleTap(TouchPhase phase, Vector3 tapPosition)
        {
            bool result = false;
            // Only a Began phase can start or complete a double tap.
            if (phase == TouchPhase.Began) {
                // Test if the beginning of the touch is near the previous one.
                // This is required to validate the double tap
                if (DoubleTapTimer > 0) {
                    //Distance is the same kind of info from a visual pov. It is not a raw pixel distance
                    float distance = GetScreenToViewPortDistance(DoubleTapPosition, tapPosition);
                    
                    // Taps at viewport (0.50, 0.50) and (0.51, 0.52) are about 0.022 apart, under
                    // 0.03, so the second one is a double tap.
                    if (distance < _comfortZone)	// Distance between touch beginning and last beginning
                        result = true;
                    // Resetting after either outcome means a third quick tap starts a new
                    // detection instead of counting again.
                    DoubleTapTimer = 0;
                }
				
                // A tap too far from the waiting one restarts the wait from this position.
                if (DoubleTapTimer <= 0 && !result) {
                    // Init double tap detection if there is no detection started.
                    DoubleTapTimer = DoubleTapTime;
                    DoubleTapPosition = tapPosition;
                }
            }
            return result;
        }

        private GameObject UpdateTouchableObject(TouchPhase phase, Vector3 tapPosition)
        {
            GameObject gameObject = null;

            // Only colliders on layer 14 are hit, within 10 units of Camera.main along the ray
            // through the touch.
            int mask = 1 << 14;
            Ray ray = Camera.main.ScreenPointToRay(tapPosition);
            RaycastHit hit;
            bool isHit = Physics.Raycast(ray, out hit, 10, mask);

            if (isHit)
                gameObject = hit.collider.gameObject;

            return gameObject;
        }
        
        #endregion Update

        #region Utils

        public ScreenPart GetTouchedScreenPart(Vector2 touchPosition)
        {
            Vector3 beginPos = Camera.main.ScreenToViewportPoint(BeginTouchPosition); 
            Vector3 movingPos = Camera.main.ScreenToViewportPoint(touchPosition);

            flickDistance = (movingPos - beginPos).magnitude;
            if (flickDistance < _comfortZone) {
                // Only Left or Right is ever returned for a tap, split at the viewport's
                // horizontal middle; Top and Bottom never come from here.
                if (movingPos.x > 0.5f)
                    return ScreenPart.Right;
                
                return ScreenPart.Left;
            }


            return ScreenPart.None;
        }

        public SwipeDirection GetSwipeDirection(Vector2 touchPosition, bool TwoAxis)
        {
            Vector3 beginPos = Vector3.zero;
            // Dividing by the screen size gives the same 0 to 1 scale as viewport coordinates of a
            // camera covering the whole screen.
            beginPos.x = BeginTouchPosition.x/Screen.width;
            beginPos.y = BeginTouchPosition.y/Screen.height;

            Vector3 touchPos = Vector3.zero; 
            touchPos.x = touchPosition.x/Screen.width;
            touchPos.y = touchPosition.y/Screen.height;

            float ratio = (float) Screen.width/(float) Screen.height;
            //Update direction
            flickVector = touchPos - beginPos;
            flickDistance = flickVector.magnitude;
            if (flickDistance > _comfortZone) {
                // Direction search
                xDistance = Mathf.Abs(touchPos.x - beginPos.x);
                // Multiplying x by the aspect ratio compares real lengths: on 1920 by 1080, a move
                // of 100 px right and 60 px up gives 0.052 × 1.78 = 0.093 against 0.056, so Right.
                yDistance = Mathf.Abs(touchPos.y - beginPos.y);
                //Normalize distance according to Screen ratio
                if (xDistance * ratio > yDistance) {
                    if (touchPos.x > beginPos.x)
                        return SwipeDirection.Right;
                    
                    return SwipeDirection.Left;
                } else {
                    if (touchPos.y > beginPos.y)
                        return SwipeDirection.Up;
                    
                    return SwipeDirection.Down;
                }
            }
			
            return SwipeDirection.None;
        }

        public SwipeDirection GetSwipeDirection(Vector2 touchPosition)
        {
            Vector3 beginPos = Camera.main.ScreenToViewportPoint(BeginTouchPosition); 
            Vector3 movingPos = Camera.main.ScreenToViewportPoint(touchPosition);
            Vector3 movement = movingPos - beginPos;
            // Measured before Normalize below, which rescales movement to length 1 for the angle
            // test.
            flickDistance = movement.magnitude;
            movement.Normalize();
            // In joystick mode even a move inside the comfort zone gets a direction, only Right or
            // Left by the sign of x; with no movement at all it is Left.
            if (flickDistance > _comfortZone || IsJoystickUsage) {
                // Direction search
                xDistance = Mathf.Abs(movingPos.x - beginPos.x);
                yDistance = Mathf.Abs(movingPos.y - beginPos.y);
                if (movingPos.x > beginPos.x) {
                    if ((IsJoystickUsage && flickDistance > _comfortZone) || !IsJoystickUsage)
                        if (Mathf.Abs(Mathf.Abs(movement.x) - Mathf.Abs(movement.y)) < 0.6f) {
                            if (movingPos.y > beginPos.y)
                                return SwipeDirection.UpperRight;
                            return SwipeDirection.BottomRight;
                        } else {
                            // Outside the diagonal band the larger axis wins, and the sign of y
                            // then picks Up or Down.
                            if (xDistance > yDistance)
                                return SwipeDirection.Right;
                            if (movingPos.y > beginPos.y)
                                return SwipeDirection.Up;
                            return SwipeDirection.Down;
                        }
                    return SwipeDirection.Right;
                } else {
                    if ((IsJoystickUsage && flickDistance > _comfortZone) || !IsJoystickUsage) {
                        // The difference of the normalised x and y parts is under 0.6 for angles
                        // between about 20 and 70 degrees from horizontal, which count as
                        // diagonals.
                        if (Mathf.Abs(Mathf.Abs(movement.x) - Mathf.Abs(movement.y)) < 0.6f) {
                            if (movingPos.y > beginPos.y)
                                return SwipeDirection.UpperLeft;
                            return SwipeDirection.BottomLeft;
                        } else {
                            if (xDistance > yDistance)
                                return SwipeDirection.Left;
                            if (movingPos.y > beginPos.y)
                                return SwipeDirection.Up;
                            return SwipeDirection.Down;
                        }
                    }
                    return SwipeDirection.Left;
                }
            }

            return SwipeDirection.None;
        }
        
        /// <summary>
        /// TouchPosition, Phase, IsJoystickUsage and touchedObject are not reset here.
        /// </summary>
        public void CleanInfo()
        {
            IsDirty = false;
            BeginTouchPosition = Vector3.zero;
            DoubleTapPosition = Vector3.zero;
            ScreenPartTouched = ScreenPart.None;
            SwipeDirection = SwipeDirection.None;
            SwipeDirectionBegin = SwipeDirection.None;
            IsDoubleTap = false;
            DoubleTapTimer = 0f;
            _beginTimer = 0f;
        }

        public void ResetFinger(int fingerId)
        {
            Id = fingerId;
            CleanInfo();
        }

        #endregion Utils
        
    }

    /// <summary>
    /// Per-frame totals over all tracked fingers, cleared and refilled at the end of each
    /// TouchManager.Update.
    /// </summary>
    public static class InputCounter
    {
        public static int ScreenLeftPartTouched = 0;
        public static int ScreenRightPartTouched;
        public static int FingersAtBegin;
        public static int SwipeUp, SwipeDown, SwipeLeft, SwipeRIght;
        public static ScreenPart LastFingerTouched;
        public static SwipeDirection LastFingerSwipe;
        public static ScreenPart FirstFingerTouched;
        public static SwipeDirection FirstFingerSwipe;
        public static bool IsDoubleTap;

        public static void CleanCounter()
        {
            ScreenLeftPartTouched = 0;
            ScreenRightPartTouched = 0;
            FingersAtBegin = 0;
            SwipeUp = 0;
            SwipeDown = 0;
            SwipeLeft = 0;
            SwipeRIght = 0;
            LastFingerTouched = ScreenPart.None;
            LastFingerSwipe = SwipeDirection.None;
            FirstFingerTouched = ScreenPart.None;
            FirstFingerSwipe = SwipeDirection.None;
            IsDoubleTap = false;
        }

        public static void UpdateCounter(ScreenPart partTouched, bool doubleTap, bool beginning)
        {
            switch (partTouched) {
                case ScreenPart.Left:
                    ScreenLeftPartTouched++;
                    break;
                case ScreenPart.Right:
                    ScreenRightPartTouched++;
                    break;
            }

            // Fingers whose part is None leave LastFingerTouched and IsDoubleTap untouched, so
            // IsDoubleTap comes from the last finger reporting a side.
            if (partTouched != ScreenPart.None) {
                LastFingerTouched = partTouched;
                IsDoubleTap = doubleTap;
            }
            // FirstFingerTouched stays None until a finger with a side is counted, so it holds the
            // first such finger in Fingers order.
            if (FirstFingerTouched == ScreenPart.None) {
                FirstFingerTouched = partTouched;
            }
            
            if (beginning)
                FingersAtBegin++;
        }
        
        public static void UpdateCounter(SwipeDirection direction)
        {
            // Diagonal directions have no counter of their own but can still become
            // LastFingerSwipe or FirstFingerSwipe.
            switch (direction) {
                case SwipeDirection.Left:
                    SwipeLeft++;
                    break;
                case SwipeDirection.Right:
                    SwipeRIght++;
                    break;
                case SwipeDirection.Up:
                    SwipeUp++;
                    break;
                case SwipeDirection.Down:
                    SwipeDown++;
                    break;
            }
            
            if (direction != SwipeDirection.None) {
                LastFingerSwipe = direction;
            }
            if (FirstFingerSwipe == SwipeDirection.None) {
                FirstFingerSwipe = direction;
            }
        }

    }

    #region Mouse
    static MouseToTouch mouse;
   

    #endregion

    #region Book structure
    /// <summary>
    /// Slots are handed out in rotation by fingerCounter: 0, 1, 2, 0, ... with three fingers,
    /// passing over a slot whose finger is still down.
    /// </summary>
    private FingerInfo[] fingerPool = new FingerInfo[MAX_FINGERS];
    private int fingerCounter;

    /// <summary>
    /// Fingers tracked now, in slot-assignment order; each is one of the fingerPool instances.
    /// </summary>
    public List<FingerInfo> Fingers;
    private int _touchCount;

    #endregion

    public TouchManager()
    {
        mouse = new MouseToTouch();
        Fingers = new List<FingerInfo>();
        for (int i = 0; i < MAX_FINGERS; i++) {
            fingerPool[i] = new FingerInfo();
        }

    }

    public void Update()
    {

        
        _touchCount = Input.touchCount;
        

        // Every finger starts the frame clean; only ones matched to a touch below are marked dirty
        // again.
        foreach (var fingerInfo in Fingers) {
            fingerInfo.IsDirty = false;
        }
        
        if (_touchCount > 0) {
            // Touches beyond the first MAX_FINGERS entries of Input.touches are ignored.
            _touchCount = _touchCount > MAX_FINGERS ? MAX_FINGERS : _touchCount;
            for (int i = 0; i < _touchCount; i++) {
                Touch touch = Input.touches[i];
                Vector2 position = touch.position;
                TouchPhase touchPhase = touch.phase;
                int fingerId = touch.fingerId;
                
                bool foundFinger = false;
                foreach (var fingerInfo in Fingers) {
                    if (fingerId == fingerInfo.Id) {
                        fingerInfo.IsDirty = true;
                        fingerInfo.UpdateFingerInfo(touchPhase, position);
                        foundFinger = true;
                    }
                }

                // A new fingerId gets a reset slot, which clears any double-tap wait, so a double
                // tap is only recognised when the second touch reuses the first touch's fingerId.
                if (!foundFinger) {
                    //Get a new touch from the pool preinitialized
                    // A slot whose finger is still down is passed over; a lifted finger kept for a
                    // double tap gives its slot up.
                    for (int n = 0; n < MAX_FINGERS && Fingers.Contains(fingerPool [fingerCounter]) &&
                        (fingerPool [fingerCounter].IsDirty || fingerPool [fingerCounter].Phase < TouchPhase.Ended); n++)
                        fingerCounter = (fingerCounter + 1) % MAX_FINGERS;
                    // After MAX_FINGERS busy slots the loop ends back at the slot it began with,
                    // which is then taken anyway.
                    FingerInfo assignedFinger = fingerPool [fingerCounter];
                    // Removing before adding moves the slot to the end of Fingers and avoids
                    // listing it twice.
                    Fingers.Remove(assignedFinger);
                    assignedFinger.ResetFinger(fingerId);
                    assignedFinger.IsDirty = true;
                    Fingers.Add(assignedFinger);
                    assignedFinger.UpdateFingerInfo(touchPhase, position);
                    // The next search begins at the slot after this one.
                    fingerCounter ++;
                    fingerCounter %= MAX_FINGERS;
                }
            }
        }
        
        //Clear fingers list
        Fingers.RemoveAll(NotDirtyFinger);

        //Update Counters for global data
        InputCounter.CleanCounter();
        // Fingers kept only for a double tap still run their timer here and read as Ended; once it
        // runs out, the next frame's RemoveAll drops them.
        foreach (var finger in Fingers) {
            if(! finger.IsDirty && finger.IsWaitingForDoubleTap)
                finger.UpdateFingerInfo();
            InputCounter.UpdateCounter(finger.SwipeDirection);
            InputCounter.UpdateCounter(finger.ScreenPartTouched, finger.IsDoubleTap, finger.IsBeginZone);
        }
    }
    
    /// <summary>
    /// Used by RemoveAll; it also clears each finger it removes so the pooled instance starts
    /// empty.
    /// </summary>
    private static bool NotDirtyFinger(FingerInfo finger)
    {
        if (!finger.IsDirty && !finger.IsWaitingForDoubleTap) {
            finger.CleanInfo();
            return true;
        } else
            return false;
    }

    /// <summary>
    /// The result is in viewport units of Camera.main, so the 0.03 threshold scales with the screen
    /// rather than with its pixel count.
    /// </summary>
    private static float GetScreenToViewPortDistance(Vector3 position1, Vector3 position2)
    {
        return (Camera.main.ScreenToViewportPoint(position1) - Camera.main.ScreenToViewportPoint(position2)).magnitude;
    }
}
