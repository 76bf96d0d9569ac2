/*
 * Runs one pooled enemy skeleton from spawn to release. While it is alive, Update measures the
 * player's travel time to it and triggers one attack, chosen by type, through the Animator. OnHit
 * switches it to a ragdoll, launches its rigidbodies and can bring out a breaking bone copy.
 * Update later settles the ragdoll once it slows, and LateUpdate returns it to its pool after
 * SpawnPointDisabled hides it and it leaves the camera view. RagdollPartScript on each limb reads
 * CanEmit, IsHit and Explode and calls DropCoins.
 */
using System;
using UnityEngine;

public class StairDismount : MonoBehaviour {
	public int EnemyType; //0 - Main, 1 - Chop, 2 - DoubleChop, 3 - Spin, 4 - Explode, 5 - Mage, 6 - Catch
	public string CacheName = string.Empty;

	private float impactEndTime = 0;
	private Rigidbody impactTarget;
	public Vector3 impact = new Vector3(0, 0, 0);
	public int score = 0;

	/// <summary>
	/// Ground spot recorded by OnSpawn for falling enemies before they are lifted; Update times the
	/// fall from here.
	/// </summary>
	public Vector3 spawnPosition = Vector3.zero;

	private ObjectCache cache = null;
	private ObjectCache boneCache = null;

	/// <summary>
	/// Bone copy taken from boneCache on a heavy hit; ReleaseMe resets and returns it. Null means
	/// no copy is out.
	/// </summary>
	private GameObject BonesElement = null;
	private Rigidbody[] rigidBodies;
    public Rigidbody mainRRigidBody;
    public Rigidbody spineRig;
    public Rigidbody headRig;

	/// <summary>
	/// False after a hit that did not come from the player, or after another enemy's parts crushed
	/// into this one; limbs drop coins only while it is true.
	/// </summary>
	public bool CanEmit = true;
    public bool IsHit = false;
	/// <summary>
	/// Set once this enemy's limbs have crushed another enemy, so that happens at most once per
	/// life; cleared on release.
	/// </summary>
	public bool Explode = false;
	/// <summary>
	/// Set by SpawnPointDisabled; LateUpdate then releases the enemy once it is off screen.
	/// </summary>
	public bool Hide = false;
	/// <summary>
	/// True from OnSpawn until OnHit; Update checks for attacks only while it is set.
	/// </summary>
	public bool IsAlive = false;

	public Collider RagdollCollider;
	private bool isAirHit = false;
	/// <summary>
	/// Set when a hit ragdoll has slowed and been settled, so Update does that only once per hit;
	/// cleared in LateUpdate.
	/// </summary>
	private bool isBreaking = false;

	public Action OnRelease;

   public SkinnedMeshRenderer _skinnedRenderer;
   public Action OnReleaseEvent;
   public Action OnSpawnEvent;
   public Action OnHitEvent;

   /// <summary>
   /// Allows one Attack per life; ReleaseMe clears it.
   /// </summary>
   private bool AttackDone = false;

   public Animator anim;
	
