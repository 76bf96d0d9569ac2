// Scene 1, "scene_01": the menu and the run in one scene, as the game has them. This part builds
// the cameras, the UI root and the managers; Scene01Menu builds the menu, Scene01Extras the menu's
// reward and service panels, Scene01Run the player, the world and the HUD.
using System;
using UnityEngine;

namespace Host
{
    public static partial class Scene01
    {
        public static void Build()
        {
            GameObject mainCamera = Kit.Go("Main Camera");
            mainCamera.tag = "MainCamera";
            mainCamera.AddComponent<Camera>();

            // NGUI draws the menu through MenuCamera and the HUD through HudCamera; GameManager
            // switches the two cameras' objects, and with them what is under them.
            GameObject uiRoot = Kit.Go("UI Root");
            uiRoot.AddComponent<UIRoot>();
            GameObject menuCamera = Kit.Go("MenuCamera", uiRoot);
            menuCamera.tag = "MenuCamera";
            menuCamera.AddComponent<Camera>().orthographic = true;
            menuCamera.AddComponent<UICamera>();
            GameObject hudCamera = Kit.Go("HudCamera", uiRoot);
            hudCamera.tag = "HudCamera";
            hudCamera.AddComponent<Camera>().orthographic = true;
            hudCamera.AddComponent<UICamera>();

            GameObject managers = Kit.Go("Managers");
            foreach (Type type in new[]
            {
                typeof(GameManager), typeof(ObjectManager), typeof(ParticleManager), typeof(WorldManager),
                typeof(InputManager), typeof(CharacterController), typeof(TimeController), typeof(TutorialController),
                typeof(ScoreScript), typeof(ChestManager), typeof(DailyChallenge), typeof(CurvatureManager),
                typeof(FogController), typeof(FacebookController), typeof(GooglePlayServicesController),
                typeof(FlurryController), typeof(AdMobController), typeof(SupersonicController), typeof(VideoAdsController),
                typeof(ShopController), typeof(ResourcesManager), typeof(CountDown), typeof(TrailSonicEnd)
            })
            {
                Kit.Go(type.Name, managers).AddComponent(type);
            }

            BuildMenu(uiRoot, menuCamera);
            BuildExtras(uiRoot, menuCamera);
            BuildServices(uiRoot, menuCamera);
            BuildRun(uiRoot, hudCamera);
            BuildTavern(menuCamera);

            foreach (GameObject go in Resources.FindObjectsOfTypeAll(typeof(GameObject)))
                if (go.transform.parent == null) Kit.Fill(go);
        }

        /// <summary>The scene's one script of that type (on an active object or not).</summary>
        static T Manager<T>() where T : Component
        {
            return (T)System.Linq.Enumerable.FirstOrDefault(Resources.FindObjectsOfTypeAll(typeof(T)));
        }
    }
}
