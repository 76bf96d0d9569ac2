/*
 * Opens the Twitter tweet intent in the browser with a preset, URL-escaped share message.
 */
using UnityEngine;

public class twitterShare : MenuButton
{
    public override void OnTouch()
    {
        string msg = WWW.EscapeURL("Hey I`ve just play Steampunk Roller Derby and it was awesome. You should try it!!!");
        Application.OpenURL("https://twitter.com/intent/tweet?text=" + msg);
    }
}
