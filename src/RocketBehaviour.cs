/*
 * A pooled rocket's flight, from launch to explosion and return to the pool. SetLifeTime starts
 * the Init coroutine and schedules ReleaseMe. Init gives a launch kick with random spin, then
 * turns on rotation correction and, about 0.2 s in, thrust. From then on FixedUpdate holds the
 * rocket near the player's vertical level and pushes it along its launch direction. On the first
 * collision the rocket hides its display, spawns an explosion and enlarges its sphere collider for
 * 0.25 s; ResetRadius then releases it. ReleaseMe clears the flight state and hands the object
 * back to the "Rocket" cache for reuse.
 */
using System.Collections;
using UnityEngine;

public class RocketBehaviour : MonoBehaviour
{
	public GameObject DisplayObject;
	public ParticleEmitter fireEmitter;
	public ParticleEmitter smokeEmitter;
	public ParticleSystem ignitionFlash;
	public ParticleSystem explosionPrefab;

	/// <summary>
	/// Pool fetched once in Awake; ReleaseMe returns this game object to it instead of destroying
	/// it.
	/// </summary>
	private ObjectCache cashe;

	/// <summary>
	/// Captured when Init starts, so thrust keeps pushing along the launch heading even while the
	/// body tumbles.
	/// </summary>
	private Vector3 forward = Vector3.forward;

	/// <summary>
	/// Launch speed scale: 0.9× as the initial velocity change, 0.75× as particle local velocity,
	/// and 0.25× more at ignition.
	/// </summary>
	public float originVelocity = 0;

	public int Power = 4;

	/// <summary>
	/// False until Init reaches ignition, and cleared again by ReleaseMe; FixedUpdate switches
	/// between hover-and-push and vertical damping on it.
	/// </summary>
	private bool thrust;
	private bool rotation;
	private bool collisions;
	
	private void Awake()
	{
		cashe = SingletonBehaviour<ObjectManager>.Instance.FindCashe( "Rocket" );
	}

	private IEnumerator Init()
	{
		// Taken before any torque is applied, so the stored heading is the spawn orientation.
		forward = transform.forward;

		rigidbody.AddForce( forward*originVelocity*0.9f, ForceMode.VelocityChange );
		rigidbody.AddForce( Vector3.up*40, ForceMode.Impulse );
		// Next(2)*2 - 1 maps 0 to -1 and 1 to +1, so each of these two torques spins randomly one
		// way or the other.
		rigidbody.AddTorque( transform.up*(GnatMisc.random.Next( 2 )*2 - 1), ForceMode.Impulse );
		rigidbody.AddTorque( transform.right*(GnatMisc.random.Next( 2 )*2 - 1), ForceMode.Impulse );
		rigidbody.AddTorque( transform.forward, ForceMode.VelocityChange );

		smokeEmitter.localVelocity = new Vector3( 0, 0, (originVelocity*0.75f) );
		fireEmitter.localVelocity = new Vector3( 0, 0, (originVelocity*0.75f) );
		fireEmitter.emit = false;
		smokeEmitter.emit = true;

		// Waits until the end of the frame and then 0.05 s before rotation correction begins.
		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds( 0.05f );
		rotation = true;

		// After another 0.15 s the smoke trail gives way to fire and thrust starts.
		yield return new WaitForSeconds( 0.15f );
		fireEmitter.emit = true;
		smokeEmitter.emit = false;

		thrust = true;

		rigidbody.velocity -= GnatMisc.Project( rigidbody.velocity, Vector3.right );
		ignitionFlash.Play();

		rigidbody.AddForce( forward*originVelocity*0.25f, ForceMode.VelocityChange );

		yield return new WaitForSeconds( 0.3f );
	}

	private void FixedUpdate()
	{
		// The end point is the centre of mass with its y subtracted, so the red editor line drops
		// straight down to y = 0.
		Debug.DrawLine( rigidbody.worldCenterOfMass, rigidbody.worldCenterOfMass - rigidbody.worldCenterOfMass.y * Vector3.up, Color.red );
		if ( thrust )
		{ 
			FloatAboveGround();
			// Acceleration scales with the player's speed: at speed 10 this adds 60 units/s² along
			// the launch heading.
			rigidbody.AddForce( 6f * SingletonBehaviour<PlayerMove>.Instance.speed * forward, ForceMode.Acceleration );
		
			// A thrusting rocket more than 25 units from the player explodes and goes back to the
			// pool through Die.
			if ( (SingletonBehaviour<PlayerMove>.Instance.transform.position - transform.position).magnitude > 25 )
			{
				Die();
			}
		}
		else
		{
			rigidbody.AddForce( - GnatMisc.Project( rigidbody.velocity, Vector3.up ) * 15, ForceMode.Acceleration );
		}

		if ( rotation )
		{
			KeepRotation();
		}
	}

