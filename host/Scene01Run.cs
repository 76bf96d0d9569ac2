// scene_01's run: the HUD, the player (body, lane colliders, attack zone, model, shadow and camera
// anchors), the world the WorldManager lays and the pools of enemies, obstacles, pickups and throws.
using System;
using UnityEngine;

namespace Host
{
    public static partial class Scene01
    {
        /// <summary>Physics layers of the run; the layers that must not meet are kept apart.</summary>
        public const int PlayerLayer = 11, PartsLayer = 12, PickupLayer = 13, MagnetLayer = 14, AttackLayer = 18, ObstacleLayer = 15, DetectorLayer = 16, DebrisLayer = 17, ProjectileLayer = 19, EnemyLayer = 25;
        const float LaneWidth = 1.85f;

        /// <summary>
        /// First sets the global layer collision matrix, then builds the pools, HUD, player and
        /// world, and finally the countdown, fog, audio and boss. BuildPlayer reads
        /// CharacterPrefabs, so BuildMenu must have run first, or the loop over the prefabs throws
        /// NullReferenceException.
        /// </summary>
        static void BuildRun(GameObject uiRoot, GameObject hudCamera)
        {
            foreach (int[] pair in new[]
            {
                new[] { PartsLayer, PickupLayer }, new[] { PartsLayer, EnemyLayer }, new[] { PartsLayer, AttackLayer },
                new[] { PartsLayer, PlayerLayer }, new[] { AttackLayer, PickupLayer }, new[] { AttackLayer, PlayerLayer },
                new[] { DetectorLayer, ObstacleLayer }, new[] { DetectorLayer, PickupLayer }, new[] { DetectorLayer, PartsLayer },
                new[] { DetectorLayer, PlayerLayer }, new[] { DetectorLayer, AttackLayer }, new[] { DebrisLayer, PartsLayer },
                new[] { DebrisLayer, PlayerLayer }, new[] { DebrisLayer, AttackLayer }, new[] { DebrisLayer, DetectorLayer },
                new[] { ProjectileLayer, PlayerLayer }, new[] { ProjectileLayer, PartsLayer }, new[] { ProjectileLayer, AttackLayer },
                new[] { ProjectileLayer, DetectorLayer }, new[] { ProjectileLayer, PickupLayer }, new[] { ProjectileLayer, ProjectileLayer }
            })
            {
                // Physics.IgnoreLayerCollision changes the project-wide matrix in both directions.
                // For example, the ProjectileLayer pair with itself stops throws from hitting each
                // other.
                Physics.IgnoreLayerCollision(pair[0], pair[1]);
            }
            // The magnet meets the pickups alone.
            for (int layer = 0; layer < 32; layer++)
                if (layer != PickupLayer) Physics.IgnoreLayerCollision(MagnetLayer, layer);
            // The pools come before the player and the world. BuildPools also relies on
            // CharacterPrefabs being unrelated to its own work, so only the player depends on the
            // menu here.
            BuildPools();
            BuildHud(uiRoot, hudCamera);
            BuildPlayer();
            BuildWorld();

            GameObject countDown = Manager<CountDown>().gameObject;
            countDown.AddComponent<MeshRenderer>();
            countDown.AddComponent<TextMesh>();

            Manager<FogController>().gameObject.AddComponent<TweenColor>().enabled = false;
            MenuManager menu = Manager<MenuManager>();
            if (menu.AudioPrefab == null) menu.AudioPrefab = Kit.Prefab("Audio", go => go.AddComponent<Audio>());

            // The boss is created with no parent and false. It is a trigger on EnemyLayer tagged
            // "Boss" and is given to the GameManager.
            GameObject boss = Kit.Go("Boss", null, false);
            boss.tag = "Boss";
            boss.layer = EnemyLayer;
            boss.AddComponent<BoxCollider>().isTrigger = true;
            boss.AddComponent<BossController>();
            Manager<GameManager>().BossCharacter = boss;
        }

