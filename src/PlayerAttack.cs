/*
 * Runs the player's melee contact, axe and rocket throws, and hit reactions. Awake takes pooled
 * caches and the trigger sphere; animator start and end attack events widen the sphere and show
 * slash glows during a swing, then restore both. OnTriggerEnter reads the animator attack phase
 * and the smash, energy-field and damage-multiplier flags to pick enemy damage, rage gain and
 * whether the player is hurt. AnimatorState must be assigned, in the inspector or by
 * UpdateCharacterInfo, before any trigger contact, because OnTriggerEnter reads it.
 */
using System;
using UnityEngine;

public class PlayerAttack : MonoBehaviour
{
	
	public AnimatorEvents AnimatorState;
	public TargetDetector DestructableDetector;
	public ParticleSystem SpinParticle;
	public ParticleSystem PerfectSpinParticle;
	public ParticleSystem DamageParticle;
	public GameObject Shield;
	public ParticleSystem ShieldHitParticle;
	public ParticleSystem DoubleDamageParticle;
	private SphereCollider DetectorCollider;
	private ObjectCache cashe;
	private ObjectCache _grenadeCache;
	private ObjectCache _rocketCache;
	public Transform GrenadeOrigin;
	public float ThrowingAxeSpeed = 10f;
	public float ThrowingGrenadeSpeed = 10f;
	public int AxeCount;
	public int MaxAxeCount = 10;
	public float AxeRecoverTime = 2f;
	public GameObject _rangeMark;
	public float rangeDegree = 0.15f;
	private SphereCollider _collider;
	private GameObject[] _chosenWeapon = new GameObject[2];
	private GameObject[] _slashEffect = new GameObject[2];
	private int weaponIndex;
	public float baseRange;
	public float GranadeRecoverTime = 2f;
	private float _axeRecoverTimer;
	private bool _smashActive;
	private bool _isImmune;
	private bool _isEnergyField;
	private int _damageMultiplier = 1;
	private bool _rocketsLocked;
	/// <summary>
	/// Window in seconds in which a second kill counts as a double kill.
	/// </summary>
	public float DoubleKillTime = 0.25f;
	private float _doubleKillTimer;

	public int MaxGranadeCount
	{
		get
		{
			// Upgrade level 0 gives 5 and level 2 gives (1 + 2) * 5 = 15.
			return (1 + UserData.upgradeLevel_grenades) * 5;
		}
	}

	public int MaxRocketsCount
	{
		get
		{
			return (1 + UserData.upgradeLevel_rockets) * 5;
		}
	}

	public bool Immune
	{
		get
		{
			return _isImmune;
		}
	}

	public bool EnergyField
	{
		get
		{
			return _isEnergyField;
		}
	}

	public enum EAttackType
	{
		Standard,
		Smash,
		SideLeft,
		SideRight
	}

	private void Awake()
	{
		DetectorCollider = GetComponent<SphereCollider>();
		cashe = SingletonBehaviour<ObjectManager>.Instance.FindCashe("ThrowAxe");
		_grenadeCache = SingletonBehaviour<ObjectManager>.Instance.FindCashe("Grenade");
		_rocketCache = SingletonBehaviour<ObjectManager>.Instance.FindCashe("Rocket");
		_collider = (SphereCollider)collider;
		AxeCount = MaxAxeCount;
		SingletonBehaviour<NGuiHud>.Instance.SetAxeAmmo(AxeCount);
		// The radius read here is what OnEndAttack restores after each swing.
		baseRange = _collider.radius;
	}

	private void Start()
	{
	}

	private void Update()
	{
		if (_doubleKillTimer > 0f)
		{
			// Only counts down while positive, so it may end slightly below zero; OnTriggerEnter
			// checks for greater than zero.
			_doubleKillTimer -= Time.deltaTime;
		}
	}

	/// <summary>
	/// Both objects must be non-null. A weapon without a direct child named slash_glow keeps a null
	/// slot, and the enable and disable methods skip it.
	/// </summary>
	public void SetChosenWeapon(int index, GameObject left, GameObject right)
	{
		_chosenWeapon[0] = left;
		_chosenWeapon[1] = right;
		_slashEffect[0] = null;
		_slashEffect[1] = null;
		Transform transform = _chosenWeapon[0].transform.FindChild("slash_glow");
		if (transform != null)
		{
			_slashEffect[0] = transform.gameObject;
		}
		transform = _chosenWeapon[1].transform.FindChild("slash_glow");
		if (transform != null)
		{
			_slashEffect[1] = transform.gameObject;
		}
		weaponIndex = index;
	}

	public void UpdateCharacterInfo(GameObject character)
	{
		AnimatorState = character.GetComponent<AnimatorEvents>();
		// These subscriptions are what drive OnStartAttack and OnEndAttack; they are added on
		// every call.
		AnimatorState.StartAttackEvent += OnStartAttack;
		AnimatorState.EndAttackEvent += OnEndAttack;
	}

