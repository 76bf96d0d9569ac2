// scene_01's way into the tavern: the TavernMenu button and the LevelLoader "TavernLoader".
using System.Linq;
using UnityEngine;

namespace Host
{
    public static partial class Scene01
    {
        static void BuildTavern(GameObject menuCamera)
        {
            // A root object: the loader keeps itself (and the loaded tavern) with DontDestroyOnLoad.
            Kit.Go("TavernLoader").AddComponent<LevelLoader>()._levelToLoad = "Tavern";

            Transform panel = menuCamera.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name == "StaticMenuPanel");
            GameObject tavern = Kit.Go("TavernMenu", panel != null ? panel.gameObject : menuCamera);
            Kit.Button("Tavern", tavern, tavern.AddComponent<TavernMenu>(), "OnTavernOpen");
        }
    }
}