    void Awake()
    {
		cache = ObjectManager.Instance.FindCashe("CoinSpawner");
		// OnHit skips the bone copy when boneCache is null.
		boneCache = ObjectManager.Instance.FindCashe(CacheName + "Bones");
		
		// get a reference to all the rigidbodies on the character, then 
		// add a rigidbody to this object
		rigidBodies = GetComponentsInChildren<Rigidbody>();
	    // Added after rigidBodies is collected, so the root's own kinematic body is not part of
	    // the ragdoll set.
	    gameObject.AddComponent<Rigidbody>();
	    rigidbody.isKinematic = true;

	    // make sure all the rigidbodies are sleeping initially
	    // with their colliders disabled
	    foreach (Rigidbody rRigidbody in rigidBodies) {
	       rRigidbody.Sleep ();
	       // Limb colliders stay off while the animated enemy is alive, and ApplyRagdollForce or
	       // SetVelocity turns them on.
	       rRigidbody.collider.enabled = false;
	       rRigidbody.drag = 1f;
	       rRigidbody.angularDrag = 0f;
	    }
	    // The main ragdoll body stays inactive until OnHit activates it.
	    mainRRigidBody.gameObject.SetActive (false);
		}
    // Update is called once per frame
    void Update()
    {
	    if (IsAlive && !AttackDone) {
		    Vector3 playerRelativePosition = transform.position - PlayerMove.Instance.worldPositionOnSpline;
		    float distanceToPlayer = playerRelativePosition.magnitude;
		    // Seconds the player needs to reach this enemy at its current speed; for example, 10
		    // units at speed 20 gives 0.5.
		    float timeToPlayer = distanceToPlayer / PlayerMove.Instance.speed;

		    if (_fallingEnemy) {
				Vector3 spawnedRelativePosition = spawnPosition - PlayerMove.Instance.worldPositionOnSpline;
				float distanceToSpawned = spawnedRelativePosition.magnitude;
				float timeToSpawned = distanceToSpawned / PlayerMove.Instance.speed;
				// The fall is timed from the ground spot, not from the lifted position, and starts
				// when the player is under 1.4 s away from it.
				if (timeToSpawned < 1.4f) {
					anim.SetBool ("Idle", false);
					anim.SetBool ("Fall", true);
				}
		    }
		    if (CacheName != "Skeleton_Mage") {
				// Root motion turns off while the player is dead and more than 20 units away, and
				// back on once the player is alive again. Mages are skipped.
				if (distanceToPlayer > 20 && CharacterManager.Instance.IsDead) {
					anim.applyRootMotion = false;
				} else if (!anim.applyRootMotion && !CharacterManager.Instance.IsDead) {
					anim.applyRootMotion = true;
				}
		    }

		    Vector3 projectedForward = PlayerMove.ProjectOntoPlane(playerRelativePosition, transform.forward);
		    projectedForward = PlayerMove.ProjectOntoPlane(projectedForward, transform.up);
		    Vector3 projectedSides = PlayerMove.ProjectOntoPlane(playerRelativePosition, transform.right);
		    float sidesTTP = projectedSides.magnitude / PlayerMove.Instance.speed;
		    // Type 3 uses a wider band of projectedForward (under 2). Types 1, 2, 5 and 6 below
		    // need a band under 1, each with its own time limit.
		    if (projectedForward.magnitude < 2 && EnemyType == 3 && timeToPlayer < 0.6f) {
				Attack ();
		    }
	
		    if (projectedForward.magnitude < 1) {
				switch (EnemyType) {
				case 1:
					if (timeToPlayer < 0.5f) {
				   		Attack ();
					}
					break;
				case 2:
					if (timeToPlayer < 0.7f) {
						Attack ();
					}
					break;
				case 5:
					if (timeToPlayer < 3f) {
						Attack ();
					}
					break;
				case 6:
					if (timeToPlayer < 1) {
						Attack ();
					}
					break;
				}
		    }

		    // Type 4 is judged only by sidesTTP, the time to cover projectedSides at the player's
		    // speed.
		    if (EnemyType == 4 && sidesTTP < 0.7f) {
				Attack ();
		    }
	    }

	    // After a hit, the ragdoll settles once the main body is slower than the player by a
	    // factor of √8. For example, player speed 16 gives 256 / 8 = 32, so the main body must
	    // drop below about 5.66. Every body except the main and spine then sleeps, and the ragdoll
	    // collider goes off.
	    if (IsHit && !isBreaking) {
	        if (isAirHit) {
	        	return;
	      	}
	      
	      	if (mainRRigidBody.velocity.sqrMagnitude < PlayerMove.Instance.rigidbody.velocity.sqrMagnitude / 8) {
		        foreach (Rigidbody rRigidbody in rigidBodies) {
				    if (rRigidbody != mainRRigidBody && rRigidbody != spineRig) {
						rRigidbody.Sleep ();
					}
					RagdollCollider.enabled = false;
		        }
		        isBreaking = true;
	      	}
      	}
	}

    public void PlayHit() {
		anim.SetBool ("Hit", true);
	    // Hit is held for 0.25 s, then EndHit clears it.
	    Invoke ("EndHit", 0.25f);
    }
    void EndHit() {
		anim.SetBool ("Hit", false);
    }

