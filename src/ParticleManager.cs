using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

/// <summary>
/// Holds one ObjectCache per particle prefab and returns spawned particles to it after their
/// duration.
/// </summary>
public class ParticleManager: SingletonBehaviour<ParticleManager> 
{
    /* 
     * This manager is used to spawn & release particles in the Game Scene 
     * */
	public ObjectCache [] ParticleCaches;			//	this cache saves different prefabs for particle systems, 
													//	to be spawned on game when needed

	private Hashtable CacheMap;						//	prefab, cache

	private int SpawnedParticlesCount;				
	#region MonoBehaviour Methods
	private void Awake()
	{
		CacheMap = new Hashtable(ParticleCaches.Length); //	initialized the hashmap with one slot per provided particle cache
		foreach (ObjectCache cache in ParticleCaches)
		{
			cache.Initialize ();					//	initiaize every particle cache provided

			// Each prefab may appear only once; a duplicate key makes Hashtable.Add throw.
			CacheMap.Add (cache.Prefab, cache);		//	cache the pool info based on the prefab as the key	
		}

		Instance.SpawnedParticlesCount = 0;
	}

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}

	#endregion MonoBehaviour Methods

	/// <summary>
	/// Method That Releases the Particle After its Effect is Over
	/// and puts it back to cache
	/// </summary>
	/// <returns>The release.</returns>
	/// <param name="particleObject">Particle object.</param>
	/// <param name="cache">Cache.</param>
	private static IEnumerator Release(GameObject particleObject, ObjectCache cache)
	{
		// Release waits for the system's duration only, so a particle that lives past it is
		// stopped and returned early.
		float duration = particleObject.particleSystem.duration;

		yield return new WaitForSeconds(duration);

		particleObject.particleSystem.Stop ();

		cache.ReleaseElement (particleObject, false);

		Instance.SpawnedParticlesCount--;
	}

	/// <summary>
	/// Spawn Particle into the Scene based on its Cache Name
	/// </summary>
	/// <param name="cacheName">Cache name.</param>
	/// <param name="position">Position.</param>
	/// <param name="rotation">Rotation.</param>
	/// <returns>Returns the Particle GameObject.</returns>
	public static GameObject Spawn(string cacheName, Vector3 position, Quaternion rotation)
	{
		ObjectCache cache = Instance.GetCashe(cacheName);
		GameObject newObject = null;

		if (cache != null)
		{
			// Assumes GetElement returns an object; a null result would throw on the next line.
			newObject = cache.GetElement();

			newObject.transform.position = position;
			newObject.transform.rotation = rotation;

			Instance.SpawnedParticlesCount++;
			newObject.particleSystem.Play();
			Instance.StartCoroutine(Release(newObject, cache));
		}
		else
		{
			UnityEngine.Debug.LogError("No Cache Found of Prefab: " + cacheName);
		}

		return newObject;
	}

	/// <summary>
	/// Same as Spawn Method but without Release
	/// </summary>
	/// <param name="prefab">Prefab.</param>
	/// <param name="position">Position.</param>
	/// <param name="rotation">Rotation.</param>
	public static void Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		ObjectCache cache = Instance.GetCashe(prefab);

		if (cache != null)
		{
			GameObject newObject = cache.GetElement();
			
			newObject.transform.position = position;
			newObject.transform.rotation = rotation;

		}
		else
		{
			UnityEngine.Debug.LogError("No Cache Found of Prefab: " + prefab.name);
		}

	}
	/// <summary>
	/// Gets the Cache based on the Prefab
	/// </summary>
	/// <returns>The cashe.</returns>
	/// <param name="prefab">Prefab.</param>
	public ObjectCache GetCashe(GameObject prefab)
	{
		// Returns null for an unknown prefab, because the Hashtable indexer gives null for a
		// missing key.
		ObjectCache _cach = CacheMap[prefab] as ObjectCache;
		return _cach;
	}

	/// <summary>
	/// Gets the Cache based on the PrefabName
	/// </summary>
	/// <returns>The cashe.</returns>
	/// <param name="prefabName">Prefab name.</param>
	public ObjectCache GetCashe(string prefabName)
	{
		ObjectCache cashe = null;

		// Linear search by name; the first matching cache wins.
		foreach (ObjectCache cache in ParticleCaches) 
		{
			if (cache.NameId == prefabName) 
			{
				cashe = cache;
				break;
			}		
		}

		return cashe;
	}
}
