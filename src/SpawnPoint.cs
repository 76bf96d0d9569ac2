/*
 * Spawns one pooled object at its own transform when enabled in play mode, and hands it back when
 * disabled. In edit mode, Set instead instantiates a preview child named by Name. Cache lookups
 * are static and shared: the first play-mode Awake fills them from ObjectManager, and any
 * OnDestroy clears the flag so that the next Awake refills them. Set rolls whether to spawn, then
 * GameSet picks coins, a collectable, an obstacle or an enemy. The chosen object's release method
 * is stored in DisableEvent, which GameReset invokes. The static SpawnType and SpawnPool steer
 * that choice and cap coin-wave and enemy spawns.
 */
using UnityEngine;
using System;


[ExecuteInEditMode]
public class SpawnPoint : MonoBehaviour
{
    // Debug purpose only
    public bool EDITOR_Set = false;

    public bool EDITOR_Reset = false;

    private bool _isInit = false;

    private bool _isAwake = false;

    /// <summary>
    /// Shared by all instances so the lookups in Awake run only once, until some instance's
    /// OnDestroy clears it.
    /// </summary>
    private static bool CacheInit = false;

    public enum ESpawnType { Enemies, Coins }

    public static ESpawnType SpawnType = ESpawnType.Enemies;

    /// <summary>
    /// Decremented for each coin wave or enemy spawned; at zero those spawns stop, while obstacles
    /// and collectables do not draw from it.
    /// </summary>
    public static int SpawnPool = 0;

    /// <summary>
    /// Filled by name in Awake; GameSet selects by index, using 6 for boss points and 4 for fall
    /// points.
    /// </summary>
    private static ObjectCache[] _enemyCache = new ObjectCache[7];
    private static ObjectCache _coinWaveCache;

    private static ObjectCache[] _obstacleCache = new ObjectCache[4];


    /// <summary>
    /// Holds the spawned object's release or disable method, which GameReset calls to hand the
    /// object back.
    /// </summary>
    public Action DisableEvent;

    // Object to hold spawned instance
    private GameObject _spawnedObject;

    #region CoinSpawnpointFields

    public bool FallSpawnPoint;

    #endregion

    #region EnemiesSpawnpointFields

    public bool BossSpawnPoint;

    private ObjectCache _releaseCache;
    private GameObject _releaseObject;

    // Debug purpose only 
    [SerializeField]
    public string Name = String.Empty;

    public CachedCollectable.ECollectableCache CollectableType = CachedCollectable.ECollectableCache.Empty;

    public bool ObstacleSpawnPoint = true;

    public bool EnemySpawnPoint = true;

    public bool CoinSpawnPoint = true;

    public bool CollectableSpawnPoint = true;

    /// <summary>
    /// Counts enables minus disables, in play mode only.
    /// </summary>
    public int enableCount;

    #endregion

    public void Awake()
    {

        if(Application.isPlaying)
        {
            if (!CacheInit)
            {
                _enemyCache[0] = ObjectManager.Instance.FindCashe("Skeleton_SwordsMan");
                _enemyCache[1] = ObjectManager.Instance.FindCashe("Skeleton_Archer");
                _enemyCache[2] = ObjectManager.Instance.FindCashe("Skeleton_Mage");
                _enemyCache[3] = ObjectManager.Instance.FindCashe("Skeleton_Grunt_A");
                _enemyCache[4] = ObjectManager.Instance.FindCashe("Skeleton_Grunt_B");
                _enemyCache[5] = ObjectManager.Instance.FindCashe("Skeleton_King");
                _enemyCache[6] = ObjectManager.Instance.FindCashe("Skeleton_Demon_A");
                _coinWaveCache = ObjectManager.Instance.FindCashe("CoinWave");
                _obstacleCache[0] = ObjectManager.Instance.FindCashe("Gunpowder");
                _obstacleCache[1] = ObjectManager.Instance.FindCashe("GunpowderMax");
                _obstacleCache[2] = ObjectManager.Instance.FindCashe("Fence");
                _obstacleCache[3] = ObjectManager.Instance.FindCashe("Palisade");

                CacheInit = true;
            }
        }

        _isAwake = true;


    }