        static void BuildPlayer()
        {
            GameObject player = Kit.Go("Player");
            player.layer = PlayerLayer;
            Rigidbody body = player.AddComponent<Rigidbody>();
            // A kinematic body without gravity is not moved by physics forces, so the player's
            // position comes only from the movement components.
            body.isKinematic = true;
            body.useGravity = false;
            CapsuleCollider capsule = player.AddComponent<CapsuleCollider>();
            // The capsule spans y = 0 to 1.7 with a radius of 0.3.
            capsule.height = 1.7f;
            capsule.center = new Vector3(0, 0.85f, 0);
            capsule.radius = 0.3f;
            SplinePositioning start = player.AddComponent<SplinePositioning>();
            // The player starts on spline 1 at position 5.
            start.currentSpline = 1;
            start.position = 5f;
            player.AddComponent<SplineMove>();
            MecanimController animation = player.AddComponent<MecanimController>();
            player.AddComponent<CharacterCollision>();
            player.AddComponent<CharacterSkills>();
            CharacterManager character = player.AddComponent<CharacterManager>();
            PlayerMove move = player.AddComponent<PlayerMove>();
            // A jump rises 3 m (jumpForce * jumpTime / 2), the top of the jetpack's heights; gravity as
            // a jump leaves it: the upward force used up in jumpTime.
            move.jumpForce = 15f;
            // jumpForce is set on the line above, so gravityDamping is derived from the new value.
            // Setting jumpForce after this line would leave the damping computed from the old
            // force.
            move.gravityDamping = -move.jumpForce / move.jumpTime;

            // The lane colliders that tell a hit from the front or the sides.
            GameObject triggers = Kit.Go("Triggers", player);
            // The six triggers sit on PartsLayer. That layer ignores pickups, enemies, the attack
            // zone, the player, detectors, debris and projectiles, so these boxes meet obstacles.
            triggers.layer = PartsLayer;
            // FrontCollider sits 0.35 ahead, and BufforCollider sits further at 0.6 with a smaller
            // box. Left and Right sit at x = ±0.4, and the two front corners sit at x = ±0.4, 0.4
            // ahead.
            foreach (object[] part in new[]
            {
                new object[] { "FrontCollider", new Vector3(0, 0.85f, 0.35f), new Vector3(0.4f, 1.2f, 0.3f) },
                new object[] { "BufforCollider", new Vector3(0, 0.85f, 0.6f), new Vector3(0.3f, 0.6f, 0.2f) },
                new object[] { "LeftCollider", new Vector3(-0.4f, 0.85f, 0), new Vector3(0.2f, 1.2f, 0.5f) },
                new object[] { "RightCollider", new Vector3(0.4f, 0.85f, 0), new Vector3(0.2f, 1.2f, 0.5f) },
                new object[] { "FrontLeftCollider", new Vector3(-0.4f, 0.85f, 0.4f), new Vector3(0.2f, 1.2f, 0.2f) },
                new object[] { "FrontRightCollider", new Vector3(0.4f, 0.85f, 0.4f), new Vector3(0.2f, 1.2f, 0.2f) }
            })
            {
                GameObject go = Kit.Go((string)part[0], triggers);
                go.layer = PartsLayer;
                go.transform.localPosition = (Vector3)part[1];
                BoxCollider box = go.AddComponent<BoxCollider>();
                box.size = (Vector3)part[2];
                box.isTrigger = true;
                go.AddComponent<PartCollision>();
            }

            // The attack reach is a 0.5 trigger sphere 0.3 ahead at chest height. The player's
            // CharacterManager gets it as AttackSystem.
            GameObject attack = Kit.Go("AttackZone", player);
            attack.layer = AttackLayer;
            attack.transform.localPosition = new Vector3(0, 0.85f, 0.3f);
            SphereCollider reach = attack.AddComponent<SphereCollider>();
            reach.isTrigger = true;
            reach.radius = 0.5f;
            PlayerAttack attackSystem = attack.AddComponent<PlayerAttack>();
            character.AttackSystem = attackSystem;
            GameObject detector = Kit.Go("TargetDetector", player);
            detector.layer = DetectorLayer;
            // Centred 2 ahead with a radius of 2.5, the detector covers from 0.5 behind to 4.5
            // ahead. DetectorLayer ignores obstacles, pickups, parts, player, attack, debris and
            // projectiles, so it meets enemies among the named layers.
            detector.transform.localPosition = new Vector3(0, 0.85f, 2f);
            SphereCollider sight = detector.AddComponent<SphereCollider>();
            sight.isTrigger = true;
            sight.radius = 2.5f;
            attackSystem.DestructableDetector = detector.AddComponent<TargetDetector>();

            character.CollectEffectPrefab = Kit.Go("CollectEffect", player);
            character.CollectEffectPrefab.AddComponent<ParticleSystem>();

            GameObject model = Kit.Go("Model", player);
            model.AddComponent<TweenScale>().enabled = false;
            character.Model = model;
            // Every character prefab gets Hero.Controller before the copy below. The player's
            // model is an instance of prefab 0, renamed to the prefab's name and parented under
            // Model.
            foreach (GameObject hero in CharacterPrefabs) hero.GetComponent<Animator>().runtimeAnimatorController = Hero.Controller;
            character.chosenCharacter = (GameObject)UnityEngine.Object.Instantiate(CharacterPrefabs[0]);
            character.chosenCharacter.name = CharacterPrefabs[0].name;
            character.chosenCharacter.transform.parent = model.transform;
            // The attack system reads animator events from the instantiated model, not from the
            // prefab.
            attackSystem.AnimatorState = character.chosenCharacter.GetComponent<AnimatorEvents>();

            GameObject position = Kit.Go("CharacterPosition", player);
            GameObject ray = Kit.Go("FrontSurfaceRay", position);
            // The surface ray's origin is 1 up and 0.5 ahead of the character position.
            ray.transform.localPosition = new Vector3(0, 1f, 0.5f);
            move.CharacterPosition = position.transform;

            // The shadow leaves the player at Awake and carries the camera and its anchors.
            GameObject shadow = Kit.Go("Shadow", player);
            shadow.AddComponent<Rigidbody>().isKinematic = true;
            PlaneShadow plane = shadow.AddComponent<PlaneShadow>();
            plane.Shadow = Kit.Child<MeshRenderer>("ShadowPlane", shadow);
            move.Shadow = plane;
            // Each anchor is a child of the shadow, placed and turned by Anchor. The menu anchors
            // face back at the player with a yaw of 180, and the side anchor sits at x = 6 with a
            // yaw of -90.
            character.Cameras = new CameraTargets
            {
                StandardCamera = Anchor("StandardCamera", shadow, new Vector3(0, 3f, -5f), 15f),
                SideCamera = Anchor("SideCamera", shadow, new Vector3(6f, 2f, 0), 0f, -90f),
                ShoulderCamera = Anchor("ShoulderCamera", shadow, new Vector3(0.8f, 2f, -2.5f), 10f),
                UfoCamera = Anchor("UfoCamera", shadow, new Vector3(0, 6f, -6f), 35f),
                LowerCamera = Anchor("LowerCamera", shadow, new Vector3(0, 1.5f, -4f), 5f),
                MenuMaleCamera = Anchor("MenuMaleCamera", shadow, new Vector3(0, 1.5f, 4f), 10f, 180f),
                MenuFemaleCamera = Anchor("MenuFemaleCamera", shadow, new Vector3(0, 1.5f, 4f), 10f, 180f),
                MenuHeroMaleCamera = Anchor("MenuHeroMaleCamera", shadow, new Vector3(0, 1.2f, 2.5f), 5f, 180f),
                MenuHeroFemaleCamera = Anchor("MenuHeroFemaleCamera", shadow, new Vector3(0, 1.2f, 2.5f), 5f, 180f),
                HeightStandardCamera = Anchor("HeightStandardCamera", shadow, new Vector3(0, 5f, -6f), 25f),
                MenuBannerCamera = Anchor("MenuBannerCamera", shadow, new Vector3(0, 2f, 5f), 10f, 180f)
            };
            // The camera follows once the player stands: its Start reads the target the player's sets.
            SmoothFollow follow = GameObject.Find("Main Camera").AddComponent<SmoothFollow>();
            follow.Effects = new CameraEffect[6];
            // A hit slows time for a moment: the pause curve rises to 0.8 and falls back.
            for (int i = 0; i < follow.Effects.Length; i++)
                follow.Effects[i] = new CameraEffect { PauseCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 0.8f), new Keyframe(1, 0)) };

            // The magnet pulls the coins around the player while it runs.
            GameObject magnet = Kit.Go("Magnet", player, false);
            // The magnet is created with false as a kinematic trigger of radius 5 on MagnetLayer,
            // which BuildRun lets meet only PickupLayer.
            magnet.layer = MagnetLayer;
            magnet.AddComponent<Rigidbody>().isKinematic = true;
            SphereCollider pull = magnet.AddComponent<SphereCollider>();
            pull.isTrigger = true;
            pull.radius = 5f;
            magnet.AddComponent<Magnet>();
            character.Magnet = magnet;
        }

        /// <summary>
        /// The anchor's local rotation is Euler(pitch, yaw, 0). For example, StandardCamera sits at
        /// (0, 3, -5) pitched 15 degrees down toward the player.
        /// </summary>
        static Transform Anchor(string name, GameObject parent, Vector3 position, float pitch, float yaw = 0f)
        {
            GameObject go = Kit.Go(name, parent);
            go.transform.localPosition = position;
            go.transform.localRotation = Quaternion.Euler(pitch, yaw, 0);
            return go.transform;
        }
    }
}
