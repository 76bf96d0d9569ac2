/*
 * Opens the Facebook feed dialog in the browser; the link, name and redirect are URL-escaped,
 * while AppId is inserted as it stands.
 */
using UnityEngine;
using System;

public class fbShare : MenuButton
{
    public string AppId = "YOUR_FACEBOOK_APP_ID";

    public override void OnTouch()
    {
        string pictureName = "testing";
        String redirect = "http://www.facebook.com";
        string picture = "http://game-page.example/";
        Application.OpenURL("https://www.facebook.com/dialog/feed?app_id="+ AppId + "&link=" + WWW.EscapeURL(picture) + "&name=" + WWW.EscapeURL(pictureName) + "&redirect_uri=" + WWW.EscapeURL(redirect) + "");
    }
}