    void LateUpdate() {
	    // Runs only once Hide is set and the spine collider's bounds lie outside the camera
	    // frustum planes kept by WorldManager.
	    if(Hide && !GeometryUtility.TestPlanesAABB(WorldManager.Instance.cameraPlanes, spineRig.collider.bounds)) {
	       // Restores the animated state: the Animator is back on, and every ragdoll body is
	       // kinematic, asleep and without a collider.
	       anim.enabled = true;
	       foreach (Rigidbody rRigidbody in rigidBodies) {
	          rRigidbody.collider.enabled = false;
	          rRigidbody.Sleep();
	          rRigidbody.isKinematic = true;
	       }
	       // Re-enables the root collider that OnHit turned off.
	       collider.enabled = true;
	       // An enemy released without a hit reports AddPoint(false); a hit one already reported
	       // AddPoint(true) in OnHit.
	       if (!IsHit) {
		      GameManager.Instance.AddPoint(false);
	       } else {
		      IsHit = false;
	       }
	       CanEmit = true;
	       Explode = false;
	       RagdollCollider.enabled = false;
	       isBreaking = false;

	       ReleaseMe();
	    }
    }

    public bool _fallingEnemy = false;
    public bool Runner = false;
    public void OnSpawn() {
	    if (_fallingEnemy) {
	       spawnPosition = transform.position;
	       // Falling enemies start 6.5 units above their spawn spot in Idle, and Update switches
	       // them to Fall.
	       transform.position += Vector3.up * 6.5f;
	       anim.SetBool ("Fall", false);
	       anim.SetBool ("Idle", true);
	    } else if (Runner) {
	    	anim.SetBool ("Idle", true);
	    }

       if(OnSpawnEvent != null) {
          OnSpawnEvent();
       }

	    IsAlive = true;
    }

    public void SpawnPointDisabled()
    {
       	Hide = true;
    }

    public void ReleaseMe()
    {
       	mainRRigidBody.gameObject.SetActive(false);
       	// Returns this object to the pool named by CacheName, which is looked up again on each
       	// release.
       	ObjectManager.Instance.FindCashe(CacheName).ReleaseElement(gameObject);

		if (BonesElement != null) {
			// The bone copy is reset and hidden before it goes back to boneCache, so it can be
			// reused.
			BonesElement.GetComponent<DestructableObject>().Reset();
			BonesElement.collider.enabled = false;
			BonesElement.SetActive(false);

			boneCache.ReleaseElement (BonesElement);
			BonesElement = null;
		}

       Hide = false;

       if(OnReleaseEvent != null) {
          OnReleaseEvent();
       }
	   AttackDone = false;

    }

	void Run() {
		anim.SetBool ("Run", true);
	}

	/// <summary>
	/// Sets Attack plus a flag for the enemy type, plays the growl unless it is already playing,
	/// and schedules ResetAnimation after 0.5 s.
	/// </summary>
	void Attack() {
		anim.SetBool ("Attack", true);
		AttackDone = true;
		if (!Audio.Instance.SkeletonGrowlAudio.isPlaying) {
			Audio.Instance.SkeletonGrowlAudio.Play();
		}
		switch (EnemyType) {
		case 1:
			anim.SetBool ("Chop", true);
			break;
		case 2:
			anim.SetBool ("DoubleChop", true);
			break;
		case 3:
			anim.SetBool ("Spin", true);
			// Spin widens the capsule to radius 1 during the attack; ResetAnimation sets it back
			// to 0.5.
			GetComponent<CapsuleCollider>().radius = 1;
			break;
		case 4:
			GetComponent<ArcherController>().Explode();
			// Type 4 ragdolls itself as a player hit with zero damage, force and velocity. The
			// zero velocity yields a zero impulse, so only the random upward speed remains.
			OnHit(0, 0, Vector3.zero, Vector3.zero);
			break;
		case 5:
			
			GetComponent<MageController>().Throw();
			break;
		case 6:
			anim.SetBool ("Catch", true);
			break;
		}
		Invoke ("ResetAnimation", 0.5f);
	}

	void ResetAnimation() {
		// Types 4 and 5 set no type flag, so they have nothing to clear here.
		anim.SetBool ("Attack", false);
		switch (EnemyType) {
		case 1:
			anim.SetBool ("Chop", false);
			break;
		case 2:
			anim.SetBool ("DoubleChop", false);
			break;
		case 3:
			anim.SetBool ("Spin", false);
			GetComponent<CapsuleCollider>().radius = 0.5f;
			break;
		case 6:
			anim.SetBool ("Catch", false);
			break;
		}
	}

