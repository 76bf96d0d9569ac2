// Stand-in for the FacebookJson namespace that InfoBoard.cs imports. The game names the namespace
// and none of its members, so the stand-in only gives the namespace a home.
namespace FacebookJson
{
    /// <summary>Present so that "using FacebookJson;" names a namespace that exists.</summary>
    public static class FacebookJsonNamespace
    {
    }
}
