// Stand-in for the Facebook SDK's types in namespace Facebook: the HTTP method of a Graph API call
// and the delegates the SDK calls back through.
namespace Facebook
{
    public enum HttpMethod
    {
        GET,
        POST
    }

    /// <summary>Called with the answer to a login, Graph API call or dialog.</summary>
    public delegate void FacebookDelegate(FBResult result);

    /// <summary>Called once FB.Init has finished.</summary>
    public delegate void InitDelegate();

    /// <summary>Called when the SDK would hide or show the game behind one of its screens.</summary>
    public delegate void HideUnityDelegate(bool isGameShown);
}
