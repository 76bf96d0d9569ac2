// scene_01's pools: the ObjectManager's caches of enemies, coins, obstacles, pickups and throws,
// and the ParticleManager's caches of effects, as the scene's inspector listed them.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public static partial class Scene01
    {
        /// <summary>
        /// Builds every ObjectCache in a fixed order: enemies, the two coin pools, obstacles, the
        /// axe, rocket and mage-ball throws, and then the pickups. It gives them all to the
        /// ObjectManager at once, and then gives the two effect pools to the ParticleManager.
        /// </summary>
        static void BuildPools()
        {
            List<ObjectCache> caches = new List<ObjectCache>();

            // Enemies: type 0 main, 1 chop, 2 double chop, 3 spin, 4 explode, 5 mage; name, type, hearts.
            foreach (object[] e in new[]
            {
                new object[] { "Skeleton_SwordsMan", 1, 2 }, new object[] { "Skeleton_Archer", 4, 1 },
                new object[] { "Skeleton_Mage", 5, 1 }, new object[] { "Skeleton_Grunt_A", 0, 1 },
                new object[] { "Skeleton_Grunt_B", 0, 1 }, new object[] { "Skeleton_King", 2, 3 },
                new object[] { "Skeleton_Demon_A", 3, 2 }
            })
            {
                // The enemy's name serves as the pool's id, the prefab's name and
                // StairDismount.CacheName, so the three always match. Each enemy pool starts with
                // 2 instances.
                caches.Add(Cache((string)e[0], Enemy((string)e[0], (int)e[1], (int)e[2]), 2));
            }

            // The pool id CoinSpawner differs from its prefab's name, Item(Clone). This pool
            // starts with 3 coins that carry a drop controller.
            caches.Add(Cache("CoinSpawner", Kit.Prefab("Item(Clone)", go =>
            {
                Coin(go);
                go.AddComponent<CoinDropController>();
            }), 3));
            caches.Add(Cache("CoinWave", Kit.Prefab("CoinWave", go =>
            {
                // Five coins are laid 0.5 up and 2 apart along z, at z = 0, 2, 4, 6 and 8.
                for (int i = 0; i < 5; i++) Coin(Kit.Go("Item(Clone)", go)).transform.localPosition = new Vector3(0, 0.5f, i * 2f);
                go.AddComponent<CollectableWaveController>();
            }), 2));

            foreach (string name in new[] { "Gunpowder", "GunpowderMax", "Fence", "Palisade" })
                caches.Add(Cache(name, Obstacle(name), 2));

            caches.Add(Cache("ThrowAxe", Kit.Prefab("ThrowAxe", go =>
            {
                // Throws share ProjectileLayer, which BuildRun sets to ignore itself, so thrown
                // objects pass through one another. The axe also ignores gravity.
                go.layer = ProjectileLayer;
                go.AddComponent<Rigidbody>().useGravity = false;
                go.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.4f);
                go.AddComponent<ThrowingAxeController>();
            }), 3));
            caches.Add(Cache("Rocket", Kit.Prefab("Rocket1_good", go =>
            {
                go.layer = ProjectileLayer;
                // Unlike the axe, the rocket keeps the Rigidbody's default gravity.
                go.AddComponent<Rigidbody>();
                go.AddComponent<SphereCollider>().radius = 0.4f;
                go.AddComponent<RocketBehaviour>();
            }), 3));
            caches.Add(Cache("MageBall", Kit.Prefab("MageBall", go =>
            {
                // The mage ball is told apart by its "Bullet" tag and a kinematic body, not by
                // ProjectileLayer.
                go.tag = "Bullet";
                go.AddComponent<Rigidbody>().isKinematic = true;
                go.AddComponent<SphereCollider>().radius = 0.3f;
                go.AddComponent<MageBallController>();
            }), 2));

            // The pickups CachedCollectable draws, each named as the player's collision expects.
            foreach (object[] p in new[]
            {
                new object[] { "Life", "Life", CachedCollectable.ECollectableCache.Life },
                new object[] { "PShield", "Shield", CachedCollectable.ECollectableCache.Shield },
                new object[] { "PBoost", "PowerBoost", CachedCollectable.ECollectableCache.Boost },
                new object[] { "PDamage", "DoubleDamage", CachedCollectable.ECollectableCache.Damage },
                new object[] { "PCard", "Card", CachedCollectable.ECollectableCache.Card },
                new object[] { "PRocket", "Rocket", CachedCollectable.ECollectableCache.Rocket },
                new object[] { "PGrenade", "Grenade", CachedCollectable.ECollectableCache.Grenade }
            })
            {
                // The pool id and the prefab's name differ. For example, the pool PShield holds
                // Shield prefabs whose CacheType is Shield.
                caches.Add(Cache((string)p[0], Kit.Prefab((string)p[1], go =>
                {
                    Pickup(go);
                    go.AddComponent<CachedCollectable>().CacheType = (CachedCollectable.ECollectableCache)p[2];
                }), 2));
            }
            Manager<ObjectManager>().Caches = caches.ToArray();

            List<ObjectCache> effects = new List<ObjectCache>();
            foreach (string name in new[] { "RocketExplosion", "SkeletonsCrush" })
                effects.Add(Cache(name, Kit.Prefab(name, go => go.AddComponent<ParticleSystem>().duration = 1f), 2));
            Manager<ParticleManager>().ParticleCaches = effects.ToArray();
        }

        /// <summary>A pool whose instances stand at the scene's root (the enemies' own checks look at their root).</summary>
        static ObjectCache Cache(string name, GameObject prefab, int size)
        {
            // Only the name, prefab and starting size are recorded. The pools' instances are not
            // created here.
            return new ObjectCache { NameId = name, Prefab = prefab, InitialSize = size };
        }

        /// <summary>A coin: a trigger with its spin animation.</summary>
        static GameObject Coin(GameObject go)
        {
            // Pickup adds the layer, trigger and renderer first. Then the one-second "Coin loop
            // anim" clip is added and handed to the Collectable along with its display and HUD
            // display children.
            Pickup(go);
            Animation spin = go.AddComponent<Animation>();
            spin.AddClip(new AnimationClip { name = "Coin loop anim", length = 1f }, "Coin loop anim");
            Collectable coin = go.AddComponent<Collectable>();
            coin.animation = spin;
            coin.displayObject = Kit.Child<MeshRenderer>("Display", go).transform;
            coin.hudDisplayObject = Kit.Child<MeshRenderer>("HudDisplay", go).transform;
            return go;
        }

        static void Pickup(GameObject go)
        {
            // PickupLayer is the one layer the magnet's trigger meets, and a radius of 0.5 sets
            // how close the player's parts must come.
            go.layer = PickupLayer;
            SphereCollider trigger = go.AddComponent<SphereCollider>();
            trigger.isTrigger = true;
            trigger.radius = 0.5f;
            go.AddComponent<MeshRenderer>();
        }

        /// <summary>An obstacle that breaks into pieces; it stands half the time it is spawned.</summary>
        static GameObject Obstacle(string name)
        {
            return Kit.Prefab(name, go =>
            {
                // The tag is the lower-case "obstacle".
                go.tag = "obstacle";
                go.layer = ObstacleLayer;
                BoxCollider box = go.AddComponent<BoxCollider>();
                box.isTrigger = true;
                // A centre of 0.6 and a height of 1.2 make the box span y = 0 to 1.2, 1.2 wide and
                // 0.4 deep.
                box.center = new Vector3(0, 0.6f, 0);
                box.size = new Vector3(1.2f, 1.2f, 0.4f);
                DestructableObject destructable = go.AddComponent<DestructableObject>();
                destructable.usedColliders = EColliders.BOX_C;
                destructable.primaryObject = Kit.Go("Whole", go);
                destructable.destructiveObject = Kit.Go("Pieces", go);
                // The two pieces sit on DebrisLayer, which ignores the player's parts, the player,
                // the attack zone and the detector, so flying pieces do not hit the runner.
                for (int i = 0; i < 2; i++)
                {
                    GameObject piece = Kit.Go("Piece" + i, destructable.destructiveObject);
                    piece.layer = DebrisLayer;
                    piece.AddComponent<Rigidbody>();
                    piece.AddComponent<BoxCollider>();
                }
                GameObject point = Kit.Go("ExplosionPoint", go);
                destructable.InPlaceExplosionPoint = point.transform;
            });
        }

        static GameObject Enemy(string name, int type, int hearts)
        {
            return Kit.Prefab(name, go =>
            {
                go.tag = "Enemy";
                go.layer = EnemyLayer;
                CapsuleCollider body = go.AddComponent<CapsuleCollider>();
                // The capsule is 1.8 high and centred at 0.9, so it spans y = 0 to 1.8.
                body.center = new Vector3(0, 0.9f, 0);
                body.height = 1.8f;
                body.radius = 0.3f;
                StairDismount dismount = go.AddComponent<StairDismount>();
                dismount.CacheName = name;
                dismount.EnemyType = type;
                // Only Skeleton_Grunt_B is marked as a falling enemy.
                dismount._fallingEnemy = name == "Skeleton_Grunt_B";
                dismount.anim = go.AddComponent<Animator>();
                GameObject ragdoll = Kit.Go("Ragdoll", go);
                dismount.mainRRigidBody = RagdollPart(ragdoll);
                dismount.spineRig = RagdollPart(Kit.Go("Spine", ragdoll));
                dismount.headRig = RagdollPart(Kit.Go("Head", ragdoll));
                // The ragdoll collider is the spine part's BoxCollider, one of three ragdoll parts
                // on EnemyLayer.
                dismount.RagdollCollider = dismount.spineRig.collider;
                // Type 4 gets an ArcherController beside the base controller, and type 5 replaces
                // the base controller with MageController. The assignment requires MageController
                // to derive from EnemyBaseController.
                if (type == 4) go.AddComponent<ArcherController>();
                EnemyBaseController enemy = type == 5 ? go.AddComponent<MageController>() : go.AddComponent<EnemyBaseController>();
                GameObject row = Kit.Go("Row", Kit.Go("Hearts", go));
                // The number of hearts sets the array's length. For example, Skeleton_King with 3
                // gets Heart0, Heart1 and Heart2 in one row.
                enemy.HeratsObjects = new GameObject[hearts];
                for (int i = 0; i < hearts; i++) enemy.HeratsObjects[i] = Kit.Go("Heart" + i, row);
            });
        }

        static Rigidbody RagdollPart(GameObject go)
        {
            // Every ragdoll part is a 0.4 cube on EnemyLayer with its own Rigidbody.
            go.layer = EnemyLayer;
            go.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.4f);
            return go.AddComponent<Rigidbody>();
        }
    }
}
