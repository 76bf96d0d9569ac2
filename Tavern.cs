using UnityEngine;
namespace Host
{
    public static class Tavern
    {
        public static void Build() { Kit.Fill(Kit.Go("SceneRoot")); }
    }
}