    private void Start()
    {
        _isInit = true;
    }

    private void OnDestroy()
    {
        if(CacheInit)
        {
            // Clearing this when any instance is destroyed makes the next Awake look the caches up
            // again, for example after a scene reload.
            CacheInit = false;
        }
    }

    /// <summary>
    /// Overwrites the shared slot 0 with the cache named by Name, and throws if no cache has that
    /// name.
    /// </summary>
    private void EditorSet()
    {
        _enemyCache[0] = ObjectManager.Instance.FindCashe(this.Name);

        GameObject tmp = Instantiate(_enemyCache[0].Prefab) as GameObject;
        tmp.transform.parent = transform;
        tmp.transform.localPosition = Vector3.zero;
        tmp.transform.localRotation = Quaternion.identity;
        tmp.SetActive(true);
    }

    private void GameSet()
    {

        // Nothing spawns while world spawning is off or the tutorial is unfinished.
        if (!WorldManager.Instance.SpawnActive || !TutorialController.IsDone)
            return;
        float r = (float)WorldManager.Random.NextDouble();
        if (SpawnType == ESpawnType.Coins)
        {
            if (SpawnPool > 0)
            {
                // Coin spawning
                _spawnedObject = _coinWaveCache.GetElement();
                CollectableWaveController scriptRef = _spawnedObject.GetComponent<CollectableWaveController>();
                DisableEvent = scriptRef.Disable;
                scriptRef.UpdatePositions();

                SpawnPool--;
            }
            else
            {
                return;
            }

        }
        else
        {
            #region DebugEnemySpawning
            // Debug mode always spawns from the cache at GameManager.DebugSpawnCache, ignoring
            // SpawnPool and the point's flags.
            if (GameManager.Instance.DebugSpawn)
            {
                int id = GameManager.Instance.DebugSpawnCache;
                _spawnedObject = _enemyCache[id].GetElement();

                StairDismount scriptRef = _spawnedObject.GetComponent<StairDismount>();
                scriptRef.OnSpawn();
                DisableEvent = scriptRef.SpawnPointDisabled;
            }
            else
            {

                #region NewNormalEnemySpawning

                // Three bands: below 0.025 (2.5%) a collectable, from 0.025 to 0.25 (22.5%) an
                // obstacle, otherwise an enemy. If the band's flag is off, nothing spawns; the
                // roll does not fall through to another band.
                double rnd = WorldManager.Random.NextDouble();

                if (rnd < 0.025)
                {
                    if (CollectableSpawnPoint)
                    {
                        _spawnedObject = CachedCollectable.GetCollectable();
                        DisableEvent = _spawnedObject.GetComponent<CachedCollectable>().Disable;
                    }
                }
                else if (rnd < 0.25)
                {
                    if (ObstacleSpawnPoint)
                    {
                        // Next()%8 minus 4, clamped at 0: draws 0 to 4 give index 0, and 5, 6, 7
                        // give 1, 2, 3. Gunpowder therefore gets 5 of 8 draws; a draw of 6, for
                        // example, gives Fence.
                        int n = WorldManager.Random.Next() % 8;
                        n -= 4;
                        n = Mathf.Max(0, n);

                        ObjectCache tmpCache = _obstacleCache[n];

                        _spawnedObject = tmpCache.GetElement();

                        // Gives the object its own cache's release method so it can return itself
                        // there.
                        _spawnedObject.GetComponent<DestructableObject>().ReleaseAction = tmpCache.ReleaseElement;
                        DisableEvent = _spawnedObject.GetComponent<DestructableObject>().Release;
                    }
                }
                else
                {
                    if (EnemySpawnPoint && SpawnPool > 0)
                    {
                        #region SpecialEnemySpawning

                        // Boss points take precedence over fall points.
                        if (BossSpawnPoint)
                            _spawnedObject = _enemyCache[6].GetElement();
                        else if (FallSpawnPoint)
                            _spawnedObject = _enemyCache[4].GetElement();
                        else
                        {
                            // MonsterNormalizedProbability is read as ascending cumulative
                            // thresholds, and the first band splits 50/50 between sword and
                            // archer. A k above the last threshold spawns nothing, and SpawnPool
                            // is decremented either way.
                            float k = (float)WorldManager.Random.NextDouble();
                            if (k < GameManager.Instance.MonsterNormalizedProbability[0])
                            {
                                // Spawn Skeleton
                                if (WorldManager.Random.NextDouble() < 0.5)
                                {
                                    // Spawn Sword
                                    _spawnedObject = _enemyCache[0].GetElement();
                                }
                                else
                                {
                                    // Spawn Archer
                                    _spawnedObject = _enemyCache[1].GetElement();
                                }
                            }
                            else if (k < GameManager.Instance.MonsterNormalizedProbability[1])
                            {
                                // Spawn Pyromancer
                                _spawnedObject = _enemyCache[2].GetElement();
                            }
                            else if (k < GameManager.Instance.MonsterNormalizedProbability[2])
                            {
                                // Spawn Basic
                                _spawnedObject = _enemyCache[3].GetElement();
                            }
                            else if (k < GameManager.Instance.MonsterNormalizedProbability[3])
                            {
                                // Spawn King
                                _spawnedObject = _enemyCache[5].GetElement();
                            }
                            else if (k < GameManager.Instance.MonsterNormalizedProbability[4])
                            {
                                // Spawn Hell
                                _spawnedObject = _enemyCache[6].GetElement();
                            }
                        }

                        #endregion

                        SpawnPool--;

                    }
                }

                #endregion

            }
            #endregion

        }
        // Spawning object

        if (_spawnedObject != null)
        {
            // Places the object on this point. Objects with a StairDismount then get OnSpawn, and
            // their SpawnPointDisabled replaces any DisableEvent set earlier.
            _spawnedObject.transform.position = transform.position;
            _spawnedObject.transform.rotation = transform.rotation;
            _spawnedObject.SetActive(true);

            // Set Dismount node
            StairDismount scriptRef = _spawnedObject.GetComponent<StairDismount>();
            if (scriptRef != null)
            {
                scriptRef.OnSpawn();
                DisableEvent = scriptRef.SpawnPointDisabled;
            }
        }


    }

