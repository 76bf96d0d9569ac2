/*
 * Draws an immediate-mode text area for the player name over a 3D placeholder, and copies
 * UserData's name, points and coins into TextMesh labels every frame. Start loads UserData, sets
 * the sleep timeout to -1 so the screen does not dim, and picks the input font by screen width.
 */
using UnityEngine;

public class playMenuTextInput : MonoBehaviour {
    
    float screenWidth;    
    float screenHeight;
	
	float fieldHeight;	
    float fieldWidth;

	public GameObject newGameTextField;
	public TextMesh PlayerNameLabel;
    public TextMesh PlayerPointsLabel;
    public TextMesh[] CoinsInfoLabel;
    public Font smallFontInput;
    public Font largeFontInput;
	
	public GUIStyle mStyle = new GUIStyle();
	public GUIStyle inputStyle = new GUIStyle();
	
	void Start () {

		screenWidth = Screen.width;
	    screenHeight = Screen.height;
		
		fieldWidth = 200;
		fieldHeight = 30;
		UserData.Load();
        Screen.sleepTimeout = -1;
        
        // Widths of 480 or less get the small font and 1024 or more the large one; widths in
        // between keep the style's own font.
        if (Screen.width <= 480)//ipon4
        {
            inputStyle.font = smallFontInput;
        }
        else if (Screen.width >= 1024) //ipad3
        {
            inputStyle.font = largeFontInput;
        }
	}
	
	void OnGUI () {
        // The text takes the font material's colour at full opacity.
        inputStyle.normal.textColor = new Color(inputStyle.font.material.color.r, inputStyle.font.material.color.g, inputStyle.font.material.color.b, 1f);

        // The placeholder is projected through this object's camera; the GUI's y axis runs
        // downward, so the y value is flipped against the screen height.
        Vector3 textInputPos = camera.WorldToScreenPoint(newGameTextField.transform.position);
        screenWidth = Screen.width;
        screenHeight = Screen.height;

        // The field is 40% of the width and 10% of the height, moved up and left by a quarter of
        // each: at 1024×768 it is 409.6×76.8, starting 102.4 px left of the point.
        fieldWidth = screenWidth * 0.4f;
        fieldHeight = screenHeight * 0.1f;

        // The name is limited to 18 characters.
        UserData.playerName = GUI.TextArea(new Rect(textInputPos.x - fieldWidth * 0.25f, screenHeight - textInputPos.y - fieldHeight * 0.25f, fieldWidth, fieldHeight), UserData.playerName, 18, inputStyle);
	}

    public void Update()
    {
        PlayerNameLabel.text = UserData.playerName;
        PlayerPointsLabel.text = UserData.globalPoints.ToString();
        foreach (var text in CoinsInfoLabel)
        {
            text.text = UserData.coins.ToString();
        }
    }
}
