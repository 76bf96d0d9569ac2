using UnityEngine;

/// <summary>
/// A thrown axe: it damages the first enemy it strikes and goes back to the "ThrowAxe" cache when
/// it hits or when its lifetime ends.
/// </summary>
public class ThrowingAxeController : MonoBehaviour
{
	public int Power = 1;

	private ObjectCache _cache;

	private void Awake()
	{
		_cache = SingletonBehaviour<ObjectManager>.Instance.FindCashe("ThrowAxe");
	}

	public void SetLifeTime(float time)
	{
		CancelInvoke("ReleaseMe");
		Invoke("ReleaseMe", time);
	}

	private void OnCollisionEnter(Collision other)
	{
		if (other.transform.root.tag != "Enemy")
			return;

		EnemyBaseController enemy = other.transform.root.GetComponent<EnemyBaseController>();
		if (enemy.HitPoints > 0)
		{
			enemy.SetDamage(Power, Power * 2, rigidbody.velocity, Vector3.zero, true);
			if (enemy.HitPoints == 0)
			{
				SingletonBehaviour<CharacterManager>.Instance.UpdateRage(enemy.MaxHP * SingletonBehaviour<GameManager>.Instance.RageStandardPoints, false);
			}
		}
		ReleaseMe();
	}

	public void ReleaseMe()
	{
		CancelInvoke("ReleaseMe");
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		_cache.ReleaseElement(gameObject);
	}
}
