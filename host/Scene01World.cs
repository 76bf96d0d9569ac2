// scene_01's world data: the segment prefabs (lanes, ground, coins, spawn points, obstacles), the
// prototypes and worlds the WorldManager picks from, and the power-ups it places.
using UnityEngine;

namespace Host
{
    public static partial class Scene01
    {
        /// <summary>
        /// Default segment length. The bonus generator also uses it for its height.
        /// </summary>
        const float SegmentLength = 40f;

        static void BuildWorld()
        {
            WorldManager world = Manager<WorldManager>();
            // The order here fixes the indices that SegmentWorld uses: 0 Start, 1 Straight, 2
            // Barrier, 3 Bonus, 4 Arena.
            world.Prototypes = new[]
            {
                Prototype("Start", PrefabPrototype.ESegmentType.Menu, go => CoinRow(go, 0, 15f)),
                Prototype("Straight", PrefabPrototype.ESegmentType.Forward, go =>
                {
                    // Coin rows hold five coins 2 apart, so lane 0 covers z 10 to 18 and lane 2
                    // covers z 18 to 26.
                    CoinRow(go, 0, 10f);
                    CoinRow(go, 2, 18f);
                    Spawn(go, 1, 20f);
                    Spawn(go, 2, 30f);
                    Spawn(go, 0, 36f);
                    PickupSpot(go, 2, 8f);
                    // Three "Rage(Clone)" pickups in lane 0 at z 26, 28 and 30.
                    for (int i = 0; i < 3; i++) Placed("Rage(Clone)", go, 0, 26f + i * 2f);
                }),
                Prototype("Barrier", PrefabPrototype.ESegmentType.Forward, go =>
                {
                    // A spawn point in each of the three lanes at z 30, each with EnemySpawnPoint
                    // turned off.
                    for (int lane = 0; lane < 3; lane++) Spawn(go, lane, 30f).EnemySpawnPoint = false;
                    CoinRow(go, 2, 20f);
                    PickupSpot(go, 0, 15f);
                }),
                Prototype("Bonus", PrefabPrototype.ESegmentType.Bonus, go =>
                {
                    // Bonus segments get their coins from a generator instead of fixed rows: one
                    // segment long, coins 2 apart, lines one lane width apart.
                    CollectableGenerator generator = go.AddComponent<CollectableGenerator>();
                    generator.CoinPrefab = Kit.Prefab("Item", coin => Coin(coin));
                    generator.height = SegmentLength;
                    generator.distanceBetween = 2f;
                    generator.distanceBetweenLines = LaneWidth;
                }),
                // The boss stands 50 m into the arena, which is long enough to meet it.
                Prototype("Arena", PrefabPrototype.ESegmentType.Forward, go => Spawn(go, 1, 30f), 80f)
            };
            // Run starts with Start (0), ends with Straight (1) and draws from Straight and
            // Barrier. Boss starts with Arena (4), is endless and draws only Straight.
            world.Worlds = new[]
            {
                new SegmentWorld { Name = "Run", WorldType = WorldManager.EWorldType.Standard, WorldStart = true, WorldProbability = 0.5f,
                    MinimumSegmentsInRow = 8, StartSegment = 0, EndSegment = 1, SegmentList = new[] { 1, 2 } },
                new SegmentWorld { Name = "Boss", WorldType = WorldManager.EWorldType.BossBattle, Endless = true, WorldProbability = 0.5f,
                    MinimumSegmentsInRow = 2, StartSegment = 4, EndSegment = 1, SegmentList = new[] { 1 } }
            };
            // Each power-up prefab holds a child whose name is the trigger string passed next to
            // it.
            world.PowerUpManager = new PowerUps
            {
                Probability = 0.5f,
                MysteryBoxProbability = 0.25f,
                PrefabPowerUpLife = PowerUp("PowerUpLife", "Life"),
                PrefabPowerUpBonus = PowerUp("PowerUpBonus", "BonusLevel"),
                PrefabCollectAll = PowerUp("PowerUpMagnet", "CollectAllPowerUp"),
                PrefabDoublePoints = PowerUp("PowerUpDoublePoints", "DoublePointsPowerUp"),
                PrefabChallange = PowerUp("ChallengePart", "Challenge", true),
                PrefabMysteryBox = PowerUp("MysteryBox", "MysteryBox"),
                PrefabTower = PowerUp("Tower", "Tower")
            };
        }

