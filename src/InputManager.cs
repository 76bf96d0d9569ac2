/*
 * Reads touches through TouchManager each frame and acts on the first finger only. A finger that
 * hits a "Touchable" object calls its UfoTargetController; any other finger is turned into swipe,
 * tap and hold calls on the CharacterController. Escape then pauses or resumes a run, leaves an
 * unfinished tutorial for the menu, or opens the quit prompt in the main menu. NGuiHud's pause and
 * button flags gate both paths.
 */
using UnityEngine;

public class InputManager : SingletonBehaviour<InputManager>
{
    CharacterController Controller;

    TouchManager TouchInfo
    {
        get;
        set;
    }

    void Awake()
    {
        TouchInfo = new TouchManager();
        // Fetched once here and not looked up again.
        Controller = CharacterController.Instance;
    }

    void Update()
    {
        // While paused only the back key is read, so it can resume the run.
        if (NGuiHud.Instance.IsPaused && !Input.GetKeyDown(KeyCode.Escape))
        {
            return;
        }

        TouchInfo.Update();


        // Paused frames still reach this point when Escape is down, so touches are skipped here
        // while paused.
        if (TouchInfo.Fingers.Count > 0 && !NGuiHud.Instance.IsPaused)
        {
            if (TouchInfo.Fingers[0].touchedObject != null)
            {
                // Acting only on the Began phase makes a held finger fire Touched once.
                if (TouchInfo.Fingers[0].touchedObject.tag == "Touchable" && TouchInfo.Fingers[0].Phase == TouchPhase.Began)
                {
                    TouchInfo.Fingers[0].touchedObject.GetComponent<UfoTargetController>().Touched();
                }
            }
            else
            {
                if (TouchInfo.Fingers[0].Phase != TouchPhase.Canceled)
                {
                    Controller.TouchLength(TouchInfo.Fingers[0].SwipeDirection);
                }

                // A release with no swipe that did not come from a HUD button counts as a tap.
                // Every other frame of the finger, including moves and holds, passes the swipe's
                // starting direction to OnSwipe.
                if (TouchInfo.Fingers[0].SwipeDirection == TouchManager.SwipeDirection.None &&
                    TouchInfo.Fingers[0].Phase == TouchPhase.Ended &&
                    !NGuiHud.Instance.ButtonPressed)
                {
                    Controller.OnDoubleTap();
                }
                else
                {
                    Controller.OnSwipe(TouchInfo.Fingers[0].SwipeDirectionBegin);
                }

                if (TouchInfo.Fingers[0].Phase == TouchPhase.Ended)
                {
                    // Clears the flag on release so the next tap is not ignored.
                    NGuiHud.Instance.ButtonPressed = false;
                }
            }
        }


        // Read on the frame the key goes down only, so holding it acts once.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (GameManager.Instance.State == GameManager.EGameState.Run && !NGuiHud.Instance.IsPaused)
            {
                if(TutorialController.IsDone)
                {
                    NGuiHud.Instance.OnPause();
                }
                else
                {
                    // Restores normal time before going back to the menu, since this run is not
                    // being paused.
                    Time.timeScale = 1f;
                    NGuiHud.Instance.LoadMenu();
                }
            }
            else if (GameManager.Instance.State == GameManager.EGameState.Run && NGuiHud.Instance.IsPaused)
            {
                NGuiHud.Instance.OnResume();
            }
            else if (GameManager.Instance.State == GameManager.EGameState.MainMenu)
            {
                MenuManager.Instance.OnModalQuit();
            }
        }
    }
}