	private void KeepRotation()
	{
		// Torque along -(velocity × forward) turns the nose toward the direction of travel and is
		// zero once they line up; the -5 × angular velocity term damps the remaining spin.
		rigidbody.AddTorque( -Vector3.Cross( rigidbody.velocity, transform.forward ) * 7.5f - rigidbody.angularVelocity * 5f, ForceMode.Acceleration );
	}
	
	private void FloatAboveGround()
	{
		// Spring toward a height of verticalLevel + 0.8 with gain 100, plus a damping term of 10:
		// at verticalLevel 0 and y 0.5, the spring part is 0.3 × 100 = 30 upward.
		rigidbody.AddForce( Vector3.up * ( (0.8f + SingletonBehaviour<PlayerMove>.Instance.verticalLevel) - rigidbody.position.y ) * 100f - GnatMisc.Project(rigidbody.velocity, Vector3.up)*10, ForceMode.Acceleration );
	}

	/// <summary>
	/// Stops the fire and detaches its emitter so it no longer follows the rocket.
	/// </summary>
	public void Explode()
	{
		fireEmitter.emit = false;
		fireEmitter.gameObject.transform.parent = null;
	}

	private void OnCollisionEnter( Collision other )
	{
		// Guards the explosion effects so they run once per flight; ReleaseMe clears the flag for
		// the next use.
		if ( !_detonated )
		{
			DisplayObject.SetActive( false );
			GameObject e = ParticleManager.Spawn ( "RocketExplosion", other.contacts[0].point, Quaternion.identity );
			e.particleSystem.Play();
			_detonated = true;
			Audio.Instance.RocketExplosionAduio.Stop();
			Audio.Instance.RocketExplosionAduio.Play();
			rigidbody.velocity = Vector3.zero;
			((SphereCollider)collider).radius = 2f;
			// ResetRadius runs 0.25 s after detonation and releases the rocket, which also drops
			// the lifetime timer.
			Invoke( "ResetRadius", 0.25f );
		}

		// Runs on every collision, including contacts made after detonation while the collider is
		// enlarged.
		if ( other.transform.root.tag == "Enemy" )
		{
			float distance = (transform.position - other.contacts[0].point).magnitude;

			// 1 at distance 0, 0.5 at distance 1, and negative beyond 2: with Power 4 and distance
			// 1, the second damage argument is 8 + 2 = 10.
			float damageFactor = (1f - distance/2f);

			EnemyBaseController enemy = other.transform.root.GetComponent<EnemyBaseController>();
			enemy.SetDamage( Power, (Power*2) + damageFactor*4, SingletonBehaviour<PlayerMove>.Instance.rigidbody.velocity, Vector3.zero, true );
			// Rage is added only when the hit leaves the enemy at exactly zero hit points.
			if ( enemy.HitPoints == 0 )
			{
				SingletonBehaviour<CharacterManager>.Instance.UpdateRage( enemy.MaxHP * SingletonBehaviour<GameManager>.Instance.RageStandardPoints, false );
			}
		}
	}

	private void Die()
	{
		Audio.Instance.RocketExplosionAduio.Stop();
		Audio.Instance.RocketExplosionAduio.Play();

		// The explosion takes the rocket's x and z but the player's vertical level as its height.
		GameObject a = ParticleManager.Spawn ( "RocketExplosion", new Vector3( transform.position.x, SingletonBehaviour<PlayerMove>.Instance.verticalLevel + 0, transform.position.z), Quaternion.identity );
		a.particleSystem.Play();
		ReleaseMe();
	}

	/// <summary>
	/// The collider shrinks to 0 before release, and the pending lifetime release is cancelled so
	/// it cannot fire on the pooled object.
	/// </summary>
	private void ResetRadius()
	{
		((SphereCollider)collider).radius = 0;
		CancelInvoke( "ReleaseMe" );
		ReleaseMe();
	}

	private bool _detonated;

	/// <summary>
	/// Entry point after spawning. Init is started by name so ReleaseMe can stop it with
	/// StopCoroutine("Init"), and the rocket is released after time seconds unless it explodes
	/// first.
	/// </summary>
	public void SetLifeTime( float time )
	{
		StartCoroutine( "Init" );
		Invoke( "ReleaseMe", time );
	}

	/// <summary>
	/// Stops any launch still in progress so it cannot switch thrust back on, clears velocities and
	/// timers, restores the display and a 0.4 collider radius, and only then returns the object to
	/// the cache.
	/// </summary>
	public void ReleaseMe()
	{
		StopCoroutine( "Init" );
		_detonated = false;
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		thrust = false;
		DisplayObject.SetActive( true );
		CancelInvoke( "ResetRadius" );
		((SphereCollider)collider).radius = 0.4f;
		CancelInvoke( "ReleaseMe" );

		cashe.ReleaseElement( gameObject, false );
	}
}
