/*
 * Trigger volumes that act when the collider named Player enters. Each one switches the main
 * camera's SmoothFollow type or target and adjusts player and fog state to match. ChangeCamera
 * picks the kind of change, and EnterTrigger tells the entering side of a pair from the leaving
 * side. Height triggers undo their change on exit instead of needing a second trigger. BlockUp and
 * BlockDown are static, so every instance shares them, and each instance's Start clears them.
 */
using UnityEngine;

public class CameraTrigger : MonoBehaviour {

    public bool EnterTrigger;
    /// <summary>
    /// Set by lower-camera triggers; PushCameraDown and PushCameraUp read these flags and clear
    /// both.
    /// </summary>
    private static bool BlockUp = false;
    private static bool BlockDown = false;
    public bool playerJumper;
    public int boostLevel; //-1 nothing, 0-n - sonic level
    public SmoothFollow.ECameraType ChangeCamera;

    void Start()
    {
        BlockUp = false;
        BlockDown = false;
    }
	
	// Update is called once per frame
	void Update () {
	
	}
    void OnTriggerEnter(Collider other)
    {
        if(other.name != "Player")
        {
            return;
        }

        // A jumper trigger launches the player only above speed level 1, using one level less:
        // level 3 calls Jump(2).
        if (playerJumper && Camera.main.GetComponent<SmoothFollow>().SpeedLevel > 1)
        {
            SingletonBehaviour<PlayerMove>.Instance.Jump(Camera.main.GetComponent<SmoothFollow>().SpeedLevel - 1);
        }

        // For the lower camera, the entering side lowers the view and sets BlockUp, and the other
        // side restores Standard and sets BlockDown.
        if (ChangeCamera == SmoothFollow.ECameraType.LowerCamera)
        {
            if (EnterTrigger)
            {
                BlockUp = true;
                Camera.main.GetComponent<SmoothFollow>().SetCameraTarget(SmoothFollow.ECameraTarget.Lower);
                
            }
            else
            {
                BlockDown = true;
                Camera.main.GetComponent<SmoothFollow>().SetCameraTarget(SmoothFollow.ECameraTarget.Standard);
            }
        }
        else if (ChangeCamera == SmoothFollow.ECameraType.ShoulderCamera)
        {
            // The entering side turns on the shoulder view, verticalLevel -7 and dungeon fog; the
            // leaving side undoes all three.
            if (EnterTrigger)
            {
                Camera.main.GetComponent<SmoothFollow>().SetCameraTarget(SmoothFollow.ECameraTarget.Shoulder);
                SingletonBehaviour<PlayerMove>.Instance.verticalLevel = -7f;
                SingletonBehaviour<FogController>.Instance.OnEnterDungeon();
            }
            else
            {
                SingletonBehaviour<PlayerMove>.Instance.verticalLevel = 0;
                Camera.main.GetComponent<SmoothFollow>().SetCameraTarget(SmoothFollow.ECameraTarget.Standard);
                SingletonBehaviour<FogController>.Instance.OnEndDungeon();
            }
        }
        else if (ChangeCamera == SmoothFollow.ECameraType.SonicFollow)
        {
            if (EnterTrigger)
            {
                Camera.main.GetComponent<SmoothFollow>().SetCameraType(ChangeCamera);
            }
            else
            {
                // A boostLevel of -1 keeps the current speed level; 0 or more replaces it before
                // the trail and the end camera start.
                if (boostLevel > -1)
                {
                    Camera.main.GetComponent<SmoothFollow>().SpeedLevel = boostLevel;
                }
                SingletonBehaviour<TrailSonicEnd>.Instance.On();
                Camera.main.GetComponent<SmoothFollow>().SetCameraType(SmoothFollow.ECameraType.SonicEnd);
                
            }
        }
        else if (ChangeCamera == SmoothFollow.ECameraType.Standard)
        {
            // A Standard trigger ignores EnterTrigger and resets both the camera type and the
            // target.
            Camera.main.GetComponent<SmoothFollow>().SetCameraType(SmoothFollow.ECameraType.Standard);
            Camera.main.GetComponent<SmoothFollow>().SetCameraTarget(SmoothFollow.ECameraTarget.Standard);
        }
        else if(ChangeCamera == SmoothFollow.ECameraType.HeightStandard)
        {            
            Camera.main.GetComponent<SmoothFollow>().SetCameraTarget(SmoothFollow.ECameraTarget.HeightStandard);
            Debug.Log("HEIGHT CAMERA");
        }
    }

    void OnTriggerExit(Collider other)
    {
        // Only height triggers revert on exit, and only for the player as on enter; the other
        // kinds need a separate exit trigger.
        if(ChangeCamera == SmoothFollow.ECameraType.HeightStandard && other.name == "Player")
        {
            Camera.main.GetComponent<SmoothFollow>().SetCameraTarget(SmoothFollow.ECameraTarget.Standard);
            Debug.Log("LOWER CAMERA");
        }
    }

    /// <summary>
    /// The lowering is skipped once when the last lower trigger was a leaving side, which sets
    /// BlockDown; PushCameraUp mirrors this with BlockUp.
    /// </summary>
    private void PushCameraDown()
    {
        if (!BlockDown)
        {
            Camera.main.GetComponent<SmoothFollow>().SetCameraTarget(SmoothFollow.ECameraTarget.Lower);
        }
        BlockUp = false;
        BlockDown = false;
    }
    private void PushCameraUp()
    {
        if (!BlockUp)
        {
            Camera.main.GetComponent<SmoothFollow>().SetCameraTarget(SmoothFollow.ECameraTarget.Standard);
        }
        BlockDown = false;
        BlockUp = false;
    }
}