	public void OnStartAttack()
	{
		// With baseRange 0.5, weaponIndex 2 and rangeDegree 0.15, the radius becomes 0.5 + 2 *
		// 0.15 = 0.8.
		_collider.radius = baseRange + (float)weaponIndex * rangeDegree;
		// Cancels a disable still pending from the previous OnEndAttack, so it cannot turn the
		// glow off during this swing.
		CancelInvoke("DisableSlashEffect");
		EnableSlashEffect();
	}

	public void OnEndAttack()
	{
		_collider.radius = baseRange;
		// The glow stays on for 0.1 seconds after the swing ends.
		Invoke("DisableSlashEffect", 0.1f);
		_smashActive = false;
	}

	private void EnableSlashEffect()
	{
		if ((UnityEngine.Object)_slashEffect[0] != (UnityEngine.Object)null)
		{
			_slashEffect[0].SetActive(value: true);
		}
		if ((UnityEngine.Object)_slashEffect[1] != (UnityEngine.Object)null)
		{
			_slashEffect[1].SetActive(value: true);
		}
	}

	private void DisableSlashEffect()
	{
		if ((UnityEngine.Object)_slashEffect[0] != (UnityEngine.Object)null)
		{
			_slashEffect[0].SetActive(value: false);
		}
		if ((UnityEngine.Object)_slashEffect[1] != (UnityEngine.Object)null)
		{
			_slashEffect[1].SetActive(value: false);
		}
	}

	public void ThrowRockets()
	{
		// One rocket charge fires three rockets, and _rocketsLocked blocks another launch until
		// UnlockRockets runs two seconds later.
		if (UserData.RocketsCount > 0 && !_rocketsLocked)
		{
			for (int i = -1; i < 2; i++)
			{
				GameObject element = _rocketCache.GetElement();
				// i runs over -1, 0 and 1, giving sideways offsets of -2.49, 0 and 2.49 from the
				// neutral position.
				Vector3 position = SingletonBehaviour<PlayerMove>.Instance.GetNeutralPosition() + base.transform.right * 2.49f * (float)i;
				position.y = SingletonBehaviour<PlayerMove>.Instance.verticalLevel + 1f;
				element.transform.position = position;
				element.transform.rotation = base.transform.rotation;
				element.SetActive(value: true);
				RocketBehaviour component = element.GetComponent<RocketBehaviour>();
				component.originVelocity = SingletonBehaviour<PlayerMove>.Instance.speed;
				component.SetLifeTime(3f);
			}
			UserData.RocketsCount--;
			SingletonBehaviour<NGuiHud>.Instance.RocketsDisplayEnabled = false;
			_rocketsLocked = true;
			Invoke("UnlockRockets", 2f);
			SingletonBehaviour<NGuiHud>.Instance.RocketsCount = UserData.RocketsCount;
			SingletonBehaviour<NGuiHud>.Instance.ShowAirStrikeInfo();
			SingletonBehaviour<SmoothFollow>.Instance.ShakeCamera(SmoothFollow.EShakeType.AirStrike);
		}
	}

	private void UnlockRockets()
	{
		_rocketsLocked = false;
		SingletonBehaviour<NGuiHud>.Instance.RocketsDisplayEnabled = true;
	}

	/// <summary>
	/// Uses up one grenade to start the berserker boost; no object is taken from the grenade cache
	/// here.
	/// </summary>
	public void ThrowGranade()
	{
		if (UserData.GrenadesCount > 0)
		{
			UserData.GrenadesCount--;
			SingletonBehaviour<NGuiHud>.Instance.GrenadesCount = UserData.GrenadesCount;
			SingletonBehaviour<CharacterManager>.Instance.ActivateBerserkerBoost();
		}
	}

