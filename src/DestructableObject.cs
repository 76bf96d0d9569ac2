/*
 * Swaps an intact object for a set of physics pieces and blows them apart when the player, certain
 * thrown objects or an enemy touches it, then puts every piece back later. Awake runs Initialize,
 * which gathers every child Rigidbody, sets up the debris colliders and, unless DontRandomize is
 * set, hides the whole object half of the time. Awake then records each piece's local pose and
 * makes it kinematic. Explode is guarded by isCollision, so it acts once until Reset restores the
 * recorded poses and passes the object to ReleaseAction. Release resets only when no reset is
 * pending and the object has not already been reset.
 */
using System;
using UnityEngine;

public class DestructableObject : MonoBehaviour {

    public enum ExplosionType
    {
        InPlace,
        Break
    }
    public ExplosionType ExplodeType;
    public float explosionForce = 10.0f;
    public float torqueMultiplier = 40.0f;
    public float breakForce;
    public float collisionForce = 400.0f;
    public float awakeTime = 2.0f;

    public EColliders usedColliders = EColliders.MESH_C;

    /// <summary>
    /// Every Rigidbody under this object, its own included; InitialPosition and InitialRotation use
    /// the same order.
    /// </summary>
    private Rigidbody[] Pieces;
    public Vector3[] InitialPosition;
    public Quaternion[] InitialRotation;
    public bool isCollision ;

    public GameObject primaryObject;
    public GameObject destructiveObject;

    public bool isInitialized;
    public bool DontRandomize;

    public bool Debug_Explode;
    public int Debug_Power = 1;

    public Transform InPlaceExplosionPoint;
    public float InPlaceExplosionRadius;

    public ParticleSystem ExplosionParticles;

    public Action<GameObject, bool> ReleaseAction;

    private bool _isReset;

    public bool ExplodeSound;

    public bool Wood;

    public GameObject[] objectsToHideOnExplosion;

