/*
 * Holds the named object caches, builds them when play starts, and lets every tagged spawn point
 * be set or reset from the editor. Each editor flag works as a one-shot button that Update clears
 * after one pass. FindCashe gives other components, such as SpawnPoint, access to a cache by its
 * name.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ObjectManager : SingletonBehaviour<ObjectManager>
{

    public bool EDITOR_ResetSpawnPoints = false;

    public bool EDITOR_SetSpawnPoints = false;

    public ObjectCache[] Caches = null;

    private GameObject[] testObjects = null;

    private Transform[] testTransforms = null;

    private void Awake()
    {
        // Caches are only built in play mode, because the attribute also runs this component in
        // the editor.
        if (Application.isPlaying)
        {
            // Creating all caches
            foreach (ObjectCache cache in Caches)
            {
                cache.Initialize();
            }
        }
    }


    private void Start()
    {

    }

    private void Update()
    {
        // Ticking this in the inspector resets every object tagged SpawnPoint once, then clears
        // itself so the work is not repeated each frame.
        if (EDITOR_ResetSpawnPoints)
        {
            GameObject[] objects = GameObject.FindGameObjectsWithTag("SpawnPoint");

            foreach (GameObject obj in objects)
            {
                obj.GetComponent<SpawnPoint>().Reset();
            }

            EDITOR_ResetSpawnPoints = false;
        }

        if(EDITOR_SetSpawnPoints)
        {
            GameObject[] objects = GameObject.FindGameObjectsWithTag("SpawnPoint");

            foreach (GameObject obj in objects)
            {
                obj.GetComponent<SpawnPoint>().Set();
            }

            EDITOR_SetSpawnPoints = false;
        }
    }

    /// <summary>
    /// Scans every cache without stopping early, so with duplicate names the last match wins;
    /// returns null when no cache has that name.
    /// </summary>
    public ObjectCache FindCashe(string objectName)
    {
        ObjectCache cache = null;
        foreach (ObjectCache oc in this.Caches)
        {
            if (oc.NameId == objectName)
            {
                cache = oc;
            }
        }
        return cache;
    }
}