	public void ThrowAxe()
	{
		if (AxeCount > 0)
		{
			GameObject element = cashe.GetElement();
			// A touch held for one second or more doubles both the throw speed and the spin.
			int num = ((!(SingletonBehaviour<CharacterController>.Instance.touchTime >= 1f)) ? 1 : 2);
			element.transform.position = base.transform.position + base.transform.up * 0.75f;
			// Adds a random roll about the forward axis; the remainder keeps it under 45 degrees
			// for non-negative draws.
			element.transform.rotation = base.transform.rotation * Quaternion.AngleAxis(WorldManager.Random.Next() % 45, Vector3.forward);
			element.rigidbody.velocity = (SingletonBehaviour<PlayerMove>.Instance.speed + ThrowingAxeSpeed) * base.transform.forward * (float)num;
			element.rigidbody.angularVelocity = element.transform.rotation * new Vector3(0f, -2000 * num, 0f);
			element.SetActive(value: true);
			ThrowingAxeController component = element.GetComponent<ThrowingAxeController>();
			// Lifetime is the time needed to cover 60 units at the undoubled speed: with speed 20
			// and ThrowingAxeSpeed 10 it is 60 / 30 = 2 seconds.
			component.SetLifeTime(60f / (SingletonBehaviour<PlayerMove>.Instance.speed + ThrowingAxeSpeed));
			component.Power = SingletonBehaviour<CharacterManager>.Instance.Damage;
			AxeCount--;
			SingletonBehaviour<NGuiHud>.Instance.SetAxeAmmo(AxeCount);
			Audio.Instance.AxeThrowAudio.Play();
			// Keeps a single recovery chain running; RecoverAxe schedules itself again until the
			// count is full.
			if (!IsInvoking("RecoverAxe"))
			{
				Invoke("RecoverAxe", AxeRecoverTime);
				SingletonBehaviour<NGuiHud>.Instance.ShowAmmoRecover(AxeRecoverTime);
			}
		}
		// The held-touch charge is cleared even when no axe was thrown.
		SingletonBehaviour<CharacterController>.Instance.touchTime = 0f;
		SingletonBehaviour<NGuiHud>.Instance.SetAxeForce(0);
	}

	private void RecoverAxe()
	{
		AxeCount++;
		SingletonBehaviour<NGuiHud>.Instance.SetAxeAmmo(AxeCount);
		// Throwing again while the chain is running does not start a second one, because ThrowAxe
		// checks IsInvoking first.
		if (AxeCount < MaxAxeCount)
		{
			Invoke("RecoverAxe", AxeRecoverTime);
			SingletonBehaviour<NGuiHud>.Instance.ShowAmmoRecover(AxeRecoverTime);
		}
	}

	private void StartAttack()
	{
	}