    void Awake()
    {
       
        Initialize();

        // The pose arrays are sized from Pieces, so Reset can restore piece i from entry i.
        InitialPosition = new Vector3[Pieces.Length];
        InitialRotation = new Quaternion[Pieces.Length];

        int i = 0;
        foreach(Rigidbody rb in Pieces)
        {
            rb.Sleep();
            InitialPosition[i] = rb.transform.localPosition;
            InitialRotation[i] = rb.transform.localRotation;

            // Pieces stay kinematic, frozen in place, until Explode releases them.
            rb.rigidbody.isKinematic = true;

            i++;
        }
        isInitialized = true;
    }
    void Update()
    {
        if(Debug_Explode)
        {
            // Inspector test switch: explodes once at the in-place point with Debug_Power, then
            // clears itself.
            Explode(InPlaceExplosionPoint.position, Debug_Power);
            Debug_Explode = false;
        }
    }
    void OnTriggerEnter( Collider other)
    {
        // Only the player's hierarchy, objects named ThrowAxe or Rocket1_good, or anything whose
        // root is tagged Enemy get past this filter.
        if (other.gameObject.transform.root.name != "Player" && other.gameObject.name != "ThrowAxe" && other.gameObject.name != "Rocket1_good" && other.transform.root.gameObject.tag != "Enemy")
            return;
        {
            // A moving physics body is stopped whether or not it breaks anything. At or above
            // breakForce the power is a quarter of its speed (a speed of 20 gives 5), and the body
            // is then bounced upward.
            if(other.rigidbody != null && !other.rigidbody.isKinematic)
            {
                float hitSpeed = other.rigidbody.velocity.magnitude;
                other.rigidbody.velocity = Vector3.zero;

                if(hitSpeed >= breakForce)
                {
                    Explode(other.transform.position, hitSpeed * 0.25f);


                    other.rigidbody.AddForce(Vector3.up * 100, ForceMode.VelocityChange);
                }
            }
            else
            {
                // With no moving body the hit is treated as a melee attack: attack phase 1 gives
                // power 8, phase 2 gives 16 and any other phase gives 4, with the blast at the
                // in-place point.
                int r = SingletonBehaviour<CharacterManager>.Instance.AttackSystem.AnimatorState.AnimationAttackPhase;
                float power = 4.0f;
                if (r == 1)
                    power = 8.0f;
                else if (r == 2)
                    power = 16.0f;

                Explode(InPlaceExplosionPoint.position, power);
            }
            
        }
    }
    /// <summary>
    /// Explodes from InPlaceExplosionPoint, for callers that have no contact point.
    /// </summary>
    public void InPlaceExplode(float power, bool autoreset = true)
    {
        Explode(InPlaceExplosionPoint.position, power, autoreset);
    }
    public void Explode(Vector3 collisionPosition, float power, bool autoreset = true)
    {
        // Further calls do nothing until Reset, so the obstacle achievement, the rage and the 20
        // bonus points are granted once per destruction.
        if (isCollision)
            return;

        SingletonBehaviour<ScoreScript>.Instance.OnAchivment(Achievement.EAchivmentType.Obstacle, true);
        SingletonBehaviour<CharacterManager>.Instance.UpdateRage(SingletonBehaviour<GameManager>.Instance.RageHugePoints, false);

        SingletonBehaviour<NGuiHud>.Instance.AddBonusPoints(20, transform.position);

        isCollision = true;
        // The intact collider is turned off so the trigger cannot fire again while the pieces fly.
        collider.enabled = false;

        if (primaryObject)       primaryObject.SetActive(false);
        if (destructiveObject)    destructiveObject.SetActive(true);

        
        // When the hit direction's local x lies between -0.4 and 0.4, that sideways part is
        // dropped without renormalising, so local (0.3, 0, 0.954) becomes (0, 0, 0.954); a larger
        // x keeps the direction as it is.
        Vector3 collisionDirection = (collisionPosition - this.transform.position).normalized;
        if ((Quaternion.Inverse(this.transform.rotation) * collisionDirection).x > -0.4f)
        {
            if ((Quaternion.Inverse(this.transform.rotation) * collisionDirection).x < 0.4f)
            {
                Vector3 localCollisionDirection = Quaternion.Inverse(this.transform.rotation) * collisionDirection;
                localCollisionDirection.x = 0.0f;
                collisionDirection = this.transform.rotation * localCollisionDirection;
            }
        }
        if (ExplodeSound)
        {
            Audio.Instance.ExplosionSound.Play();
        }
        else if (Wood)
        {
            Audio.Instance.DestructWood.Play();
        }

        // Each piece becomes dynamic, gets the first collider under it enabled, and is woken.
        foreach (Rigidbody rb in Pieces)
        {
            rb.rigidbody.isKinematic = false;

            
            if(rb.GetComponentInChildren<Collider>())
            {

                rb.GetComponentInChildren<Collider>().enabled = true;
            }
            Transform[] GO = (rb.gameObject.GetComponentsInChildren<Transform>());
            // This offset from the object's origin to the piece is not normalised, so pieces
            // farther out get a larger outward push.
            Vector3 dirTransform = (GO[0].gameObject.transform.position - this.transform.position);
            rb.WakeUp();
            if (ExplodeType == ExplosionType.Break)
            {
                // Break pushes pieces away from the hit by collisionForce times power (400 × 5 =
                // 2000), then adds the outward push, a random torque scaled by torqueMultiplier
                // and the player's current velocity.
                rb.AddForce(collisionDirection * (-collisionForce * power), ForceMode.VelocityChange);
                rb.AddForce(dirTransform * explosionForce, ForceMode.VelocityChange);
                rb.AddTorque(torqueMultiplier * new Vector3(((float)WorldManager.Random.NextDouble() - 0.5f), ((float)WorldManager.Random.NextDouble() - 0.5f), ((float)WorldManager.Random.NextDouble() - 0.5f)));
                rb.AddForce(SingletonBehaviour<PlayerMove>.Instance.rigidbody.velocity, ForceMode.VelocityChange);
            }
            else if (ExplodeType == ExplosionType.InPlace)
            {
                // InPlace ignores both the hit direction and the power; pieces get only the
                // outward push and the random torque.
                rb.AddForce(dirTransform * explosionForce, ForceMode.VelocityChange);
                rb.AddTorque(torqueMultiplier * new Vector3(((float)WorldManager.Random.NextDouble() - 0.5f), ((float)WorldManager.Random.NextDouble() - 0.5f), ((float)WorldManager.Random.NextDouble() - 0.5f)));
            }


        }

        if(ExplosionParticles != null)
            ExplosionParticles.Play();

        _isReset = false;

        foreach(GameObject go in objectsToHideOnExplosion)
        {
            go.SetActive(false);
        }

        // With autoreset the object rebuilds itself awakeTime seconds later; without it, a caller
        // must call Reset or Release.
        if(autoreset)
        {
            Invoke("Reset", awakeTime);
        }
    }