        /// <summary>A straight segment prototype: ground, three lanes and what build adds.</summary>
        static PrefabPrototype Prototype(string name, PrefabPrototype.ESegmentType type, System.Action<GameObject> build, float length = SegmentLength)
        {
            GameObject prefab = Kit.Prefab(name, go =>
            {
                BoxCollider ground = Kit.Child<BoxCollider>("Ground", go);
                // A 1-unit-thick box centred at y -0.5 puts its top at y 0. It spans z 0 to
                // length, so with 40 the centre is at z 20. It is three lanes wide plus 1.
                ground.center = new Vector3(0, -0.5f, length / 2f);
                ground.size = new Vector3(LaneWidth * 3f + 1f, 1f, length);

                // The lanes: three rows of waypoints in one mesh, as SplineManager reads them.
                GameObject lanes = Kit.Go("Lanes", go);
                lanes.tag = "SplineMesh";
                // Lane-major order, points[lane * 4 + i], with x at -LaneWidth, 0 and +LaneWidth.
                // For length 40, z is 0, 13.33, 26.67 and 40. The mesh holds only vertices, no
                // triangles.
                Vector3[] points = new Vector3[12];
                for (int lane = 0; lane < 3; lane++)
                    for (int i = 0; i < 4; i++)
                        points[lane * 4 + i] = new Vector3((lane - 1) * LaneWidth, 0, length * i / 3f);
                lanes.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = name + "Lanes", vertices = points };
                // build runs after the ground and lanes, so what it adds comes after them.
                build(go);
            });
            // The prototype has no exits; its width is three lanes and its height is the segment
            // length.
            return new PrefabPrototype { name = name, Type = type, Width = LaneWidth * 3f, Height = length, Prefab = prefab, Exits = new ConnectionPoint[0] };
        }

        static void CoinRow(GameObject segment, int lane, float z)
        {
            GameObject row = Kit.Go("Coins", segment);
            row.transform.localPosition = new Vector3((lane - 1) * LaneWidth, 0.5f, z);
            // Five coins at local z 0, 2, 4, 6 and 8 from the row's start, 0.5 above the ground.
            // The CollectableGroup is added once they exist.
            for (int i = 0; i < 5; i++) Coin(Kit.Go("Item(Clone)", row)).transform.localPosition = new Vector3(0, 0, i * 2f);
            row.AddComponent<CollectableGroup>();
        }

        static SpawnPoint Spawn(GameObject segment, int lane, float z)
        {
            GameObject point = Kit.Go("SpawnPoint", segment);
            point.tag = "SpawnPoint";
            point.transform.localPosition = new Vector3((lane - 1) * LaneWidth, 0, z);
            // A 180° turn about Y makes the spawn point face back toward the segment's start (−z).
            point.transform.localRotation = Quaternion.Euler(0, 180, 0);
            return point.AddComponent<SpawnPoint>();
        }

        /// <summary>A pickup placed in the segment under the name the player's collision answers to.</summary>
        static GameObject Placed(string name, GameObject parent, int lane, float z)
        {
            GameObject go = Kit.Go(name, parent);
            go.transform.localPosition = new Vector3((lane - 1) * LaneWidth, 0.5f, z);
            // The name becomes the object's name, and Pickup is applied before a Collectable
            // pointing at the object itself is added.
            Pickup(go);
            go.AddComponent<Collectable>().displayObject = go.transform;
            return go;
        }

        /// <summary>One of the pickups that neither a coin row nor a spawn point gives often, drawn anew for each node.</summary>
        static void PickupSpot(GameObject segment, int lane, float z)
        {
            GameObject spot = Kit.Go("PickupSpot", segment);
            // All seven candidates are placed at the same lane and z. RandomObjectSelect is given
            // all of them.
            spot.AddComponent<RandomObjectSelect>().SelectableObjects = System.Array.ConvertAll(
                new[] { "Life", "Shield", "DoubleDamage", "PowerBoost", "Card", "Rocket", "Grenade" }, n => Placed(n, spot, lane, z));
        }

        /// <summary>A power-up: its trigger carries the name the player's collision answers to.</summary>
        static GameObject PowerUp(string name, string trigger, bool collectable = false)
        {
            return Kit.Prefab(name, go =>
            {
                // The trigger child sits 0.5 above the prefab's origin.
                GameObject t = Kit.Go(trigger, go);
                t.transform.localPosition = new Vector3(0, 0.5f, 0);
                Pickup(t);
                // A challenge piece shows its picture in the daily challenge once collected.
                if (collectable) t.AddComponent<Collectable>().displayObject = t.transform;
            });
        }
    }
}
