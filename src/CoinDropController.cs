/*
 * Scatters coins with a particle system and then pulls them toward the player like a magnet. Drop
 * plays the system and after TakeControllDelay calls TakeControll, which records the player's
 * local position, starts the MagnetCoins coroutine and schedules Release in 5 seconds. MagnetCoins
 * runs GetParticles each frame, which moves every live particle toward a point one up-vector above
 * the player, in this transform's local space, and credits a coin when one arrives. Release
 * returns the object to the CoinSpawner pool, either at the timeout or as soon as no particles
 * remain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class CoinDropController : MonoBehaviour
{
	public ParticleSystem CoinParticleSystem;
	public int DropSize = 10;
	public float DropRange = 5f;
	public float DropMaxHeight = 3f;
	public float DropMinHeight = 1f;
	public float TakeControllDelay = 0.5f;

	public float MaxMagnetForce = 10f;
	public float MinMagnetForce = 1f;
	public float MaxMagnetRange = 5f;
	public float ParticleVelocityDamping = 5f;

	public bool Pause;
	public bool Play;

	
	private ParticleSystem.Particle[] ParticleList;
	
	private List<ParticleSystem.Particle> controllerdParticles = new List<ParticleSystem.Particle>();

	// Modifiers

	public Vector3 PositionModifier = Vector3.zero;
	
	public Vector3 VelocityModifier = Vector3.zero;

	private Vector3 playerLocalPrevPosition = Vector3.zero;
	
	// Cache
	
	private ObjectCache cache;

	private void Awake()
	{
		cache = SingletonBehaviour<ObjectManager>.Instance.FindCashe("CoinSpawner");

		// The buffer is sized to the system's maximum so GetParticles can read every live
		// particle.
		ParticleList = new ParticleSystem.Particle[CoinParticleSystem.maxParticles];
	}

	void Start()
	{
	}
	
	void Update()
	{
		// Pause works as a one-shot toggle between playing and paused, and is cleared after each
		// use.
		if (Pause)
		{
			if (CoinParticleSystem.isPlaying)
			{
				CoinParticleSystem.Pause();
			}
			else if (CoinParticleSystem.isPaused)
			{
				CoinParticleSystem.Play();
			}

			Pause = false;
		}

		// For editor test
		if (Play)
		{
			Drop();

			Play = false;
		}
	}

	private void TakeControll()
	{		
		CoinParticleSystem.GetParticles(ParticleList);

		// Seeds the previous position so the first velocity estimate in GetParticles is not
		// measured from the origin.
		playerLocalPrevPosition = transform.InverseTransformPoint(SingletonBehaviour<PlayerMove>.Instance.transform.position + SingletonBehaviour<PlayerMove>.Instance.transform.up);
		
		StartCoroutine("MagnetCoins");

		Invoke("Release", 5);
	}

	private IEnumerator MagnetCoins()
	{
		while (true)
		{
			if (GetParticles())
			{
				break;
			}

			yield return 0;
		}

		// Stops the system once GetParticles reports that no particle was moved.
		CoinParticleSystem.Stop();
	}

	public void Drop()
	{
		CoinParticleSystem.Play();

		Invoke("TakeControll", TakeControllDelay);
	}

	public bool GetParticles()
	{
		// Stays true unless some particle is moved this frame; false tells MagnetCoins to keep
		// going.
		bool res = true;

		CoinParticleSystem.GetParticles(ParticleList);
		
		if (CoinParticleSystem.particleCount > 0)
		{	
			Vector3 particleSystemPosition = transform.InverseTransformPoint(SingletonBehaviour<PlayerMove>.Instance.transform.position + SingletonBehaviour<PlayerMove>.Instance.transform.up);

			Vector3 playerLocalVelocity = (particleSystemPosition - playerLocalPrevPosition) / Time.deltaTime;

			playerLocalPrevPosition = particleSystemPosition;

			for (int i = 0; i < CoinParticleSystem.particleCount; i++)
			{
				float distanceToPlayer = (particleSystemPosition - ParticleList[i].position).magnitude;

				if (distanceToPlayer != 0)
				{
					// The pull rises quadratically inside MaxMagnetRange: with the defaults 1, 10
					// and 5, a coin 2.5 away gets 1 + (10 * 2.5 / 5)^2 = 26, and one at 5 or
					// beyond gets 1.
					float magnetForce = MinMagnetForce + Mathf.Pow(MaxMagnetForce * Mathf.Max(MaxMagnetRange - distanceToPlayer, 0)  / MaxMagnetRange, 2);

					ParticleList[i].velocity += VelocityModifier;

					float velocityMagnitude = ParticleList[i].velocity.magnitude;

					Vector3 newVelocityMagnitude = ParticleList[i].velocity.normalized * ParticleVelocityDamping * Time.deltaTime;

					// Each frame the particle's own velocity shrinks by ParticleVelocityDamping *
					// deltaTime along its direction; if less than that step remains, it is set to
					// zero instead of reversing.
					bool stopVelocity = velocityMagnitude < ParticleVelocityDamping * Time.deltaTime;

					if (stopVelocity)
					{
						ParticleList[i].velocity = Vector3.zero;
					}
					else
					{
						ParticleList[i].velocity -= ParticleList[i].velocity.normalized * ParticleVelocityDamping * Time.deltaTime;
					}

					// Particles more than 90 degrees away from local forward lose their own
					// velocity and move only by the magnet pull.
					if (Vector3.Angle(ParticleList[i].position, Vector3.forward) > 90)
					{
						ParticleList[i].velocity = Vector3.zero;
					}

					Vector3 movement = (particleSystemPosition - ParticleList[i].position).normalized * magnetForce * Time.deltaTime;
				
					if (ParticleList[i].velocity != Vector3.zero)
					{
						Vector3 particleHorizontalVelocity =  PlayerMove.ProjectOntoPlane(movement, Vector3.forward); 

						Vector3 particlePlayerHorizontalVelocity =  PlayerMove.ProjectOntoPlane(playerLocalVelocity, Vector3.right); 

						// While the particle still drifts, a player moving along the pull
						// direction adds their speed to the pull so the coins keep up.
						if (Vector3.Angle(movement, particlePlayerHorizontalVelocity) < 90)
						{
							movement = (particleSystemPosition - ParticleList[i].position).normalized * (magnetForce + particlePlayerHorizontalVelocity.magnitude) * Time.deltaTime;
						}
					}

					// A step that would overshoot the remaining distance counts as a pickup:
					// lifetime 0 removes the particle, the coin sound plays and one coin is added
					// to the HUD.
					if (movement.magnitude > distanceToPlayer)
					{
						ParticleList[i].lifetime = 0;
						ParticleList[i].position = particleSystemPosition;
						Audio.Instance.PlayCoin();
						NGuiHud.AddCoin(1);
					}
					else
					{
						ParticleList[i].position += movement + ParticleList[i].velocity * Time.deltaTime;
						// The lifetime is reset every frame so particles under magnet control do
						// not expire before they arrive.
						ParticleList[i].lifetime = 100;
					}
				
					res = false;
				}
			}

			CoinParticleSystem.SetParticles(ParticleList, CoinParticleSystem.particleCount);
		}
		else
		{
			// Cancels the pending timeout so the object is not released to the pool a second time.
			CancelInvoke("Release");
			Release();
		}
		
		return res;
	}

	private void Release()
	{
		cache.ReleaseElement(gameObject, false);
	
		StopCoroutine("MagnetCoins");
	}

	public void MoveToTarget()
	{
	}
}