    /// <summary>
    /// Shows the hidden objects again. When Pieces exists, it also restores each recorded pose, the
    /// intact model and the collider, clears isCollision and reports the object to ReleaseAction
    /// with false.
    /// </summary>
    public void Reset()
    {
        foreach (GameObject obj in objectsToHideOnExplosion)
        {
            obj.SetActive(true);
        }

        if (Pieces != null)
        {
            int i = 0;
            foreach (Rigidbody rb in Pieces)
            {
                // Kinematic goes off first so that zeroing the velocities acts on a dynamic body,
                // and it goes back on once the pose is restored.
                rb.rigidbody.isKinematic = false;
                rb.velocity = Vector3.zero;
                rb.angularVelocity = Vector3.zero;

                rb.Sleep();

                rb.transform.localPosition = InitialPosition[i];
                rb.transform.localRotation = InitialRotation[i];

                rb.rigidbody.isKinematic = true;

                i++;
            }

            if (destructiveObject)     destructiveObject.SetActive(false);
            if (primaryObject)     primaryObject.SetActive(true);

            collider.enabled = true;

            isCollision = false;

            if(ReleaseAction != null)
                ReleaseAction(this.gameObject, false);
        }

        // This flag is set even when Pieces is null; Release reads it to avoid a second reset.
        _isReset = true;
    }
    void Initialize()
    {
        Pieces = GetComponentsInChildren<Rigidbody>();

        if (destructiveObject)
        {
            // Every debris collider is disabled, then only the kind named by usedColliders is
            // enabled again; NONE leaves them all off until Explode enables one per piece.
            Collider[] colliders = destructiveObject.GetComponentsInChildren<Collider>();
            foreach (Collider c in colliders)
            {
                c.enabled = false;
            }

            switch (usedColliders)
            {
                case EColliders.NONE:
                    break;
                case EColliders.BOX_C:
                    colliders = destructiveObject.GetComponentsInChildren<BoxCollider>();
                    foreach (BoxCollider c in colliders)
                    {
                        c.enabled = true;
                    }
                    break;
                case EColliders.MESH_C:
                    colliders = destructiveObject.GetComponentsInChildren<MeshCollider>();
                    foreach (MeshCollider c in colliders)
                    {
                        c.enabled = true;
                    }
                    break;
                default:
                    break;
            }


            
            // The debris stays hidden until Explode activates it.
            destructiveObject.SetActive(false);
        }
        collider.enabled = true;
        if (primaryObject)
            primaryObject.SetActive(true);

        isCollision = false;

        // Half the time, unless DontRandomize is set, the object starts absent: both models are
        // hidden and the collider is off, so nothing can trigger it.
        if (UnityEngine.Random.value < 0.5f && !DontRandomize)
        {
            if (destructiveObject) destructiveObject.SetActive(false);
            if (primaryObject) primaryObject.SetActive(false);
            collider.enabled = false;
        }

        _isReset = true;
    }
    void OnEnable()
    {
    }
    public void OnDisable()
    {
        
    }

    public void Release()
    {
        // Skipped when Explode has already scheduled a Reset, or when nothing has exploded since
        // the last reset.
        if (!IsInvoking("Reset") && !_isReset)
        {
            Reset();
        }
    }

}