	public void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Enemy")
		{
			EnemyBaseController component = other.GetComponent<EnemyBaseController>();
			// Phase 1 counts as a perfect hit. With weaponIndex 3 and the multiplier at 1, the
			// second damage value is (int)(3 * 0.8) + 14 = 16; with the multiplier at 2 it is 2 +
			// 28 = 30.
			if (AnimatorState.AnimationAttackPhase == 1)
			{
				SingletonBehaviour<NGuiHud>.Instance.PerfectHit();
				Camera.main.GetComponent<SmoothFollow>().ShakeCamera(SmoothFollow.EShakeType.Damage);
				if (AnimatorState.AnimationAttackType != 1)
				{
					PerfectSpinParticle.Play();
				}
				component.SetDamage(4 * _damageMultiplier, (int)((float)weaponIndex * 0.8f) + 14 * _damageMultiplier, SingletonBehaviour<PlayerMove>.Instance.rigidbody.velocity, Vector3.zero, true);
				Audio.Instance.PerfectHitAudio.time = 0f;
				Audio.Instance.PerfectHitAudio.Play();
				// Rage for a kill is scaled by the enemy's MaxHP, and only a kill gives it.
				if (component.HitPoints == 0)
				{
					SingletonBehaviour<ScoreScript>.Instance.OnAchivment(Achievement.EAchivmentType.PerfectKill, true, 1, false);
					SingletonBehaviour<CharacterManager>.Instance.UpdateRage((float)component.MaxHP * SingletonBehaviour<GameManager>.Instance.RageHugePoints, false);
				}
			}
			else if (AnimatorState.AnimationAttackPhase == 2)
			{
				Camera.main.GetComponent<SmoothFollow>().ShakeCamera(SmoothFollow.EShakeType.SmallDamage);
				component.SetDamage(2 * _damageMultiplier, (int)((float)weaponIndex * 0.6f) + 6 * _damageMultiplier, SingletonBehaviour<PlayerMove>.Instance.rigidbody.velocity, Vector3.zero, true);
				Audio.Instance.NormalHitAudio.time = 0f;
				Audio.Instance.NormalHitAudio.Play();
				if (AnimatorState.AnimationAttackType != 1)
				{
					SpinParticle.Play();
				}
				if (component.HitPoints == 0)
				{
					SingletonBehaviour<CharacterManager>.Instance.UpdateRage((float)component.MaxHP * SingletonBehaviour<GameManager>.Instance.RageStandardPoints, false);
				}
			}
			else if (_smashActive)
			{
				component.SetDamage(4 * _damageMultiplier, (int)((float)weaponIndex * 0.4f) + 12 * _damageMultiplier, SingletonBehaviour<PlayerMove>.Instance.rigidbody.velocity, Vector3.zero, true);
				if (component.HitPoints == 0)
				{
					SingletonBehaviour<CharacterManager>.Instance.UpdateRage((float)component.MaxHP * SingletonBehaviour<GameManager>.Instance.RageStandardPoints, false);
				}
			}
			else if (_isEnergyField)
			{
				// The energy field hits with a fixed first value and gives rage on every contact,
				// not only on a kill.
				component.SetDamage(6, 4 * _damageMultiplier, SingletonBehaviour<PlayerMove>.Instance.rigidbody.velocity, Vector3.zero, true);
				Audio.Instance.SkeletonPowerHit.Play();
				SingletonBehaviour<CharacterManager>.Instance.UpdateRage((float)component.MaxHP * SingletonBehaviour<GameManager>.Instance.RageStandardPoints, false);
			}
			// An enemy still alive after the contact hurts the player unless the energy field is
			// on.
			if (!_isEnergyField && component.HitPoints > 0)
			{
				DamagePlayer(component.MaxHP);
			}
			// The first kill opens the window. A second kill inside it scores a double kill and
			// closes the window, so a third kill opens a new window instead of chaining.
			if (component.HitPoints == 0 && !_isEnergyField)
			{
				if (_doubleKillTimer > 0f)
				{
					Camera.main.GetComponent<SmoothFollow>().ShakeCamera(SmoothFollow.EShakeType.Test);
					SingletonBehaviour<ScoreScript>.Instance.OnAchivment(Achievement.EAchivmentType.DoubleKill, true, 1, false);
					_doubleKillTimer = 0f;
				}
				else
				{
					_doubleKillTimer = DoubleKillTime;
				}
			}
		}
		else if (other.tag == "Bullet")
		{
			if (_isEnergyField)
			{
				// With the energy field on, bullets are pushed forward along the player's heading
				// instead of hurting the player.
				other.rigidbody.AddForce(SingletonBehaviour<PlayerMove>.Instance.transform.forward * SingletonBehaviour<PlayerMove>.Instance.speed * 10f, ForceMode.Impulse);
			}
			else
			{
				DamagePlayer(5);
			}
		}
		else if (other.tag == "obstacle")
		{
			// Obstacles hurt only when the player is outside attack phases 1 and 2, not smashing
			// and without the energy field.
			if (AnimatorState.AnimationAttackPhase != 1 && AnimatorState.AnimationAttackPhase != 2 && !_smashActive && !_isEnergyField)
			{
				DamagePlayer(2);
			}
		}
		else if (other.tag == "Boss")
		{
			if (_isEnergyField)
			{
				// With the energy field on, touching the boss kills it outright.
				other.GetComponent<BossController>().Kill();
			}
			else
			{
				DamagePlayer(5);
			}
		}
	}

	private void DamagePlayer(int damage)
	{
		// With immunity on, a hit only plays the shield particle; no rage is lost and any attack
		// in progress goes on.
		if (!_isImmune)
		{
			ResetDamage();
			SingletonBehaviour<CharacterManager>.Instance._animatorController.PlayHit();
			// Each hit takes 90 rage whatever the integer passed in.
			SingletonBehaviour<CharacterManager>.Instance.UpdateRage(-90f, true);
			SingletonBehaviour<SmoothFollow>.Instance.CrashGlassParticle.Play();
			HitFreeze();
			Audio.Instance.CrashAudio.Play();
		}
		else
		{
			ShieldHitParticle.Play();
		}
	}

	private void ResetDamage()
	{
		// OnEndAttack runs last, so the radius ends at baseRange and not at the smash value.
		Smash(enable: false);
		OnEndAttack();
	}

	public void HitFreeze()
	{
		Camera.main.GetComponent<SmoothFollow>().ShakeCamera(SmoothFollow.EShakeType.Hit);
	}

	public void Smash(bool enable)
	{
		// Smash sets fixed radii of 2 and 0.5, which are not tied to baseRange.
		if (enable)
		{
			((SphereCollider)collider).radius = 2f;
			_smashActive = true;
		}
		else
		{
			((SphereCollider)collider).radius = 0.5f;
			_smashActive = false;
		}
	}

	public void SetImmune(bool enable)
	{
		_isImmune = enable;
		Shield.SetActive(_isImmune);
	}

	public void SetDoubleDamage(bool enable)
	{
		// The multiplier scales the damage values used in OnTriggerEnter; energy-field hits scale
		// only their second value.
		_damageMultiplier = (enable ? 2 : 1);
		DoubleDamageParticle.gameObject.SetActive(enable);
	}

	public void SetEnergyField(bool enable)
	{
		_isEnergyField = enable;
	}

	public void OnDeath()
	{
		// Here Smash runs last, so the radius ends at the smash-off value before the collider is
		// turned off.
		OnEndAttack();
		Smash(enable: false);
		collider.enabled = false;
	}

	public void OnRevive()
	{
		// The collider comes back two seconds after revival, so contacts during that time are
		// ignored.
		Invoke("ColliderOn", 2f);
	}

	public void ColliderOn()
	{
		collider.enabled = true;
	}
}