    /// <summary>
    /// IsHit guards the method, so it acts once per life. With player true, velocity only supplies
    /// a direction: impulse is scaled to the player's speed, and a zero velocity gives a zero
    /// impulse. Otherwise velocity plus 3 units up is applied as an impulse.
    /// </summary>
    public void OnHit(int damage, float force, Vector3 velocity, Vector3 angularVelocity, bool player = true)
    {
        if (!IsHit)
        {
			Vector3 impulse = Vector3.zero;

	           mainRRigidBody.gameObject.SetActive(true);

			// Limbs may drop coins only when the player made the hit.
			CanEmit = player;

			anim.enabled = false;
			collider.enabled = false;
			GameManager.Instance.AddPoint (true);
			if (player) {
				Vector3 up = PlayerMove.ProjectOntoPlane (velocity, PlayerMove.Instance.transform.up);
				Vector3 right = PlayerMove.ProjectOntoPlane (up, PlayerMove.Instance.transform.forward);
				up -= right;
				impulse = up.normalized * PlayerMove.Instance.speed;
		        // Each body gets the same starting velocity, with extra upward speed of 3 plus
		        // Next() % 100 / 10. For example, 1234 gives 34, then 3.4, so 6.4 up.
		        SetVelocity(impulse + transform.up * (3 + WorldManager.Random.Next() % 100 / 10f));
			} else {
				impulse = velocity + transform.up * 3;
				ApplyRagdollForce(impulse, ForceMode.Impulse);
			}
	        if (player) {
		        foreach (Rigidbody rRigidbody in rigidBodies) {
			         // Each body gets a further impulse of 8 × force along impulse plus a random
			         // push of length 5, and the spine is spun, so the limbs scatter.
			         rRigidbody.AddForce(impulse.normalized * 8 * force + UnityEngine.Random.onUnitSphere * 5, ForceMode.Impulse);
		        }
				spineRig.AddRelativeTorque(Vector3.up * 240, ForceMode.Impulse);
	        }

			isAirHit = false;
			RagdollCollider.enabled = true;
	        IsHit = true;

	        // Unparents the enemy so the ragdoll no longer follows its parent's transform.
	        transform.parent = null;

	        IsAlive = false;

	        if(OnHitEvent != null) {
	           OnHitEvent();
	        }

			// Damage of 4 or more brings out a bone copy at this pose and explodes it in place;
			// ReleaseMe returns it.
			if (damage >= 4 && boneCache != null) {
				BonesElement = boneCache.GetElement ();
				BonesElement.transform.position = transform.position;
				BonesElement.transform.rotation = transform.rotation;
				BonesElement.collider.enabled = false;
				BonesElement.SetActive(true);
				BonesElement.GetComponent<DestructableObject>().InPlaceExplode(8, false);

			}
        }
    }

	/// <summary>
	/// Makes every ragdoll body dynamic, clears its motion, wakes it, adds the same force and
	/// enables its collider.
	/// </summary>
	public void ApplyRagdollForce(Vector3 force, ForceMode mode) {
		foreach (Rigidbody rRigidbody in rigidBodies) {
			rRigidbody.isKinematic = false;
			rRigidbody.isKinematic = false;
			rRigidbody.angularVelocity = Vector3.zero;
			rRigidbody.velocity = Vector3.zero;
			rRigidbody.WakeUp ();
			rRigidbody.AddForce(force, mode);
			rRigidbody.collider.enabled = true;
		}
	}

	/// <summary>
	/// Works like ApplyRagdollForce, but gives every body the same velocity directly instead of a
	/// force.
	/// </summary>
	public void SetVelocity(Vector3 velocity)
	{
		foreach (Rigidbody rRigidbody in rigidBodies) {
			rRigidbody.isKinematic = false;
			rRigidbody.angularVelocity = Vector3.zero;
			rRigidbody.velocity = Vector3.zero;
			rRigidbody.WakeUp ();
			rRigidbody.velocity = velocity;
			rRigidbody.collider.enabled = true;
		}
	}

    public void DropCoins(Vector3 position)
    {
		GameObject coin = cache.GetElement ();
		// Coins always appear 0.4 above the player's vertical level, whatever height the hit was
		// at. They are aligned to the current track node, then tipped 270 degrees about local x.
		position.y = PlayerMove.Instance.verticalLevel + 0.4f;
		coin.transform.position = position;
		coin.transform.rotation = WorldManager.Instance.currentNode.TotalRotation;
		coin.transform.Rotate (270, 0, 0, Space.Self);
		coin.GetComponent<CoinDropController> ().Drop ();
    }
}
