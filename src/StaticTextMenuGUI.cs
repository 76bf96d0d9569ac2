/*
 * Draws textStr with IMGUI at the screen position of Label plus offset, choosing the small or
 * large font by screen width.
 */
using UnityEngine;

public class StaticTextMenuGUI : MonoBehaviour
{
    public GameObject Label;
    public Camera worldCamera;
    public Vector3 offset;
    public string textStr = "text";
    public GUIStyle style = new GUIStyle();
    public Font smallFont;
    public Font largeFont;


    private float screenWidth;
    private float screenHeight;

    private float fieldHeight;
    private float fieldWidth;

    void Start()
    {
        screenWidth = Screen.width;
        screenHeight = Screen.height;

        fieldWidth = 200;
        fieldHeight = 48;

        UserData.Load();

        Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;

        if (Screen.width <= 480)
        {
            style.font = smallFont;
        }
        else
        {
            style.font = largeFont;
            
        }
    }

    void OnGUI()
    {

        screenWidth = Screen.width;
        screenHeight = Screen.height;

        // Recomputed on every GUI call, replacing the sizes set in Start.
        fieldWidth = screenWidth * 0.4f;
        fieldHeight = screenHeight * 0.2f;


        Vector3 textPos = worldCamera.WorldToScreenPoint(Label.transform.position + offset);


        // GUI y runs downward, so the screen y is flipped; e.g. on 800x480 with the point at
        // (400,240) the field is 320x96 and the rect starts at (320,216).
        GUI.Label(new Rect(textPos.x - fieldWidth * 0.25f, screenHeight - textPos.y - fieldHeight*0.25f, fieldWidth, fieldHeight), textStr, style);
    }
}
