/*
 * Tracks an enemy's hit points, taking the maximum from the number of heart objects, and forwards
 * the killing blow to the required StairDismount, whose release, spawn and hit events it
 * subscribes to in Awake. Damage arrives through SetDamage, called from outside or from
 * OnCollisionEnter when an enemy-tagged body strikes fast enough. When HP reaches zero it awards
 * bonus points and an achievement picked by the dismount's CacheName. UpdateHearts hides hearts as
 * HP drops, and OnRelease restores full HP and all hearts.
 */
using UnityEngine;

[RequireComponent(typeof(StairDismount))]
public class EnemyBaseController : MonoBehaviour
{
    public GameObject[] HeratsObjects;

    public int MaxHP = 1;
    private int _hitPoints = 1;

    public int HitPoints
    {
        get
        {
            return _hitPoints;
        }
    }

    private GameObject HeartsPanel;

    protected StairDismount dismount;

    protected virtual void Awake()
    {
        dismount = GetComponent<StairDismount>();
        dismount.OnReleaseEvent += OnRelease;
        dismount.OnSpawnEvent += OnSpawn;
        dismount.OnHitEvent += OnHit;
        // The heart count overrides the inspector's MaxHP; with no hearts the enemy has 1 HP.
        MaxHP = HeratsObjects.Length > 0 ? HeratsObjects.Length : 1;
        _hitPoints = MaxHP;
        if (HeratsObjects.Length > 0)
        {
            // The panel is the first heart's grandparent, so every heart must sit two levels under
            // the same panel.
            HeartsPanel = HeratsObjects[0].transform.parent.parent.gameObject;
            HeartsPanel.SetActive(false);
        }
    }

    protected virtual void Update()
    {
    }

    public virtual void OnRelease()
    {
        _hitPoints = MaxHP;
        if(HeratsObjects.Length > 0) {
            HeartsPanel.SetActive(false);
            for(int i = 0; i <  MaxHP; i++) {
                HeratsObjects[i].SetActive(true);
            }
        }
    }

    public virtual void OnSpawn()
    {
    }

    // Срабатывание при попадании поинта
    public virtual void OnHit()
    {
    }

    // Срабатывание при столкновении с игроком или другими объектами
    void OnCollisionEnter(Collision other)
    {
        if (_hitPoints>0 && other.transform.root.gameObject.tag == "Enemy") {
            // Example: with a player speed of 4, only a relative speed above 10 does damage;
            // slower contact just plays the hit sound and animation.
            if (other.relativeVelocity.magnitude > PlayerMove.Instance.speed * 2.5f)
            {
                if (other.transform.root.gameObject.tag == "Enemy")
                {
                    // Damage equals the striking enemy's MaxHP, so a three-heart enemy deals 3 and
                    // adds 6 times the standard rage points.
                    int damage = other.transform.root.gameObject.GetComponent<EnemyBaseController>().MaxHP;
                    SetDamage(damage, 4, other.relativeVelocity, other.rigidbody.angularVelocity, false);
                    CharacterManager.Instance.UpdateRage(2 * damage * GameManager.Instance.RageStandardPoints, false);
                }
            }
            else 
            {
                Audio.Instance.SkeletonHit.Play();
                dismount.PlayHit();
            }
        }
    }

    public void SetDamage(int damage, float force, Vector3 velocity, Vector3 angularVelocity, bool player = true)
    {
        // Clamped at zero: with 2 HP, a hit of 5 leaves 0, not -3.
        _hitPoints = Mathf.Max(_hitPoints - damage, 0);
        if (_hitPoints == 0)
        {
            dismount.OnHit(damage, force, velocity, angularVelocity, player);
            // The bonus grows with the square of MaxHP, e.g. 45 points for three hearts.
            NGuiHud.Instance.AddBonusPoints(MaxHP * MaxHP * 5, transform.position);
            if (dismount.CacheName == "Skeleton_King")
            {
                ScoreScript.Instance.OnAchivment(Achievement.EAchivmentType.King);
            }
            else if (dismount.CacheName == "Skeleton_Grunt_B")
            {
                ScoreScript.Instance.OnAchivment(Achievement.EAchivmentType.CaveSkeleton);
            }
            else
            {
                ScoreScript.Instance.OnAchivment(Achievement.EAchivmentType.Skeleton);
            }

            if (!player)
            {
                Audio.Instance.SkeletonPowerHit.Play();
            }
        }
        else
        {
            Audio.Instance.SkeletonDeathAudio.Play();
            dismount.PlayHit();
        }
        UpdateHearts();
    }

    void UpdateHearts()
    {
        if (HeratsObjects.Length > 0)
        {
            if(_hitPoints > 0) {
                HeartsPanel.SetActive(true);
                // Hearts are hidden from index 0 upward; with MaxHP 3 and 1 HP left, hearts 0 and
                // 1 are hidden.
                for (int i = 0; i < MaxHP - _hitPoints; i++)
                {
                    HeratsObjects[i].SetActive(false);
                }
            }
            else {
                HeartsPanel.SetActive(false);
            }
        }
    }
}
