// Scene 2: the tavern, loaded additively into scene_01 by the LevelLoader named "TavernLoader".
using UnityEngine;

namespace Host
{
    public static class Tavern
    {
        public static void Build()
        {
            GameObject root = Kit.Go("SceneRoot");
            Kit.Fill(root);
        }
    }
}