    // Perform Object Spawning
    public void Set()
    {
        // No point spawns during a boss battle, in either mode.
        if (GameManager.Instance.IsBossBattle)
            return;

        float rnd = (float)WorldManager.Random.NextDouble();

        // Non-boss points skip about half of the calls; boss points always go on.
        if (rnd < 0.5f && !BossSpawnPoint)
            return;

        if (Application.isPlaying)
            GameSet();
        else
            EditorSet();
    }

    private void EditorReset()
    {
        // Always removes child 0 until none remain. DestroyImmediate is needed because a deferred
        // Destroy would leave childCount unchanged and the loop would never end.
        while(transform.childCount > 0)
        {
            DestroyImmediate(transform.GetChild(0).gameObject);
        }
    }

    private void GameReset()
    {
        if (_releaseCache != null && _releaseObject != null)
        {
            _releaseCache.ReleaseElement(_releaseObject, false);
            _releaseCache = null;
            _releaseObject = null;
        }
        // Requiring _spawnedObject means a DisableEvent left from an earlier spawn is not invoked
        // once the reference has been cleared.
        if (_spawnedObject != null && DisableEvent != null)
        {
            DisableEvent();  // Spawner will do its things here
        }
        
        _spawnedObject = null;
    }

    // Perform Reset
    public void Reset()
    {

        if (Application.isPlaying)
            GameReset();
        else
            EditorReset();
    }

    /// <summary>
    /// Paired with OnEnable, this lets a point that is turned off and on again return its object
    /// and then roll a new spawn.
    /// </summary>
    private void OnDisable()
    {
        if(Application.isPlaying)
        {
            enableCount--;
            Reset();
        }
    }

    private void OnEnable()
    {
        if(!Application.isPlaying)
        {
            // Tagged in edit mode so that ObjectManager's FindGameObjectsWithTag finds the point.
            tag = "SpawnPoint";
        }

        if(Application.isPlaying)
        {
            enableCount++;
            Set();
        }
    }
}
