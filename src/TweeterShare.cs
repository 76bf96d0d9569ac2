/*
 * Opens Twitter's tweet composer with a preset message and link, URL-escaping both so spaces,
 * newlines and punctuation survive in the query string.
 */
using UnityEngine;

class TweeterShare : MenuButton
{
    public override void OnTouch()
    {
        Debug.Log("Tweeter post");

        var shareText = WWW.EscapeURL("Hey, I`ve just finished playing RoboPop Trek. This game is awesome. \nJoin RoboPop Fan Club in our quest!");
        var post_url = WWW.EscapeURL("https://fanclub.example/page");
        Application.OpenURL("https://twitter.com/intent/tweet?text=" + shareText + "&url=" + post_url);
    }
}
