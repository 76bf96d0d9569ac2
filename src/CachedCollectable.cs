/*
 * Pickups drawn from per-type object pools: each instance binds to a shared pool entry in Awake,
 * hides itself and plays its effect on trigger, then goes back to its pool through Release. The
 * static GetCollectable picks a random eligible pool and takes an element from it. Pool entries
 * and init flags are static, so all instances of one type share them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CachedCollectable : MonoBehaviour
{	
	public enum ECollectableCache
	{
		Life,
		Shield,
		Boost,
		Damage,
		Card,
		Rocket,
		Grenade,
		Empty
	}

	private class CollectableCache
	{
		public ObjectCache Pool;
		public int PoolCount = -1;
	}

	/// <summary>
	/// One entry per type except Empty, which is last in the enum and so gets no slot; each entry
	/// is indexed by (int)CacheType.
	/// </summary>
	private static CollectableCache[] Cache = new CollectableCache[Enum.GetNames(typeof(ECollectableCache)).Length - 1].Populate(() => new CollectableCache());

	private static bool[] IsInit = new bool[Enum.GetNames(typeof(ECollectableCache)).Length - 1];

	private static List<CollectableCache> AvailableCollectable = new List<CollectableCache>();
	
	public ParticleSystem TriggerParticle;

	public GameObject DisplayedObject;

	private bool IsUsed = false;
	
	public ECollectableCache CacheType;

	private CollectableCache _myCache;
	
	private void Awake()
	{
		// An instance whose CacheType is Empty matches no case, never calls Init and keeps a null
		// _myCache.
		switch (CacheType)
		{
			case ECollectableCache.Life:
				Init("Life");
				break;
			case ECollectableCache.Shield:
				Init("PShield");
				break;
			case ECollectableCache.Boost:
				Init("PBoost");
				break;
			case ECollectableCache.Damage:
				Init("PDamage");
				break;
			case ECollectableCache.Card:
				Init("PCard");
				break;
			case ECollectableCache.Rocket:
				Init("PRocket");
				break;
			case ECollectableCache.Grenade:
				Init("PGrenade");
				break;
		}
	}

	private void Init(string cache)
	{
		// Only the first instance of a type looks the pool up; later instances reuse the shared
		// entry.
		if (!IsInit[(int)CacheType])
		{
			Cache[(int) CacheType].Pool = SingletonBehaviour<ObjectManager>.Instance.FindCashe(cache);
			IsInit[(int) CacheType] = true;
		}

		_myCache = Cache[(int) CacheType];
	}

	public void OnTriggerEnter(Collider other)
	{
		// Marks the pickup so Disable does not release it a second time, and a second collider
		// entering before the release does not count it again; release waits 1 second so the
		// effect can play.
		if (IsUsed)
			return;

		IsUsed = true;

		Invoke("Release", 1);

		if (TriggerParticle != null)
		{
			TriggerParticle.Play();
		}

		if (DisplayedObject != null)
		{
			DisplayedObject.SetActive(false);
		}

		// A count of -1 is never decremented here, so such a pool stays eligible in
		// GetCollectable, while a positive count drops toward 0, which excludes the pool.
		if (_myCache.PoolCount > 0)
			_myCache.PoolCount--;
	}

	// Disable
	public void Disable()
	{
		if (!IsUsed)
		{
			Release();
		}
	}

	private void Release()
	{
		if (TriggerParticle != null)
		{
			TriggerParticle.Stop();
		}

		if (DisplayedObject != null)
		{
			DisplayedObject.SetActive(true);
		}

		IsUsed = false;
		
		_myCache.Pool.ReleaseElement(gameObject, false);
	}

	private void OnDestroy()
	{
		// Destroying any instance clears the flags of every type, so the next Awake of each type
		// looks its pool up again.
		for (int i = 0; i < IsInit.Length; i++)
		{
			IsInit[i] = false;
		}
	}

	public static GameObject GetCollectable()
	{
		AvailableCollectable.Clear();
		
		for (int i = 0; i < Cache.Length; i++)
		{
			if (Cache[i].Pool.Available > 0 && Cache[i].PoolCount != 0 && i != (int)ECollectableCache.Grenade)
				AvailableCollectable.Add(Cache[i]);
		}
	
		// At least one pool must qualify, because the index is taken modulo the list's count.
		CollectableCache collectable = AvailableCollectable[WorldManager.Random.Next() % AvailableCollectable.Count];
				
		return collectable.Pool.GetElement();
	}
}
