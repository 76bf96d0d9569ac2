// Stand-in for the Facebook SDK's FBResult: the answer the SDK hands to a callback (the response
// text, an error message or null, and a picture when one was asked for).
using UnityEngine;

public class FBResult
{
    public FBResult(string text, string error = null)
    {
        Text = text;
        Error = error;
    }

    /// <summary>The response body (JSON), or null.</summary>
    public string Text { get; private set; }

    /// <summary>Null when the call succeeded.</summary>
    public string Error { get; private set; }

    /// <summary>The picture of a "/{id}/picture" call, otherwise null.</summary>
    public Texture2D Texture { get; internal set; }
}
