// The scenes as the host builds them in code, registered by index and name as the build settings
// listed them: 0 the intro, 1 "scene_01" (menu and run), 2 the tavern (loaded additively).
using UnityEngine;

namespace Host
{
    public static class Scenes
    {
        public static void Register()
        {
            EngineHost.LayerNames[8] = "Character";
            EngineHost.LayerNames[9] = "Swiatlo";
            EngineHost.LayerNames[10] = "Ragdoll";
            EngineHost.LayerNames[25] = "Enemy";
            EngineHost.RegisterScene(0, "intro", Intro.Build);
            EngineHost.RegisterScene(1, "scene_01", Scene01.Build);
            EngineHost.RegisterScene(2, "Tavern", Tavern.Build);
        }
    }
}
