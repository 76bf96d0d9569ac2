// Stand-in for the JSON reader that ships inside the Facebook SDK (Facebook.MiniJSON): the same
// work as the MiniJSON stand-in, to which it hands every call.
namespace Facebook.MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            return global::MiniJSON.Json.Deserialize(json);
        }
    }
}
