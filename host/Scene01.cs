// Scene 1, "scene_01": the menu and the run in one scene, as the game has them. The cameras, the
// managers, the menu panels, the player and the world are built here; the prefabs the code
// instantiates come from Prefabs.
using UnityEngine;

namespace Host
{
    public static partial class Scene01
    {
        public static void Build()
        {
            GameObject root = Kit.Go("scene_01");

            GameObject mainCamera = Kit.Go("Main Camera", root);
            mainCamera.tag = "MainCamera";
            mainCamera.AddComponent<Camera>();
            mainCamera.AddComponent<SmoothFollow>();

            GameObject menuCamera = Kit.Go("MenuCamera", root);
            menuCamera.tag = "MenuCamera";
            menuCamera.AddComponent<Camera>().orthographic = true;
            menuCamera.AddComponent<UICamera>();

            GameObject hudCamera = Kit.Go("HudCamera", root);
            hudCamera.tag = "HudCamera";
            hudCamera.AddComponent<Camera>().orthographic = true;
            hudCamera.AddComponent<UICamera>();

            GameObject managers = Kit.Go("Managers", root);
            foreach (System.Type type in new[]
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

            GameObject menu = Kit.Go("Menu", menuCamera);
            foreach (System.Type type in new[]
            {
                typeof(MenuManager), typeof(MenuCharacters), typeof(MenuAchivments), typeof(MenuDailyChallange),
                typeof(MysteryBoxManager), typeof(MysteryCardsManager), typeof(SummaryScreenMgr), typeof(InfoBoard),
                typeof(BanerMesh), typeof(NGUIRenderToTexture)
            })
            {
                Kit.Go(type.Name, menu).AddComponent(type);
            }

            GameObject hud = Kit.Go("Hud", hudCamera);
            hud.AddComponent<NGuiHud>();

            GameObject player = Kit.Go("Player", root);
            player.AddComponent<Rigidbody>().isKinematic = true;
            player.AddComponent<CapsuleCollider>();
            player.AddComponent<SplinePositioning>().currentSpline = 1;
            player.GetComponent<SplinePositioning>().position = 5f;
            player.AddComponent<SplineMove>();
            player.AddComponent<MecanimController>();
            player.AddComponent<CharacterCollision>();
            player.AddComponent<CharacterSkills>();
            player.AddComponent<CharacterManager>();
            player.AddComponent<PlayerMove>();
            GameObject triggers = Kit.Go("Triggers", player);
            GameObject position = Kit.Go("CharacterPosition", player);
            Kit.Go("FrontSurfaceRay", position);
            player.GetComponent<PlayerMove>().CharacterPosition = position.transform;

            Kit.Fill(root);
        }
    }
}
