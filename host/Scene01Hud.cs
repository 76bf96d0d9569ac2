// scene_01's HUD: NGuiHud's counters and popups, the pause group, the skill buttons, the tutorial's
// finger hints and the death counter with its revive buttons.
using UnityEngine;

namespace Host
{
    public static partial class Scene01
    {
        static void BuildHud(GameObject uiRoot, GameObject hudCamera)
        {
            NGuiHud hud = Kit.Go("Hud", uiRoot).AddComponent<NGuiHud>();
            // The widgets sit under HudCamera, so they show only while that camera's object is
            // active, while NGuiHud itself sits under UI Root.
            GameObject panel = Kit.Go("HudPanel", hudCamera);

            hud.CoinCounter = Kit.Label("CoinCounter", panel, "0$");
            hud.PointsCounter = Kit.Label("PointsCounter", panel, "0");
            hud.PointsCounter.gameObject.AddComponent<UIPlayTween>();
            hud.MedalRoot = Kit.Go("Medals", panel).transform;
            GameObject medals = Kit.Go("CoinMedals", hud.MedalRoot.gameObject);
            // Only the first medal starts active.
            for (int i = 1; i <= 5; i++) Kit.Go("HudMedal" + i, medals, i == 1);

            hud.TextObject = Kit.Go("TextObject", panel);
            UIPlayAnimation text = hud.TextObject.AddComponent<UIPlayAnimation>();
            // The text object is switched on before it plays and switched off again after playing
            // in reverse.
            text.ifDisabledOnPlay = AnimationOrTween.EnableCondition.EnableThenPlay;
            text.disableWhenFinished = AnimationOrTween.DisableCondition.DisableAfterReverse;
            hud.InfoLabel = Kit.Label("InfoLabel", hud.TextObject);
            hud.SideTextObject = Kit.Go("SideTextObject", panel);
            hud.SideTextObject.AddComponent<TweenPosition>().enabled = false;
            hud.SideInfoLabel = Kit.Label("SideInfoLabel", hud.SideTextObject);

            GameObject achievement = Kit.Go("Achievement", panel);
            hud.AchievementObjectTweener = achievement.AddComponent<TweenPosition>();
            hud.AchievementObjectTweener.enabled = false;
            hud.AchievementLabel = Kit.Label("AchievementLabel", achievement);
            hud.AchievementStars = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                hud.AchievementStars[i] = Kit.Go("Star" + i, achievement);
                hud.AchievementStars[i].AddComponent<TweenScale>().enabled = false;
            }

            hud.TutorialTapObject = Hint("TutorialTap", panel);
            hud.TutorialSwipeLeftObject = Hint("TutorialSwipeLeft", panel);
            hud.TutorialSwipeRightObject = Hint("TutorialSwipeRight", panel);
            hud.TutorialSwipeUpObject = Hint("TutorialSwipeUp", panel);
            hud.TutorialSwipeDownObject = Hint("TutorialSwipeDown", panel);

            GameObject hearts = Kit.Go("Hearts", panel);
            // Eight hearts, each with an inactive Glow child. The arrays are sized here because
            // Fill never fills arrays.
            hud.Hearts = new GameObject[8];
            hud.HeartsGlow = new UISpriteAnimation[8];
            for (int i = 0; i < hud.Hearts.Length; i++)
            {
                hud.Hearts[i] = Kit.Go("Heart" + i, hearts);
                // The glow starts inactive.
                hud.HeartsGlow[i] = Kit.Child<UISpriteAnimation>("Glow", hud.Hearts[i], false);
            }

            hud.PauseGroup = Kit.Go("PauseGroup", panel);
            Kit.Button("Pause", hud.PauseGroup, hud, "OnPause");
            hud.PauseMenuGroup = Kit.Go("PauseMenuGroup", panel);
            Kit.Button("Resume", hud.PauseMenuGroup, hud, "OnResume");
            Kit.Button("Restart", hud.PauseMenuGroup, hud, "OnRestart");
            Kit.Button("Quit", hud.PauseMenuGroup, hud, "OnQuit");

            hud.BottomRightSkills = Kit.Go("BottomRightSkills", panel);
            // The skill buttons call NGuiHud, not a separate script.
            Kit.Button("SkillButton", hud.BottomRightSkills, hud, "UseSkillButton");
            hud.SkillGlow = Kit.Child<UISpriteAnimation>("SkillGlow", hud.BottomRightSkills);
            Kit.Button("RocketsButton", hud.BottomRightSkills, hud, "UseRocketsButton");
            hud.AxeCountLabel = Kit.Label("AxeCountLabel", hud.BottomRightSkills);
            hud.RocketsCountLabel = Kit.Label("RocketsCountLabel", hud.BottomRightSkills);
            hud.GrenadesCountLabel = Kit.Label("GrenadesCountLabel", hud.BottomRightSkills);

            DeathCounter death = Kit.Go("DeathCounter", panel).AddComponent<DeathCounter>();
            death.counterMesh = Kit.Label("CounterLabel", death.gameObject);
            death.immortalCounter = Kit.Label("DiamondsLabel", death.gameObject);
            death.InfoText1 = Kit.Label("InfoText1", death.gameObject);
            // InfoText2 is a label on the Revive button itself.
            death.InfoText2 = Kit.Label("InfoText2", Kit.Button("Revive", death.gameObject, hud, "OnRevive"));
            Kit.Button("CancelRevive", death.gameObject, hud, "OnCancelRevive");
            hud._deathCounter = death;
        }

        /// <summary>A tutorial finger hint: AGUIPlayTween plays the tween under it.</summary>
        static GameObject Hint(string name, GameObject parent)
        {
            // Hints start inactive, and their tween is disabled until AGUIPlayTween plays it.
            GameObject hint = Kit.Go(name, parent, false);
            hint.AddComponent<AGUIPlayTween>();
            hint.AddComponent<TweenPosition>().enabled = false;
            return hint;
        }
    }
}
