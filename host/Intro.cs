// Scene 0: the intro. Its parts play one after another behind a fog tween while scene_01 loads;
// the skip button or the end of the last part switches to scene_01.
using UnityEngine;

namespace Host
{
    public static class Intro
    {
        public static void Build()
        {
            GameObject camera = Kit.Go("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();

            GameObject root = Kit.Go("Intro");
            IntroManager intro = root.AddComponent<IntroManager>();

            // The fog fades from opaque to clear over one second. It is disabled so it waits to be
            // started rather than playing at build.
            TweenAlpha fog = Kit.Child<TweenAlpha>("Fog", root);
            fog.from = 1f;
            fog.to = 0f;
            fog.duration = 1f;
            fog.enabled = false;
            intro.FogTween = fog;

            TweenAlpha loading = Kit.Child<TweenAlpha>("Loading", root);
            loading.duration = 0.5f;
            loading.enabled = false;
            intro.LoadingTween = loading;

            GameObject parts = Kit.Go("IntroParts", root);
            intro.IntroParts = new GameObject[3];
            for (int i = 0; i < intro.IntroParts.Length; i++)
            {
                // Only Part1 starts active; the others stay inactive until their turn.
                GameObject part = Kit.Go("Part" + (i + 1), parts, i == 0);
                Animation animation = part.AddComponent<Animation>();
                // Each part lasts 2 seconds. The clip is registered under its own name so it can
                // be played by that name.
                animation.clip = new AnimationClip { name = "Part" + (i + 1), length = 2f };
                animation.AddClip(animation.clip, animation.clip.name);
                intro.IntroParts[i] = part;
            }

            intro.percentage = Kit.Label("Percentage", root);
            Kit.Button("Skip", root, intro, "OnSkipIntro");
            // Fill runs last, so only references still null after the assignments above get
            // placeholders.
            Kit.Fill(root);
        }
    }
}
